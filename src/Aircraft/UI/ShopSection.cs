using System;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
  public class ShopSection : MonoBehaviour
  {
    [SerializeField]
    protected UIScrollView ScrollView;
    [SerializeField]
    protected UIGrid ParentGrid;
    [SerializeField]
    public Type SectionType;
    [SerializeField]
    protected int MinElementIdx = 1; //index of first *unhidden* panel, scroll forward will stop on this
    [SerializeField]
    protected int MaxElementIdx = 2;
    [SerializeField]
    protected float ShiftScale = 1f;
    [SerializeField]
    protected AnimationCurve ScrollCurve;

    protected int CurrentIdx;
    public Signal CloseShopSignal;
    private bool _firstTimeActivation = true;

    private DummyTimer _scrollTimer;
    private float _shiftDirection;

    public virtual void Initialize(Signal closeShopSignal)
    {
      // A single reusable 0.4 second timer runs every scroll animation.
      _scrollTimer = TimerManager.Create(null, 0.4f, false);
      _scrollTimer.OnTick = OnScrollTick;
      
      CloseShopSignal = closeShopSignal;
      CurrentIdx = MinElementIdx;
      ScrollView.SetDragAmount(0f, 1, false);
      // Direction -1 scrolls back toward the starting edge.
      Shift(-1);
    }

    private void OnScrollTick()
    {
      // Scroll steps grow with progress, so the movement speeds up over the animation.
      ScrollView.Scroll(_scrollTimer.Progress*_shiftDirection*ShiftScale);
    }

    public void CloseShop()
    {
      CloseShopSignal.Dispatch();
    }

    /// <summary>
    /// A call during a running scroll changes only the direction and doesn't restart the timer.
    /// </summary>
    public void Shift(int direction)
    {
      _shiftDirection = direction;
      if (!_scrollTimer.IsRunning)
      {
        _scrollTimer.Restart();
      }
    }

    public void SetVisible(bool isVisible)
    {
      gameObject.SetActive(isVisible);
      // The layout is rebuilt only on the first time the section is shown.
      if (isVisible && _firstTimeActivation)
      {
        // If screen has been unlocked and it's first click on shop - reset position
        // cos items counter may be right, but we may get some bugs - elements above first one
        // will overlap shop frame. So default position in such situation is critical
        _firstTimeActivation = false;
        ParentGrid.Reposition();
        ScrollView.SetDragAmount(0f, 1, false);
        Shift(-1);
      }
    }

    [Serializable]
    public enum Type
    {
      Money,
      Premium,
      Planes,
      Items
    }
  }
}
