// Stand-in for the UI kit's widgets, buttons, bars, toggles, inputs, layout and tweens: called
// members only. Nothing is drawn; the state is what a screen would show.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    public AspectRatioSource keepAspectRatio;

    public Color color { get { return mColor; } set { mColor = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public Transform cachedTransform { get { return transform; } }

    /// <summary>The art is a blank placeholder, so its pixel size is the widget's own.</summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public int fontSize = 40;
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
    [SerializeField] float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    /// <summary>Clamped to 0..1; a change runs every onChange delegate, also one made by a handler.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            var v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }

    /// <summary>Runs onChange once at the end of the bar's first frame, after the scripts that
    /// attach its handlers have started.</summary>
    void Start() { StartCoroutine(NotifyAtEndOfFrame()); }

    IEnumerator NotifyAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        EventDelegate.Execute(onChange);
    }
}

public class UISlider : UIProgressBar { }

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] bool mEnabled = true;
    public bool isEnabled { get { return mEnabled; } set { mEnabled = value; } }

    /// <summary>Sent by the UI camera when the button is clicked.</summary>
    protected void OnClick()
    {
        if (isEnabled && enabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> List = new List<UIToggle>();
    public int group;
    [SerializeField] bool mValue;

    public bool value { get { return mValue; } set { Set(value); } }

    void OnEnable() { List.Add(this); }
    void OnDisable() { List.Remove(this); }

    /// <summary>A toggle in a group stays on when clicked again; one active per group.</summary>
    void OnClick()
    {
        if (enabled) Set(group == 0 ? !mValue : true);
    }

    public void Set(bool state)
    {
        mValue = state;
        if (!state || group == 0) return;
        foreach (var other in List.Where(t => t != this && t.group == group).ToList()) other.mValue = false;
    }

    public static UIToggle GetActiveToggle(int group)
    {
        return List.FirstOrDefault(t => t && t.group == group && t.mValue);
    }
}

public class UIInput : MonoBehaviour
{
    [SerializeField] string mValue = "";
    public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool vertical;

    public List<Transform> GetChildList()
    {
        return transform.Cast<Transform>().ToList();
    }

    public int GetIndex(Transform child) { return GetChildList().IndexOf(child); }

    /// <summary>Lays the active children out in hierarchy order, one cell apart.</summary>
    public void Reposition()
    {
        var i = 0;
        foreach (var child in GetChildList().Where(c => c.gameObject.activeSelf))
        {
            child.localPosition = vertical ? new Vector3(0, -cellHeight * i, 0) : new Vector3(cellWidth * i, 0, 0);
            i++;
        }
    }
}

public class UITable : MonoBehaviour
{
    public float rowHeight = 100f;

    /// <summary>
    /// Rows are a fixed rowHeight apart here. NGUI's table spaces children by their widgets' bounds
    /// and can use columns and padding.
    /// </summary>
    public void Reposition()
    {
        var i = 0;
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -rowHeight * i++, 0);
    }
}

public class UIScrollView : MonoBehaviour
{
    public Vector2 dragAmount;
    public float scrolled;
    public int boundsInvalidated;

    /// <summary>
    /// These only record the request. NGUI's scroll view moves its content.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(x, y); }
    public void Scroll(float delta) { scrolled += delta; }
    public void InvalidateBounds() { boundsInvalidated++; }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }
    /// <summary>
    /// Only records the target. NGUI's version springs the scroll view to it.
    /// </summary>
    public void CenterOn(Transform target) { centeredObject = target.gameObject; }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        // Only position and layer are reset here. NGUI's AddChild also sets the child's local
        // rotation to identity and its scale to one.
        var go = Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.layer = parent.layer;
        return go;
    }
}

/// <summary>
/// Plays once only: NGUI's play styles, delay and onFinished are absent here.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public float tweenFactor;
    int _direction = 1;

    void Update()
    {
        var delta = ignoreTimeScale ? Engine.FrameTime : Time.deltaTime;
        tweenFactor = Mathf.Clamp01(tweenFactor + _direction * delta / Mathf.Max(duration, 0.0001f));
        Sample(tweenFactor);
        if (tweenFactor == (_direction > 0 ? 1f : 0f)) enabled = false;
    }

    public void ResetToBeginning()
    {
        tweenFactor = _direction > 0 ? 0f : 1f;
        Sample(tweenFactor);
    }

    public void PlayForward() { Play(1); }
    public void PlayReverse() { Play(-1); }

    void Play(int direction)
    {
        _direction = direction;
        enabled = true;
    }

    protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        var widget = GetComponent<UIWidget>();
        if (widget) widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, Mathf.Lerp(from, to, factor));
    }
}

public class TweenPitch : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        var source = GetComponent<AudioSource>();
        if (source) source.pitch = Mathf.Lerp(from, to, factor);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}
