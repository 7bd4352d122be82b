/*
 * Animates a label's number from its shown value to a new one over a short timer.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
  [RequireComponent(typeof (UILabel))]
  public class LabelCounterEffect : MonoBehaviour
  {
    [SerializeField] protected float AnimationDuration = 0.25f;

    private UILabel _label;

    private void Awake()
    {
      _label = GetComponent<UILabel>();
    }

    public void SetValue(int from, int to)
    {
      _label.text = from.ToString();
      SetValue(to);
    }

    public void SetValue(int value)
    {
      // The start value is parsed from the label text, so that text must hold a plain integer.
      int from = int.Parse(_label.text);

      // use dummy time counter to start animation
      DummyTimer timer = TimerManager.CreateAndStart(null, AnimationDuration);
      // Each tick writes the truncated lerp, e.g. going from 10 to 20 at progress 0.55 shows 15.
      timer.OnTick = () => _label.text = ((int)Mathf.Lerp(from, value, timer.Progress)).ToString();
    }
  }
}
