/*
 * Exercises the shop screen end to end by loading a scene, pressing UI objects by name and then
 * checking what is shown and what Prefs holds. Every test except the last reaches the shop through
 * OpenShop, which loads Main, presses Shop and picks a tab. Purchases are checked through the
 * Prefs balances and counters after the dialog's Accept or Yes button is pressed. Store purchases
 * go through UnityPurchasing, where ApproveNextPurchase decides whether the next purchase
 * succeeds.
 */
using Aircraft.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Aircraft.Tests
{
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Tutorial1Shown is set before Start, so the Main scene loads with that flag already on;
        /// the tab name must match a button under the shop panel.
        /// </summary>
        void OpenShop(string tab)
        {
            Prefs.Tutorial1Shown = true;
            Start("Main");
            Press("Shop");
            Press(tab);
        }

        [Fact]
        public void ShopOpensOverTheHiddenMenuSwitchesScrollsAndCloses()
        {
            OpenShop("ItemsTab");
            Assert.False(Shows("MainMenu"));
            Assert.True(Shows("ItemsSection"));
            Assert.False(Shows("MoneySection"));
            // The scroll view is found under the items section itself, so the scrolled value
            // compared below belongs to the visible tab.
            var scroll = Find<ItemsSection>().GetComponentInChildren<UIScrollView>();
            var before = scroll.scrolled;
            Press("ScrollForward");
            Assert.True(scroll.scrolled > before);
            Press("Close");
            Assert.False(Shows("ShopPanel(Clone)"));
            Assert.True(Shows("MainMenu"));
        }

        [Fact]
        public void ItemsAreBoughtInTheAmountDialogForCommonMoney()
        {
            OpenShop("ItemsTab");
            Press("Fuel");
            // Two Plus presses on a fresh dialog make the count 3, so the count starts at 1, and
            // the bar then reads 0.3.
            Press("Plus");
            Press("Plus");
            Assert.Equal("3", Text("Count"));
            Assert.Equal(0.3f, Find<TweenProgressBar>().Value, 3);
            Press("Accept");
            Assert.Equal(8, (int) Prefs.Fuel);
            Assert.Equal(140, (int) Prefs.CommonMoney);
        }

        [Fact]
        public void AmountDialogStaysWithinWhatCanBePaid()
        {
            // Common money is spent before the shop opens so that only one Repairs item can be
            // paid for; the second Plus must not raise the count and Minus must not drop it below
            // 1.
            Prefs.SpendCommonMoney(150);
            OpenShop("ItemsTab");
            Press("Repairs");
            Press("Plus");
            Press("Plus");
            Assert.Equal("1", Text("Count"));
            Press("Minus");
            Assert.Equal("1", Text("Count"));
        }

        [Fact]
        public void PremiumBoostBombsAndConversion()
        {
            OpenShop("PremiumTab");
            Press("XpBoost");
            Press("Yes");
            Assert.Equal(50, (int) Prefs.XpBoostFlights);
            Press("PremiumBomb");
            Press("Accept");
            Assert.Equal(6, (int) Prefs.BombsAmount[BombType.Premium]);
            // Convert hides the shop panel while the conversion dialog takes over; four Plus
            // presses set the amount that is accepted.
            Press("Convert");
            Assert.False(Shows("ShopPanel(Clone)"));
            for (var i = 0; i < 4; i++) Press("Plus");
            Press("Accept");
            Assert.Equal(205, (int) Prefs.CommonMoney);
            Assert.Equal(5, (int) Prefs.PremiumMoney);
        }

        [Fact]
        public void LevelLockedPlaneIsBoughtForPremiumMoneyAndSelected()
        {
            OpenShop("PlanesTab");
            // Screen is matched as flattened text, so this exact string fixes the order of the
            // slot's price and stats and its gray icon name.
            Assert.Contains("| 15 | Armor | 12 | Fuel | 11 | Speed {Plane2Gray}", Screen);
            Press("PlaneSlot(Clone)#1");
            Press("Yes");
            Assert.True(Prefs.HasPlane(PlaneType.Plane2));
            Assert.Equal(PlaneType.Plane2, Prefs.SelectedPlane);
            Assert.Equal(15, (int) Prefs.PremiumMoney);
        }

        [Fact]
        public void ShortMoneyOffersTheShopOrTheConversion()
        {
            OpenShop("PlanesTab");
            // Pressing an unaffordable plane opens the BuyPremiumCurrencyLabel prompt in place of
            // the shop, and Yes brings the shop back.
            Press("PlaneSlot(Clone)#10");
            Assert.False(Shows("ShopPanel(Clone)"));
            Assert.Equal(Localization.Get("BuyPremiumCurrencyLabel"), Text("Text"));
            Press("Yes");
            Assert.True(Shows("ShopPanel(Clone)"));

            // Spending 195 leaves too little common money for Bomb1, which switches the prompt to
            // the transfer offer instead.
            Prefs.SpendCommonMoney(195);
            Press("ItemsTab");
            Press("Bomb1");
            Assert.Equal(Localization.Get("TransferFinancesLabel"), Text("Text"));
            Press("Yes");
            Assert.True(Shows("ConvertMoneyPanel(Clone)"));
        }

        [Fact]
        public void LevelTooLowSaysSoWithoutAChoice()
        {
            OpenShop("ItemsTab");
            Press("Bomb2");
            Assert.Equal(Localization.Get("LevelNotEnough"), Text("Text"));
            // No choice is offered here, so the No button must not be shown.
            Assert.False(Shows("No"));
        }

        [Fact]
        public void MoneyPackGoesToTheStoreWhichRefusesIt()
        {
            OpenShop("MoneyTab");
            // No purchase was approved, so premium money stays at 25 and VIP stays off.
            Press("PackSlot(Clone)#2");
            Assert.Equal(25, (int) Prefs.PremiumMoney);
            Assert.False(Prefs.VipActive);
        }

        [Fact]
        public void ApprovedVipPackGrantsItsMoneyAndVip()
        {
            OpenShop("MoneyTab");
            // Approval applies only to the next purchase, so it is set right before the pack is
            // pressed.
            UnityPurchasing.ApproveNextPurchase();
            Press("PackSlot(Clone)#1");
            Assert.Equal(180, (int) Prefs.PremiumMoney);
            Assert.True(Prefs.VipActive);
            Press("Close");
            Press("Shop");
            // After closing and reopening the shop, the money section is expected to list five
            // premium slots once VIP is active.
            Assert.Equal(5, Find<MoneySection>().GetComponentsInChildren<PremiumSlotView>().Length);
        }

        [Fact]
        public void ShortPaymentOutsideTheMenuReturnsToTheShop()
        {
            Start("Debug");
            // The check fails for 1000 outside the menu, and running the engine for 0.1 seconds
            // lets Main load with the shop shown over the hidden menu.
            Assert.False(Utils.IsPaymentPossible(1000, true));
            Engine.Run(0.1f);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.True(Shows("ShopPanel(Clone)"));
            Assert.False(Shows("MainMenu"));
        }
    }
}
