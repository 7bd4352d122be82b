/*
 * Fills the plane shop with one cloned slot per plane type except Player, and handles their
 * clicks. A click on an unowned plane opens a payment confirmation. Confirming grants and selects
 * the plane and spends the slot's price in the slot's currency. It then refreshes the slot so it
 * shows as owned.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
  public class PlanesSection : ShopSection
  {
    [SerializeField]
    protected PlaneShopSlotView SlotSample;

    public override void Initialize(strange.extensions.signal.impl.Signal closeShopSignal)
    {
      CreateSlots(closeShopSignal);
      base.Initialize(closeShopSignal);
    }

    private void CreateSlots(strange.extensions.signal.impl.Signal closeShopSignal)
    {
      SlotSample.gameObject.SetActive(false);
      foreach (PlaneType type in Enum.GetValues(typeof (PlaneType)))
      {
        // We don't need to show player's first plane
        if (type == PlaneType.Player)
        {
          continue;
        }
        GameObject go = NGUITools.AddChild(ParentGrid.gameObject, SlotSample.gameObject);
        go.SetActive(true);

        var shop = go.GetComponent<PlaneShopSlotView>();
        shop.Initialize(type, closeShopSignal);
        shop.OnClickSingal.AddListener(OnPlaneClick);
      }
      ParentGrid.Reposition();
    }

    private static void OnPlaneClick(ShopSlotView view)
    {
      var planeView = (PlaneShopSlotView) view;
      var userPrefs = UserPrefs.Instance;
      // Clicks on owned planes are ignored, so a plane cannot be bought twice.
      if (userPrefs.HasPlane(planeView.PType))
      {
        return;
      }
      // Price and currency are read at click time, after Refresh has set them from the player's
      // level.
      DialogsManager
        .Show<PaymentConfirmationPanelView>(GUIElements.PaymentConfirmationPanel)
        .Initialize(() => GrantPlane(planeView), planeView.Price, planeView.IsPremiumMoney);
    }

    private static void GrantPlane(PlaneShopSlotView planeView)
    {
      UserPrefs userPrefs = UserPrefs.Instance;

      SoundPlayer.PlayMoneySound();

      // The plane is selected and added to the collection before payment, and the money sound
      // plays first.
      userPrefs.SelectedPlane = planeView.PType;
      userPrefs.AddPlaneToCollection(planeView.PType);
      if (planeView.IsPremiumMoney)
      {
        userPrefs.SpendPremiumMoney(planeView.Price);
      }
      else
      {
        userPrefs.SpendCommonMoney(planeView.Price);
      }
      // Refresh sets the price to 0 and hides the price widgets now that the plane is owned.
      planeView.Refresh();
    }
  }
}
