/*
 * Premium-money pack slot showing an icon, "+amount" text, a price string and a localized
 * description. ShowVip reveals the VIP badge and label and moves the icon down.
 */
using UnityEngine;

namespace Aircraft.UI
{
  public class PremiumSlotView : ShopSlotView
  {
    [SerializeField]
    protected UISprite VipIcon;

    [SerializeField]
    protected UILabel VipPLabel;

    [SerializeField]
    protected UITexture Icon;

    [SerializeField]
    protected UILabel PremMoneyLabel;

    [SerializeField]
    protected UILabel PriceLabel;

    [SerializeField]
    protected UILocalize DescLabeLocalize;

    public void Initialize(int premMoney, string price, string descLabelKey, Texture2D icon)
    {
      Icon.mainTexture = icon;
      Icon.MakePixelPerfect();
      // A value of 500 shows as "+500".
      PremMoneyLabel.text = string.Format("+{0}", premMoney);
      PriceLabel.text = price;
      DescLabeLocalize.key = descLabelKey;
      DescLabeLocalize.OnLocalize();
    }

    public void ShowVip()
    {
      VipIcon.gameObject.SetActive(true);
      VipPLabel.gameObject.SetActive(true);
      Vector3 pos = Icon.transform.localPosition;
      // The offset is applied on each call, so calling ShowVip twice moves the icon 120 units.
      pos.y -= 60;
      Icon.transform.localPosition = pos;
    }
  }
}
