/*
 * Registers four UI prefab builders with the engine: the shop panel and three payment dialogs. The
 * builders are passed as method groups, not called here. Panel makes four sections through the
 * generic Section helper. Each section gets a scroll view, a grid and two scroll arrows, then
 * hands its grid to a slot-filling delegate. Items and premium sections receive fixed priced
 * slots, while the planes and money sections receive one sample slot parented to the section
 * itself.
 */
using Aircraft;
using Aircraft.UI;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>The shop's prefab with its four sections, and the payment dialogs.</summary>
    public static class Shop
    {
        /// <summary>
        /// Each key is Prefabs/UI/ plus the enum name, so GUIElements.ShopPanel gives
        /// Prefabs/UI/ShopPanel.
        /// </summary>
        public static void Register()
        {
            Engine.AddResource("Prefabs/UI/" + GUIElements.ShopPanel, Panel);
            Engine.AddResource("Prefabs/UI/" + GUIElements.ConvertMoneyPanel, Convertor);
            Engine.AddResource("Prefabs/UI/" + GUIElements.PaymentConfirmationPanel, PaymentConfirmation);
            Engine.AddResource("Prefabs/UI/" + GUIElements.PurchaseAmountPanel, PurchaseAmount);
        }

        static GameObject Panel()
        {
            var root = Node("ShopPanel");
            var view = root.Add<ShopPanelView>();
            // The order here is Money, Premium, Planes, Items. ShopPanelView.Awake initializes
            // each section, and ShowSection compares SectionType, so every section's type must
            // match the tab that shows it.
            view.With("Sections", new ShopSection[]
            {
                Section<MoneySection>(root, ShopSection.Type.Money, MoneySlots),
                Section<PremiumSection>(root, ShopSection.Type.Premium, PremiumSlots),
                Section<PlanesSection>(root, ShopSection.Type.Planes, PlaneSlots),
                Section<ItemsSection>(root, ShopSection.Type.Items, ItemSlots)
            });
            // Each tab handler plays the button sound and shows only its own section. Close runs
            // ShopPanelView.Close, which also shows the main menu again.
            Button("MoneyTab", root, view.OnMoneyClick, "MoneyTabLabel");
            Button("PremiumTab", root, view.OnPremiumClick, "PremiumTabLabel");
            Button("PlanesTab", root, view.OnPlanesClick, "PlanesTabLabel");
            Button("ItemsTab", root, view.OnItemsClick, "ItemsTabLabel");
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }

        /// <summary>
        /// The node is named after the type, so ShopSection.Type.Money gives MoneySection. The grid
        /// sits under Scroll, and the slots delegate runs last, after both arrows exist.
        /// </summary>
        static T Section<T>(GameObject root, ShopSection.Type type, System.Action<T, GameObject> slots) where T : ShopSection
        {
            var go = Node(type + "Section", root);
            var section = go.Add<T>();
            var scroll = Node("Scroll", go).Add<UIScrollView>();
            var grid = Grid("Grid", scroll.gameObject);
            // The scroll curve runs from 0 at time 0 to 1 at time 1.
            section.With("ScrollView", scroll).With("ParentGrid", grid).With("SectionType", type)
                   .With("ScrollCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            // Direction -1 scrolls back and +1 scrolls forward.
            ScrollArrow("ScrollBack", go, section, -1);
            ScrollArrow("ScrollForward", go, section, 1);
            slots(section, grid.gameObject);
            return section;
        }

        static void ScrollArrow(string name, GameObject parent, ShopSection section, int direction)
        {
            var button = Button(name, parent);
            // The NGUI delegate targets the section's Shift method by name. parameters[0] is
            // Shift's first argument, so Shift must take one for this index to exist.
            var shift = new EventDelegate(section, "Shift");
            shift.parameters[0].value = direction;
            button.onClick.Add(shift);
        }

        /// <summary>
        /// UIButton is added before the slot component T. minLevel defaults to 0. The result is
        /// typed as CommonSlotView, which is why PlaneSlots casts it back.
        /// </summary>
        static CommonSlotView Slot<T>(string name, GameObject grid, int price, bool premium, string icon, string titleKey, int minLevel = 0) where T : CommonSlotView
        {
            var go = Node(name, grid);
            go.Add<UIButton>();
            var slot = go.Add<T>();
            var iconSprite = Sprite("Icon", go, icon);
            Localized("Title", go, titleKey);
            slot.With("Price", price).With("IsPremiumMoney", premium).With("MinLevel", minLevel)
                .With("PriceLabel", Label("Price", go))
                .With("PriceIcon", Sprite("PriceIcon", go))
                .With("LevelLabel", Label("Level", go))
                .With("Icon", iconSprite);
            return slot;
        }

        /// <summary>
        /// All of these are paid in common money. Prices: Fuel 20, Repairs 30, Bomb1 10, Bomb2 25
        /// from level 5, Bomb3 50 from level 10.
        /// </summary>
        static void ItemSlots(ItemsSection section, GameObject grid)
        {
            section.With("Fuel", Slot<CommonSlotView>("Fuel", grid, 20, false, "Fuel", "FuelLabel"))
                   .With("Repairs", Slot<CommonSlotView>("Repairs", grid, 30, false, "Repair", "RepairsLabel"))
                   .With("Bomb1", Slot<CommonSlotView>("Bomb1", grid, 10, false, "BombFirst", "Bomb1Label"))
                   .With("Bomb2", Slot<CommonSlotView>("Bomb2", grid, 25, false, "BombSecond", "Bomb2Label", 5))
                   .With("Bomb3", Slot<CommonSlotView>("Bomb3", grid, 50, false, "BombThird", "Bomb3Label", 10));
        }

        /// <summary>
        /// All of these are paid in premium money. Convert has price 0; the boosts cost 10 and the
        /// bomb 5.
        /// </summary>
        static void PremiumSlots(PremiumSection section, GameObject grid)
        {
            section.With("SlotXp", Slot<CommonSlotView>("XpBoost", grid, 10, true, "XpBoost", "XpBoostLabel"))
                   .With("SlotMoney", Slot<CommonSlotView>("MoneyBoost", grid, 10, true, "MoneyBoost", "MoneyBoostLabel"))
                   .With("SlotConvert", Slot<CommonSlotView>("Convert", grid, 0, true, "Convert", "ConvertLabel"))
                   .With("SlotBomb", Slot<CommonSlotView>("PremiumBomb", grid, 5, true, "BombPremium", "PremiumBombLabel"));
        }

        static void PlaneSlots(PlanesSection section, GameObject grid)
        {
            // The cast holds because Slot added a PlaneShopSlotView. The sample goes under the
            // section, not the grid.
            var sample = (PlaneShopSlotView) Slot<PlaneShopSlotView>("PlaneSlot", section.gameObject, 0, false, "Plane1", "PlaneLabel");
            var properties = Grid("Properties", sample.gameObject);
            var property = Label("Property", properties.gameObject);
            Localized("Name", property.gameObject, "");
            // The property label carries a Localized child with an empty key. The label and its
            // Properties grid go to the sample under the names given.
            sample.With("PropertySample", property).With("ProperyGrid", properties);
            section.With("SlotSample", sample);
        }

        static void MoneySlots(MoneySection section, GameObject grid)
        {
            // The single pack slot sits under the section as a sample, like the planes section.
            var go = Node("PackSlot", section.gameObject);
            go.Add<UIButton>();
            var slot = go.Add<PremiumSlotView>();
            var vipIcon = Sprite("VipIcon", go, "Vip");
            var vipLabel = Label("Vip", go, "VIP");
            // The VIP icon and label start inactive.
            vipIcon.gameObject.SetActive(false);
            vipLabel.gameObject.SetActive(false);
            slot.With("VipIcon", vipIcon)
                .With("VipPLabel", vipLabel)
                .With("Icon", Node("Icon", go).Add<UITexture>())
                .With("PremMoneyLabel", Label("Amount", go))
                .With("PriceLabel", Label("Price", go))
                .With("DescLabeLocalize", Localized("Description", go, "").GetComponent<UILocalize>());
            // There are six textures, PremiumMoney0 through PremiumMoney5, indexed by i.
            var icons = new Texture2D[6];
            for (var i = 0; i < icons.Length; i++) icons[i] = Texture("PremiumMoney" + i);
            section.With("SlotSample", slot).With("Icons", icons);
        }

        static GameObject Convertor()
        {
            var root = Node("ConvertMoneyPanel");
            var view = root.Add<MoneyConvertorView>();
            // The slider amount, the Premium input label and the Common output label go to the
            // convertor view.
            view.With("Bar", Bar<UISlider>("Amount", root))
                .With("InputMoney", Label("Premium", root))
                .With("OutputMoney", Label("Common", root));
            Button("Minus", root, view.OnMinusClick);
            Button("Plus", root, view.OnPlusClick);
            Button("Accept", root, view.OnAccept, "AcceptLabel");
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }

        static GameObject PaymentConfirmation()
        {
            var root = Node("PaymentConfirmationPanel");
            var view = root.Add<PaymentConfirmationPanelView>();
            Localized("Text", root, "ConfirmPaymentLabel");
            view.With("PriceLabel", Label("Price", root)).With("PriceIcon", Sprite("PriceIcon", root));
            Button("Yes", root, view.OnYesClick, "YesLabel");
            Button("No", root, view.OnNoClick, "NoLabel");
            return root;
        }

        static GameObject PurchaseAmount()
        {
            var root = Node("PurchaseAmountPanel");
            var view = root.Add<PurchaseAmountConfirmationView>();
            var slider = Bar<UISlider>("Amount", root);
            // The TweenProgressBar is added on the slider's own object.
            view.With("SliderTweener", slider.gameObject.Add<TweenProgressBar>())
                .With("ItemsCount", Label("Count", root))
                .With("PriceLabel", Label("Price", root))
                .With("PriceIcon", Sprite("PriceIcon", root))
                .With("IconSprite", Sprite("Icon", root));
            Button("Minus", root, view.OnMinusClick);
            Button("Plus", root, view.OnPlusClick);
            Button("Accept", root, view.OnAccept, "AcceptLabel");
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }
    }
}
