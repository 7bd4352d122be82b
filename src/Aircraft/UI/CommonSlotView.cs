/*
 * Shop slot that shows a price and a required level, and gates clicks. Too low a level opens a
 * notice dialog, and an unaffordable price closes the shop through the signal passed to
 * Initialize. Otherwise the base click dispatch runs. The labels are filled in Awake from the
 * serialized values.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
  public class CommonSlotView : ShopSlotView
  {
    [Tooltip("0 will disable label")]
    [SerializeField]
    public int Price = 0;

    [SerializeField]
    protected int MinLevel;

    [SerializeField]
    public bool IsPremiumMoney = false;

    [SerializeField]
    protected UILabel PriceLabel;

    [SerializeField]
    protected UISprite PriceIcon;

    [SerializeField]
    protected UILabel LevelLabel;

    [SerializeField]
    public UISprite Icon;

    private Signal _closeShopSignal;

    public void Initialize(Signal closeShopSignal)
    {
      _closeShopSignal = closeShopSignal;
    }

    protected override void Awake()
    {
      base.Awake();
      InitLabels();
    }

    protected void InitLabels()
    {
      LevelLabel.text = string.Format("{0} {1}", Localization.Get("LevelLabel"), MinLevel);
      // The level label shows only when a positive level is required.
      LevelLabel.gameObject.SetActive(MinLevel > 0);

      // A zero price hides both the price icon and the price label.
      if (Price == 0)
      {
        PriceIcon.gameObject.SetActive(false);
        PriceLabel.gameObject.SetActive(false);
      }
      else
      {
        Utils.SetCurrencySprite(PriceIcon, IsPremiumMoney);
        Utils.SetCurrencyColor(PriceLabel, IsPremiumMoney);

        PriceLabel.text = Price.ToString();
      }
    }

    protected void Close()
    {
      if (_closeShopSignal != null)
      {
        _closeShopSignal.Dispatch();
      }
    }

    protected override void OnSlotClick()
    {
      var userPrefs = UserPrefs.Instance;
      // The player level is cast to int for the comparison, so a slot with MinLevel 5 blocks a
      // level-4 player.
      if (MinLevel > (int) userPrefs.PlayerLevel)
      {
        DialogsManager
          .Show<YesNoDialogView>(GUIElements.YesNoPanel)
          // null - label will be automatically displayed 
          .Initialize(null, "LevelNotEnough", YesNoDialogView.Mode.YesOnly, GameSettings.OrangeColor);
        return;
      }

      if (!Utils.IsPaymentPossible(Price, IsPremiumMoney))
      {
        // Close does nothing if Initialize was never called, because the signal is still null.
        Close();
        return;
      }

      base.OnSlotClick();
    }
  }
}
