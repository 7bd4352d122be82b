using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Aircraft.UI;
using Xunit;

namespace Aircraft.Tests
{
    public class ServiceTests : GameTest
    {
        /// <summary>
        /// Marks the first tutorial as shown so its panel does not cover the menu.
        /// </summary>
        static void StartMenu()
        {
            Prefs.Tutorial1Shown = true;
            Start("Main");
        }

        [Fact]
        public void LeaderboardShowsReportedScoresRankedWithNames()
        {
            // The local player's 700 ranks first, above Ann's 500. The board is opened, closed and
            // opened again, and after Restart the scores load back from the stored files.
            PlayGamesPlatform.AddPlayer("ann", "Ann", 500);
            Prefs.AddScore(700);
            StartMenu();
            Start("Main");
            Press("Leaders");
            Press("Close");
            Press("Leaders");
            Assert.Equal("1", Text("Rank"));
            Assert.Equal(PlayGamesPlatform.Instance.localUser.userName, Text("Name"));
            Assert.Equal("700", Text("Score"));
            Assert.Equal("Ann", Text("Name", 2));
            Assert.Equal("500", Text("Score", 2));
            Press("PageDown");
            // On a board that fits one page, PageDown starts no loading.
            Assert.False(Shows("Loading"));

            Restart("Main");
            Press("Leaders");
            Assert.Equal("700", Text("Score"));
            Assert.Equal("Ann", Text("Name", 2));
        }

        [Fact]
        public void PagingArrowsLoadTheNextAndPreviousPage()
        {
            // Nine players score 999 down to 991. The first page cannot hold all nine, so it has a
            // next page; the second page shows only Pilot9, at rank 9.
            for (var i = 1; i <= 9; i++) PlayGamesPlatform.AddPlayer("p" + i, "Pilot" + i, 1000 - i);
            StartMenu();
            Press("Leaders");
            Assert.True(Leaderboarder.Instance.HasNextPage());
            Assert.False(Leaderboarder.Instance.HasPrevPage());
            Press("PageDown");
            Assert.Equal("9", Text("Rank"));
            Assert.Equal("Pilot9", Text("Name"));
            Assert.False(Shows("Name#2"));
            Press("PageUp");
            Assert.Equal("Pilot1", Text("Name"));
        }

        [Fact]
        public void FailedSignInInTheEditorShowsGeneratedData()
        {
            // These flags are static and outlive the test, so finally puts them back.
            Application.isEditor = true;
            PlayGamesPlatform.SignInFails = true;
            try
            {
                StartMenu();
                Press("Leaders");
                // A failed sign-in in the editor fills the board with generated entries.
                Assert.Equal("CurrentPlayer", Text("Name"));
                Assert.Equal("1000000", Text("Score"));
                Assert.Equal("TestPlayer1", Text("Name", 2));
            }
            finally
            {
                Application.isEditor = false;
                PlayGamesPlatform.SignInFails = false;
            }
        }

        [Fact]
        public void FailedSignInOnADeviceIsRetriedOnceAndThenLeft()
        {
            PlayGamesPlatform.SignInFails = true;
            StartMenu();
            Engine.Run(0.1f);
            PlayGamesPlatform.SignInFails = false;
            Engine.Run(0.1f);
            // Sign-in fails during the first tenth of a second and works afterwards, yet no scores
            // are loaded.
            Assert.Null(Leaderboarder.Instance.Scores);
        }

        [Fact]
        public void CloudSaveLoadsBackThroughLoadFromCloudAndTheCloudButton()
        {
            Prefs.Tutorial1Shown = true;
            // Asked for before sign-in answers, this save fails; the one sign-in defers goes out at the next Save.
            Prefs.AddPremiumMoney(5);
            Start("Main");
            Prefs.Save();
            Engine.Run(0.1f);
            Prefs.AddCommonMoney(300);
            UserPrefs.LoadFromCloud();
            Engine.Run(0.1f);
            Assert.Equal(200, (int) Prefs.CommonMoney);
            Prefs.AddCommonMoney(300);
            Press("Options");
            Press("Cloud");
            Engine.Run(0.1f);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Equal(200, (int) Prefs.CommonMoney);
            // Loading the cloud copy drops the 300 added common money each time, back to 200. The
            // 5 premium added before start makes 30 with the default 25.
            Assert.Equal(30, (int) Prefs.PremiumMoney);
            Assert.Equal("200", Text("CommonMoney"));
        }

        [Fact]
        public void FlaggedInterstitialShowsAtMenuStartAndBattleAbortsIt()
        {
            var showing = InterstitialAd.Showing;
            MainMenuPanelView.RequireAds = true;
            StartMenu();
            // Starting the menu with RequireAds shows one interstitial and clears the flag; going
            // to battle closes the ad.
            Assert.Equal(showing + 1, InterstitialAd.Showing);
            Assert.False(MainMenuPanelView.RequireAds);
            Press("ToBattle");
            Assert.Equal(showing, InterstitialAd.Showing);
        }

        [Fact]
        public void FinishedAdPaysTenPercentAndSkippedOnePaysNothing()
        {
            Prefs.Tutorial2Shown = true;
            StartMenu();
            Press("ToBattle");
            Engine.Run(0.5f);
            GameMaster.AddMoney(50);
            GameMaster.Plane.Kill();
            Engine.Run(2f);
            var money = (int) Prefs.CommonMoney;
            Advertisement.NextResult = ShowResult.Skipped;
            Press("WatchAd");
            // A skipped ad pays nothing. A finished ad pays 5, which is ten percent of the 50
            // earned in the flight, and then returns to the menu.
            Assert.Equal(money, (int) Prefs.CommonMoney);
            Advertisement.NextResult = ShowResult.Finished;
            Press("WatchAd");
            Assert.Equal(money + 5, (int) Prefs.CommonMoney);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BannerIsMadeAndDestroyed()
        {
            var live = BannerView.Live;
            AdsManager.ShowBanner();
            Assert.Equal(live + 1, BannerView.Live);
            AdsManager.CloseBanner();
            // A second CloseBanner leaves the live count at its earlier value rather than lowering
            // it further.
            AdsManager.CloseBanner();
            Assert.Equal(live, BannerView.Live);
        }
    }
}
