/*
 * Shop section for fuel, repairs and three bomb kinds, all bought with common money. Start wires
 * each slot's click to an amount-selection dialog and hands the slot the shop-close signal.
 * Confirming the dialog calls the matching Buy method. That method spends the slot price times the
 * amount and adds the goods to the user prefs.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
  public class ItemsSection : ShopSection
  {
    [SerializeField]
    protected CommonSlotView Fuel;
    [SerializeField]
    protected CommonSlotView Repairs;
    [SerializeField]
    protected CommonSlotView Bomb1;
    [SerializeField]
    protected CommonSlotView Bomb2;
    [SerializeField]
    protected CommonSlotView Bomb3;

    private void Start()
    {
      ScrollView.SetDragAmount(0f, 1, false);
      // The clicked view argument is ignored, because each lambda captures its own slot and buy
      // method.
      Fuel.OnClickSingal.AddListener(view => ShowAmountSelectionDialog(Fuel, BuyFuel));
      Fuel.Initialize(CloseShopSignal);

      Repairs.OnClickSingal.AddListener(view => ShowAmountSelectionDialog(Repairs, BuyRepairs));
      Repairs.Initialize(CloseShopSignal);

      // Bomb slots pass true so the dialog rotates their icon.
      Bomb1.OnClickSingal.AddListener(view => ShowAmountSelectionDialog(Bomb1, BuyBomb1, true));
      Bomb1.Initialize(CloseShopSignal);

      Bomb2.OnClickSingal.AddListener(view => ShowAmountSelectionDialog(Bomb2, BuyBomb2, true));
      Bomb2.Initialize(CloseShopSignal);

      Bomb3.OnClickSingal.AddListener(view => ShowAmountSelectionDialog(Bomb3, BuyBomb3, true));
      Bomb3.Initialize(CloseShopSignal);
    }

    /// <summary>
    /// Show amount selection dialog for current item & invokes callback on confirmation
    /// </summary>
    /// <param name="view"></param>
    /// <param name="onConfirm"></param>
    /// <param name="rotateIcon"></param>
    private static void ShowAmountSelectionDialog(CommonSlotView view, Action<int> onConfirm, bool rotateIcon = false)
    {
      SoundPlayer.PlayButtonSound();
      int price = view.Price;
      // For any price of 1 or more, 1f/price is at most 1 and rounds up to 1.
      int maxPurchaseAmount = Mathf.CeilToInt(1f/price);
      // The affordable amount is floored, so 250 coins at a price of 60 gives 4.
      int maxAmount = Mathf.FloorToInt(UserPrefs.Instance.CommonMoney/(float) price);
      DialogsManager
        .Show<PurchaseAmountConfirmationView>(GUIElements.PurchaseAmountPanel)
        .Initialize(maxPurchaseAmount, maxAmount, price, view.Icon.spriteName, onConfirm, rotateIcon);
    }

    private void BuyFuel(int value)
    {
      // Money is spent before the goods are added, using the slot's current price.
      UserPrefs.Instance.SpendCommonMoney(value*Fuel.Price);
      UserPrefs.Instance.AddFuel(value);
    }

    private void BuyRepairs(int value)
    {
      UserPrefs.Instance.SpendCommonMoney(value*Repairs.Price);
      UserPrefs.Instance.AddRepairs(value);
    }

    private void BuyBomb1(int value)
    {
      UserPrefs.Instance.SpendCommonMoney(value*Bomb1.Price);
      UserPrefs.Instance.AddBombs(BombType.First, value);
    }

    private void BuyBomb2(int value)
    {
      UserPrefs.Instance.SpendCommonMoney(value*Bomb2.Price);
      UserPrefs.Instance.AddBombs(BombType.Second, value);
    }

    private void BuyBomb3(int value)
    {
      UserPrefs.Instance.SpendCommonMoney(value*Bomb3.Price);
      UserPrefs.Instance.AddBombs(BombType.Third, value);
    }
  }
}
