/*
 * DummyTimer counts down by Time.deltaTime each time it is ticked and fires OnComplete on reaching
 * zero. TimerManager is a lazily created persistent object that ticks every registered timer once
 * per frame. Create only registers a timer; it needs StartTimer, Restart or CreateAndStart to run.
 * New timers wait in TimersToAdd until the next Update, and disposed ones are dropped after the
 * tick loop, so callbacks can create or dispose timers without changing the list being iterated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DummyTimer
{
    public System.Action OnComplete;
    public System.Action<DummyTimer> OnTickTimer;
    public System.Action OnTick;
    public bool IsLooped;
    public bool ShouldBeDisposed;
    private bool _paused;
    private bool _callbackFired;

    public DummyTimer(System.Action onFinish, float delay, bool disposeOnFinish = true, bool isLooped = false)
    {
        OnComplete += onFinish;
        Duration = TimeLeft = delay;
        IsLooped = isLooped;
        // Dispose runs after onFinish and clears IsStarted before the loop check in Update, so a
        // looped timer created with disposeOnFinish completes once and is then removed.
        if (disposeOnFinish)
        {
            OnComplete += Dispose;
        }
    }

    public bool IsRunning {
        get { return IsStarted && !_paused; }
    }

    public float TimeLeft { get; private set; }
    public float TimePassed { get; private set; }
    /// <summary>
    /// Can pass 1 on the completing tick, since TimePassed is not clamped.
    /// </summary>
    public float Progress { get { return TimePassed / Duration; } }
    public float Duration { get; private set; }
    public bool IsStarted { get; private set; }

    public void Update()
    {
        if (!IsStarted) {return;}
        if (_paused) {return;}
        TimePassed += Time.deltaTime;
        TimeLeft -= Time.deltaTime;
        if (OnTick != null) {OnTick();}
        if (OnTickTimer != null) {OnTickTimer(this);}
        // Overshoot is not carried over. With Duration 1 and 0.3-second frames, TimeLeft reaches
        // -0.2 on the fourth tick, and a looped Restart starts again from a full 1.
        if (TimeLeft > 0) {return;}

        if (OnComplete != null && !_callbackFired)
        {
            OnComplete();
            // _callbackFired keeps OnComplete from firing again until StartTimer or Resume clears
            // it.
            _callbackFired = true;
        }

        if (IsLooped && !_paused && IsStarted)
        {
            Restart();
        }
        else
        {
            IsStarted = false;
        }
    }

    public void Dispose()
    {
        this.IsStarted = false;
        this.ShouldBeDisposed = true;
    }

    private void OnDestroy()
    {
        OnComplete = null;
    }

    public void StartTimer(float delay)
    {
        TimePassed = 0;
        Duration = TimeLeft = delay;
        IsStarted = true;
        _paused = false;
        _callbackFired = false;
    }

    public void Restart()
    {
        StartTimer(Duration);
    }

    /// <summary>
    /// Stops without firing OnComplete; Restart or StartTimer begins again from the full Duration.
    /// </summary>
    public void Stop()
    {
        TimePassed = 0;
        IsStarted = false;
    }

    public void Pause()
    {
        _paused = true;
    }

    public void Resume()
    {
        _paused = false;
        _callbackFired = false;
    }
}

public class TimerManager : MonoBehaviour {
	private static TimerManager _instance;

    protected List<DummyTimer> Timers = new List<DummyTimer>();
    protected List<DummyTimer> TimersToAdd = new List<DummyTimer>();

	protected TimerManager () {}

	protected static TimerManager Instance {
		get {
			if (_instance != null) {return _instance;}
			var obj = new GameObject ("TimerManager");
			// AddComponent runs Awake at once, which stores the instance and keeps it across scene
			// loads.
			_instance = obj.AddComponent<TimerManager>();
			return _instance;
		}
		private set {
			_instance = value;
		}
	}

	private void Awake () {
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}

	private void Update () {
		if (TimersToAdd.Count > 0)
		{
			Timers.AddRange(TimersToAdd);
			TimersToAdd.Clear();
		}

        foreach (var t in this.Timers)
        {
            t.Update();
        }

        this.Timers.RemoveAll((timer) => timer.ShouldBeDisposed);
	}

	public static DummyTimer Create(System.Action onFinish, float delay, bool disposeOnFinish = true, bool isLooped = false)
	{
		var timer = new DummyTimer(onFinish, delay, disposeOnFinish, isLooped);
		Instance.TimersToAdd.Add(timer);
		return timer;
	}
	
	public static DummyTimer CreateAndStart(System.Action onFinish, float delay, bool disposeOnFinish = true, bool isLooped = false)
	{
		var timer = Create(onFinish, delay, disposeOnFinish, isLooped);
		timer.StartTimer( delay );
		return timer;
	}

    /// <summary>
    /// Disposes every timer already in the list; Update removes them after its loop, so a timer
    /// callback may call this. Timers created this frame are still in TimersToAdd and join on the
    /// next Update.
    /// </summary>
    public static void DisposeAll()
    {
        Instance.Timers.ForEach(timer => timer.Dispose());

    }
}
