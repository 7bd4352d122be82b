using System;
using UnityEngine;

namespace Aircraft.UI
{
  public class PlaneShopSlotView : CommonSlotView
  {
    [SerializeField]
    protected UILabel PropertySample;
    [SerializeField]
    protected UIGrid ProperyGrid;

    [HideInInspector]
    public PlaneType PType;

    /// <summary>
    /// Sets the close signal first so the base click handling can close the shop.
    /// </summary>
    public void Initialize(PlaneType pType, strange.extensions.signal.impl.Signal closeShopSignal)
    {
      Initialize(closeShopSignal);

      PType = pType;
      string pTypeName = pType.ToString();

      // The plane prefab must exist under Resources/Planes with the enum name, or obj is null and
      // the next line throws.
      var obj = (GameObject)Resources.Load("Planes/" + pTypeName);
      var pc = obj.GetComponent<PlaneController>();

      // How config is laid out:
      // P | Value:  |   
      // P | Value:  |   P - PropertySample - Property Label
      // P | Value:  |   Value - value of current property

      PropertySample.gameObject.SetActive(false);

      // Adds one cloned label row for each PlaneProperty value except None.
      foreach (PlaneProperty prop in Enum.GetValues(typeof (PlaneProperty)))
      {
        if (prop == PlaneProperty.None)
          continue;
        GameObject propertyLabelGo = NGUITools.AddChild(ProperyGrid.gameObject, PropertySample.gameObject);
        propertyLabelGo.SetActive(true);

        var propertyLabel = propertyLabelGo.GetComponent<UILabel>();
        propertyLabel.text = pc.ValueToProperty(prop).ToString();

        var propertyKeyLabel = propertyLabelGo.GetComponentInChildren<UILocalize>();
        // localize label key = (SomeProp)Label
        propertyKeyLabel.key = prop + "Label";
        propertyKeyLabel.OnLocalize();
      }

      GameSettings.PlaneSettings settings = GameSettings.Planes[pType];
      MinLevel = settings.MinLevel;
      // Premium is only a default here; Refresh picks the currency from the player's level.
      IsPremiumMoney = true;

      // Refresh must run before InitLabels so the labels show the price and currency just
      // computed.
      Refresh();
      InitLabels();
    }

    /// <summary>
    /// Skips the base level check, because locked planes can still be bought with premium money.
    /// </summary>
    protected override void OnSlotClick()
    {
      if (!Utils.IsPaymentPossible(Price, IsPremiumMoney))
      {
        Close();
        return;
      }
      OnClickSingal.Dispatch(this);
    }

    public void Refresh()
    {
      GameSettings.PlaneSettings settings = GameSettings.Planes[PType];
      bool isOwned = (UserPrefs.Instance.GetPlaneData(PType) != null);
      bool isLevelEnough = settings.MinLevel <= (int) UserPrefs.Instance.PlayerLevel;
      // A level-locked plane is offered for premium currency; an unlocked one for common currency.
      int planePrice = isLevelEnough ? settings.CommonPrice : settings.PremiumPrice;

      IsPremiumMoney = !isLevelEnough;
      // we need to reset Price variable - some player may own a plane or 
      // just get bigger level and unlock some of unavailable planes
      Price = isOwned ? 0 : planePrice;
      PriceLabel.gameObject.SetActive(!isOwned);
      PriceIcon.gameObject.SetActive(!isOwned);
      string iconName = PType.ToString();
      // A plane that is locked and not owned shows the gray sprite variant, named <Type>Gray.
      Icon.spriteName = isOwned || isLevelEnough ? iconName : iconName + "Gray";
      // Force widget update, because we change sprite
      Icon.MakePixelPerfect();
    }
  }
}
