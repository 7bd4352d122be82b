/*
 * Builds the premium-money pack slots from the GameSettings price list by cloning a hidden sample
 * slot into the grid, then repositions the grid. The VIP pack at list position 0 is skipped while
 * VIP is active. In a debug build a click grants the pack at once. Otherwise the pack ID goes to
 * the Purchaser found in the scene.
 */
using System.Linq;
using UnityEngine;

namespace Aircraft.UI
{
  public class MoneySection : ShopSection
  {
    [SerializeField]
    protected ShopSlotView SlotSample;
    [SerializeField]
    protected Texture2D[] Icons;

    public override void Initialize(strange.extensions.signal.impl.Signal closeShopSignal)
    {
      CreateSlots();
      base.Initialize(closeShopSignal);
    }

    private void CreateSlots()
    {
      SlotSample.gameObject.SetActive(false);
      foreach (GameSettings.Pair data in GameSettings.PremiumMoneyPriceList)
      {
        bool isVipSlot = data.ListPosition == 0;
        if (UserPrefs.Instance.VipActive && isVipSlot)
        {
          continue;
        }
        GameObject go = NGUITools.AddChild(ParentGrid.gameObject, SlotSample.gameObject);
        go.gameObject.SetActive(true);
        PremiumSlotView view = go.GetComponent<PremiumSlotView>();
        string descriptionLabelKey = string.Format("PremMoneySlotDesc{0}", data.ListPosition);
        string iconName = string.Format("PremiumMoney{0}", data.ListPosition);
        // The icon is matched by texture name, e.g. PremiumMoney2 for position 2, and is null if
        // no texture matches.
        Texture2D icon = Icons.FirstOrDefault(d => d.name == iconName);
        view.Initialize(data.Value, data.Price, descriptionLabelKey, icon);
        // The sibling index follows the list position, so the slot order matches the price list.
        view.transform.SetSiblingIndex(data.ListPosition);
        if (isVipSlot)
        {
          view.ShowVip();
        }
        // we need to store data separately because for-loop has clojure inside
        GameSettings.Pair data1 = data;
        view.OnClickSingal.AddListener(slotView => OnSlotClick(data1));
      }
      ParentGrid.GetComponent<UIGrid>().Reposition();
    }

    private static void OnSlotClick(GameSettings.Pair data)
    {
      if (Debug.isDebugBuild)
      {
        // In debug builds the VIP pack also turns VIP on before adding its money.
        if (data.ID == "VIP")
        {
          UserPrefs.Instance.VipActive = true;
        }
        UserPrefs.Instance.AddPremiumMoney(data.Value);
      }
      else
      {
        FindObjectOfType<Purchaser>().BuyConsumable(data.ID);
      }
    }
  }
}
