using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Progress bar, that notifies watchers about it's changes
/// </summary>
[RequireComponent(typeof (UIProgressBar))]
public class TweenProgressBar : MonoBehaviour
{
  /// <summary>
  /// Fires whenever progress bar change it's value.
  /// </summary>
  public Signal<float> OnBarChangeSignal = new Signal<float>();

  [SerializeField]
  protected float LerpDuration = 0.25f;
  /// <summary>
  /// Floor that OnBarChange keeps the bar from going below.
  /// </summary>
  public float MinValue;

  protected UIProgressBar Bar;
  private DummyTimer _timer;
  private float _animationTargetTo;
  private float _animationTargetFrom;

  public float Value { get { return Bar.value; } }

  private void Awake()
  {
    Bar = GetComponent<UIProgressBar>();
    // The timer is created once, using the duration set at Awake, and reused by every tween.
    _timer = TimerManager.Create(null, LerpDuration, false);
    _timer.OnTick = OnTimerTick;
    EventDelegate.Set(Bar.onChange, OnBarChange);
  }

  /// <summary>
  /// Sets immediately & dispatches event
  /// </summary>
  /// <param name="newValue"></param>
  public void SetValue(float newValue)
  {
    // Setting the bar value raises onChange, which clamps it and dispatches the signal. A running
    // tween is stopped so its next tick doesn't overwrite the value.
    _timer.Stop();
    Bar.value = newValue;
  }

  /// <summary>
  /// Changes current value to target
  /// </summary>
  /// <param name="newValue"></param>
  public void SetValueTo(float newValue)
  {
    // Ignores tiny changes so a running animation isn't restarted needlessly.
    if (Mathf.Approximately(newValue, Bar.value))
    {
      return;
    }
    _animationTargetFrom = Bar.value;
    _animationTargetTo = newValue;
    _timer.Restart();
  }

  /// <summary>
  /// Sets current value to `from` & starts animation to `to`
  /// </summary>
  /// <param name="from"></param>
  /// <param name="to"></param>
  public void SetValue(float from, float to)
  {
    SetValue(from);
    SetValueTo(to);
  }

  private void OnBarChange()
  {
    // Writing the clamped value raises onChange again, and that inner call dispatches it.
    if (Bar.value < MinValue)
    {
      Bar.value = MinValue;
      return;
    }
    OnBarChangeSignal.Dispatch(Bar.value);
  }

  private void OnTimerTick()
  {
    Bar.value = Mathf.Lerp(_animationTargetFrom, _animationTargetTo, _timer.Progress);
  }
}
