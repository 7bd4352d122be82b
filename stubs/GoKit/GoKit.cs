// Stand-in for the GoKit tween library: splines (Catmull-Rom with the outer nodes as control
// points, or straight lines) and position-path tweens run by a hidden script in the frame loop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GoEaseType { Linear, QuadIn, QuadOut, CubicIn, CubicOut, CubicInOut }

public enum GoTweenState { Running, Paused, Complete, Destroyed }

public class GoSpline
{
    public List<Vector3> nodes;
    readonly bool _straight;
    float[] _lengths;

    public GoSpline(IEnumerable<Vector3> nodes, bool useStraightLines = false)
    {
        this.nodes = nodes.ToList();
        _straight = useStraightLines;
    }

    List<Vector3> PathPoints { get { return _straight ? nodes : nodes.Skip(1).Take(nodes.Count - 2).ToList(); } }
    int Segments { get { return PathPoints.Count - 1; } }

    Vector3 Raw(float u)
    {
        var segments = Segments;
        if (segments < 1) return nodes.Count > 0 ? nodes[0] : Vector3.zero;
        var scaled = Mathf.Clamp01(u) * segments;
        var i = Mathf.Min(Mathf.FloorToInt(scaled), segments - 1);
        var t = scaled - i;
        if (_straight) return Vector3.Lerp(nodes[i], nodes[i + 1], t);
        Vector3 p0 = nodes[i], p1 = nodes[i + 1], p2 = nodes[i + 2], p3 = nodes[i + 3];
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
    }

    /// <summary>Measures the path so that getPointOnPath moves evenly along it.</summary>
    public void buildPath()
    {
        var samples = Mathf.Max(1, Segments) * 20;
        _lengths = new float[samples + 1];
        for (var i = 1; i <= samples; i++)
            _lengths[i] = _lengths[i - 1] + (Raw(i / (float) samples) - Raw((i - 1) / (float) samples)).magnitude;
    }

    public Vector3 getPointOnPath(float t)
    {
        if (_lengths == null) buildPath();
        var total = _lengths[_lengths.Length - 1];
        if (total <= 0) return Raw(0);
        var target = Mathf.Clamp01(t) * total;
        var i = 1;
        while (i < _lengths.Length - 1 && _lengths[i] < target) i++;
        var part = (target - _lengths[i - 1]) / Mathf.Max(_lengths[i] - _lengths[i - 1], 1e-6f);
        return Raw((i - 1 + part) / (_lengths.Length - 1));
    }

    public void drawGizmos(float resolution)
    {
        for (var i = 1; i <= resolution; i++) Gizmos.DrawLine(getPointOnPath((i - 1) / resolution), getPointOnPath(i / resolution));
    }
}

public class GoTweenConfig
{
    internal GoSpline Path;
    internal GoEaseType Ease = GoEaseType.Linear;

    /// <summary>
    /// isRelative is ignored here, so the path nodes are always world positions. In GoKit, a
    /// relative path is offset by the target's position when the tween starts.
    /// </summary>
    public GoTweenConfig positionPath(GoSpline path, bool isRelative = false)
    {
        Path = path;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType ease)
    {
        Ease = ease;
        return this;
    }
}

public class GoTween
{
    internal Transform Target;
    internal float Duration;
    internal GoTweenConfig Config;
    internal float Elapsed;
    public GoTweenState state { get; internal set; }

    public void play()
    {
        if (state == GoTweenState.Paused) state = GoTweenState.Running;
    }

    public void destroy() { state = GoTweenState.Destroyed; }

    internal void Tick(float dt)
    {
        if (!Target) { destroy(); return; }
        Elapsed = Mathf.Min(Duration, Elapsed + dt);
        var t = Duration > 0 ? Elapsed / Duration : 1f;
        Target.position = Config.Path.getPointOnPath(Ease(Config.Ease, t));
        if (Elapsed >= Duration) state = GoTweenState.Complete;
    }

    static float Ease(GoEaseType ease, float t)
    {
        switch (ease)
        {
            case GoEaseType.QuadIn: return t * t;
            case GoEaseType.QuadOut: return 1 - (1 - t) * (1 - t);
            case GoEaseType.CubicIn: return t * t * t;
            case GoEaseType.CubicOut: return 1 - (1 - t) * (1 - t) * (1 - t);
            case GoEaseType.CubicInOut: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
            default: return t;
        }
    }
}

public class Go : MonoBehaviour
{
    static Go _instance;
    readonly List<GoTween> _tweens = new List<GoTween>();

    public static GoTween to(Transform target, float duration, GoTweenConfig config)
    {
        if (!_instance)
        {
            var go = new GameObject("GoKit");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<Go>();
        }
        config.Path.buildPath();
        var tween = new GoTween {Target = target, Duration = duration, Config = config, state = GoTweenState.Running};
        _instance._tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in _tweens.Where(t => t.state == GoTweenState.Running).ToList()) tween.Tick(Time.deltaTime);
        _tweens.RemoveAll(t => t.state == GoTweenState.Complete || t.state == GoTweenState.Destroyed);
    }
}
