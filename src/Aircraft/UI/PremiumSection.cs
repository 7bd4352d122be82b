/*
 * Shop section whose four slots are paid in premium money. The XP and money boosts go through a
 * payment confirmation, and the bomb slot opens an amount dialog for premium bombs. The convert
 * slot opens the conversion panel and closes the shop. Initialize runs the base setup first, so
 * CloseShopSignal is set before any click can use it.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
  public class PremiumSection : ShopSection
  {
    [SerializeField]
    protected CommonSlotView SlotXp;

    [SerializeField]
    protected CommonSlotView SlotMoney;

    [SerializeField]
    protected CommonSlotView SlotConvert;

    [SerializeField]
    protected CommonSlotView SlotBomb;

    public override void Initialize(Signal closeShopSignal)
    {
      base.Initialize(closeShopSignal);

      SlotXp.OnClickSingal.AddListener(OnXpClick);
      SlotXp.Initialize(closeShopSignal);

      SlotMoney.OnClickSingal.AddListener(OnMoneyClick);
      SlotMoney.Initialize(closeShopSignal);

      SlotConvert.OnClickSingal.AddListener(ConvertMoney);
      SlotConvert.Initialize(closeShopSignal);

      SlotBomb.OnClickSingal.AddListener(BuyBombs);
      SlotBomb.Initialize(closeShopSignal);

      ScrollView.SetDragAmount(0f, 1, false);
    }

    private static void GrantXpBoost(int price)
    {
      Utils.AddExpBoost(price);
    }

    private static void GrantMoneyBoost(int price)
    {
      Utils.AddMoneyBoost(price);
    }

    private static void BuyBombs(ShopSlotView view)
    {
      CommonSlotView castedView = (CommonSlotView) view;
      int price = castedView.Price;
      // As in the items shop, any price of 1 or more gives 1 here. The cap below floors premium
      // money by price.
      int maxPurchaseAmount = Mathf.CeilToInt(1f/price);
      int maxAmount = Mathf.FloorToInt(UserPrefs.Instance.PremiumMoney/(float) price);
      DialogsManager
        .Show<PurchaseAmountConfirmationView>(GUIElements.PurchaseAmountPanel)
        .Initialize(maxPurchaseAmount, maxAmount, price, castedView.Icon.spriteName, (value) =>
      {
        UserPrefs.Instance.AddBombs(BombType.Premium, value);
        // Bombs are added before the money is spent, and both use the price read at click time.
        UserPrefs.Instance.SpendPremiumMoney(value * price);
      },true, true);
    }

    private void ConvertMoney(ShopSlotView obj)
    {
      DialogsManager.Show(GUIElements.ConvertMoneyPanel);
      // The shop closes right after the panel appears.
      CloseShopSignal.Dispatch();
    }

    private static void OnMoneyClick(ShopSlotView slotView)
    {
      // The price is captured once at click, so the granted boost uses the same value that was
      // confirmed.
      int price = ((CommonSlotView) slotView).Price;
      DialogsManager
        .Show<PaymentConfirmationPanelView>(GUIElements.PaymentConfirmationPanel)
        .Initialize(() => GrantMoneyBoost(price), price, true);
    }

    private static void OnXpClick(ShopSlotView slotView)
    {
      int price = ((CommonSlotView) slotView).Price;
      DialogsManager
        .Show<PaymentConfirmationPanelView>(GUIElements.PaymentConfirmationPanel)
        .Initialize(() => GrantXpBoost(price), price, true);
    }
  }
}
