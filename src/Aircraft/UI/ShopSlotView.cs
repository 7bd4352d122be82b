/*
 * Base shop slot that wires the sibling UIButton's click to OnSlotClick. Subclasses can override
 * that method; by default it dispatches the slot itself.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
  public class ShopSlotView : MonoBehaviour
  {
    public Signal<ShopSlotView> OnClickSingal = new Signal<ShopSlotView>();

    protected virtual void Awake()
    {
      EventDelegate.Set(GetComponent<UIButton>().onClick, OnSlotClick);
    }

    protected virtual void OnSlotClick()
    {
      OnClickSingal.Dispatch(this);
    }
  }
}
