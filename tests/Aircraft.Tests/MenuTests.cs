/*
 * Menu tests start the Main or Debug scene on fresh progress, press buttons and set bars through
 * the host screen, and check stored progress and label texts. Some change the UI culture or
 * network reachability before starting. The culture is restored in a finally block, since it is
 * process-wide.
 */
using System;
using System.Globalization;
using Aircraft.UI;
using UnityEngine;
using Xunit;

namespace Aircraft.Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void FirstStartGuessesTheSystemLanguageAndOptionsSwitchIt()
        {
            // CurrentUICulture affects the whole test process, so it is saved here and put back in
            // finally even if an assertion fails.
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                Start("Main");
                // With no stored language, the first start picks German from de-DE. LanguageRight
                // steps from German to Polish, Accept stores it, and the button titles switch.
                Assert.Equal(Languages.German, Prefs.Language);
                Assert.Equal("In die Schlacht", Title("ToBattle"));

                Press("Options");
                Press("LanguageRight");
                Press("Accept");
                Assert.Equal(Languages.Polish, Prefs.Language);
                Assert.Equal("Do boju", Title("ToBattle"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void MusicFollowsTheBarLiveExitRestoresItAcceptStoresIt()
        {
            Start("Main");
            var music = Find<MusicPlayer>().GetComponent<AudioSource>();
            Press("Options");
            // The label shows volume as a percentage: 1 shows "100", and later 0.3 shows "30".
            Assert.Equal("100", Text("Music"));
            Set("MusicBar", "0.4");
            // The bar changes the music volume at once; Exit drops the change and puts back the
            // stored volume of 1.
            Assert.Equal(0.4f, music.volume, 3);
            Press("Exit");
            Assert.Equal(1f, music.volume, 3);

            // This pooled sound is fetched before Accept, so the test checks that an existing
            // sound takes on the new volume.
            var sound = PoolManager.Get<SoundController>(Resources.Load<GameObject>("Sounds/Shot")).GetComponent<AudioSource>();
            Press("Options");
            Set("SoundBar", "0.5");
            Set("MusicBar", "0.3");
            Press("Accept");
            Assert.Equal(0.5f, Prefs.SoundVolume, 3);
            Assert.Equal(0.5f, sound.volume, 3);
            Assert.Equal("Menu", music.clip.name);
            Assert.Equal(0.3f, music.volume, 3);
            // The new volume also appears in the JSON form of the progress.
            Assert.Contains("\"SoundVolume\":0.5", JsonDotNetConverter.From(Prefs));
            Press("Options");
            Assert.Equal("50", Text("Sound"));
            Assert.Equal("30", Text("Music"));
        }

        [Fact]
        public void PlayedTimeGrowsEveryFiveSeconds()
        {
            Start("Main");
            Engine.Run(10f);
            Assert.Equal(10, Prefs.TimePlayed);
        }

        [Fact]
        public void MenuFollowsMoneyChanges()
        {
            Start("Main");
            Prefs.AddCommonMoney(50);
            Prefs.AddExpBoost(3);
            Engine.Run(0.5f);
            // Without any button press, the menu shows the changed money within half a second: the
            // default 200 plus 50 gives "250".
            Assert.Equal("250", Text("CommonMoney"));
            Assert.Equal("+XP 3 flights", Text("XpBoost"));
        }

        [Fact]
        public void LevelUpPanelAndTutorialShowOnce()
        {
            Prefs.NewLevelReached = true;
            Start("Main");
            // The level-up panel opens at once and clears the flag. The first tutorial only
            // appears after about 2 s and is then marked as shown.
            Assert.True(Shows("LvlUpPanel(Clone)"));
            Assert.False(Prefs.NewLevelReached);
            Assert.False(Shows("Tutorial1Panel(Clone)"));
            Engine.Run(2f);
            Assert.True(Shows("Tutorial1Panel(Clone)"));
            Assert.True(Prefs.Tutorial1Shown);
        }

        [Fact]
        public void VipDailyRewardIsGrantedOnClose()
        {
            Prefs.VipActive = true;
            Start("Main");
            Press("Close");
            // Closing the VIP reward adds 50 to the default 200 common money and 2 to the default
            // 25 premium money, and records today as the reward date.
            Assert.Equal(250, (int) Prefs.CommonMoney);
            Assert.Equal(27, (int) Prefs.PremiumMoney);
            Assert.Equal(DateTime.Now.Date, Prefs.LastRewardDate.Date);
        }

        [Fact]
        public void NoInternetDialogShowsOncePerRun()
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            // Within one run the dialog appears only on the first start; GameTest resets
            // Utils.InternetChecked for each new run.
            Start("Main");
            Assert.True(Shows("InternetNotAvailablePanel(Clone)"));
            Press("Accept");
            Start("Main");
            Assert.False(Shows("InternetNotAvailablePanel(Clone)"));
        }

        [Fact]
        public void PlaneUpgradeSpendsCommonMoneyOrOffersTheShop()
        {
            Start("Main");
            Press("Upgrade#1");
            // The first upgrade costs 25 of the default 200, leaving 175, and raises the shown
            // level to 11. Spending 170 more leaves 5, and all 25 premium is spent, so the second
            // upgrade cannot be paid and a Yes/No offer appears instead.
            Assert.Equal(175, (int) Prefs.CommonMoney);
            Assert.Equal("11", Text("Level"));
            Assert.Equal(1, Prefs.GetPlaneData(PlaneType.Plane1).GetUpgradeValue(PlaneProperty.Armor));

            Prefs.SpendCommonMoney(170);
            Prefs.SpendPremiumMoney(25);
            Press("Upgrade#2");
            Assert.True(Shows("YesNoPanel(Clone)"));
            Assert.Equal(0, Prefs.GetPlaneData(PlaneType.Plane1).GetUpgradeValue(PlaneProperty.Fuel));
        }

        [Fact]
        public void MaxLevelOffersTheLegendaryUpgrade()
        {
            Start("Main");
            // Three presses of the third upgrade, then Yes, buy the legendary upgrade; premium
            // money goes from 25 to 24.
            Press("Upgrade#3");
            Press("Upgrade#3");
            Press("Upgrade#3");
            Press("Yes");
            Assert.True(Prefs.GetPlaneData(PlaneType.Plane1).IsLegendary);
            Assert.Equal(24, (int) Prefs.PremiumMoney);
        }

        [Fact]
        public void PlaneArrowsChangeTheSelectedPlane()
        {
            Prefs.AddPlaneToCollection(PlaneType.Plane1);
            Prefs.AddPlaneToCollection(PlaneType.Plane4);
            Start("Main");
            // PlaneRight steps from Plane1 to Plane4, whose level shows as 25, and then wraps back
            // to Plane1.
            Press("PlaneRight");
            Assert.Equal(PlaneType.Plane4, Prefs.SelectedPlane);
            Assert.Equal("25", Text("Level"));
            Press("PlaneRight");
            Assert.Equal(PlaneType.Plane1, Prefs.SelectedPlane);
        }

        [Fact]
        public void BombButtonsSelectOnlyTypesInStock()
        {
            Prefs.BombsAmount[BombType.First] = 0;
            Start("Main");
            // With no First bombs, the selection falls back to Premium at start, and pressing the
            // first bomb button changes nothing. After 3 Second bombs are added, the second button
            // selects them and the second "Count" label shows 3.
            Assert.Equal(BombType.Premium, Prefs.SpecialBomb);
            Press("BombSample(Clone)#1");
            Assert.Equal(BombType.Premium, Prefs.SpecialBomb);
            Prefs.AddBombs(BombType.Second, 3);
            Press("BombSample(Clone)#2");
            Assert.Equal(BombType.Second, Prefs.SpecialBomb);
            Assert.Equal("3", Text("Count", 2));
        }

        [Fact]
        public void TimeMachineButtonOpensItsPanel()
        {
            Start("Main");
            Press("TimeMachine");
            Assert.True(Shows("TimeMachinePanel(Clone)"));
            Press("Close");
            Assert.False(Shows("TimeMachinePanel(Clone)"));
        }

        [Fact]
        public void LevelUpPanelGrantsItsRewardsOnce()
        {
            Prefs.PlayerLevel = 3;
            Prefs.NewLevelReached = true;
            var bombs = Prefs.BombsAmount[BombType.First] + Prefs.BombsAmount[BombType.Second] + Prefs.BombsAmount[BombType.Third];
            Start("Main");
            // The level-3 reward is paid once, on Close; the second start pays nothing more.
            // Expected: 77 money on top of 200, score 112, between 10 and 50 bombs and between 5
            // and 10 repairs.
            Press("Close");
            Start("Main");
            var newBombs = Prefs.BombsAmount[BombType.First] + Prefs.BombsAmount[BombType.Second] + Prefs.BombsAmount[BombType.Third];
            Assert.Equal(200 + 77, (int) Prefs.CommonMoney);
            Assert.Equal(112, (int) Prefs.Score);
            Assert.InRange(newBombs - bombs, 10, 50);
            Assert.InRange((int) Prefs.Repairs, 5, 10);
        }

        [Fact]
        public void DebugPanelAddsTheTypedAmounts()
        {
            Start("Debug");
            Set("FuelAmount", "7");
            // Typed 7 plus the default 5 gives 12 fuel. "Second#2" is the second object named
            // Second, which selects the bomb type that gets the 4 bombs.
            Press("AddFuel");
            Press("Second#2");
            Set("BombsAmount", "4");
            Press("AddBombs");
            Assert.Equal(12, (int) Prefs.Fuel);
            Assert.Equal(4, (int) Prefs.BombsAmount[BombType.Second]);
        }

        [Fact]
        public void DebugPanelStartsTheGameInTheChosenEraWithTheTypedFlights()
        {
            Start("Debug");
            // "Third#1" picks the era. StartGame goes straight to the "Game" scene with a plane,
            // that era and the typed 7 flights.
            Press("Third#1");
            Set("FlightsInput", "7");
            Press("StartGame");
            Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(GameMaster.Plane);
            Assert.Equal(Era.Third, Prefs.CurrentEra);
            Assert.Equal(7, Prefs.GetCurrentFlights());
        }
    }
}
