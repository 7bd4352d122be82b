/*
 * Keeps the main-menu HUD in step with the player's saved progress in UserPrefs.Instance. On Start
 * it writes the current values into the labels and bars. It then subscribes one handler to each
 * prefs change signal, and OnDestroy removes each of those listeners again. After subscribing,
 * Initialize runs one-shot checks for the first tutorial, the leaderboard post, a pending shop
 * redirect and the VIP daily reward, and Start adds the level-up dialog and a pending interstitial
 * ad. The static RequireAds and RequireShop flags carry a request across a scene load, and the
 * check that consumes each flag clears it.
 */
using System;
using System.Collections;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Aircraft.UI
{
    public class MainMenuPanelView : PanelBase
    {
        [SerializeField]
        protected UIProgressBar XPBar;

        [SerializeField]
        protected UILabel XPLevel;

        [SerializeField]
        protected UILabel XPLabel;

        [SerializeField]
        protected UIProgressBar EraBar;

        [SerializeField]
        protected UILabel EraLabel;

        [SerializeField]
        protected UILabel FlightsLabel;

        [SerializeField]
        protected UILabel ScoreLabel;

        [SerializeField]
        protected UILabel RepairsLabel;

        [SerializeField]
        protected UILabel FuelLabel;

        [SerializeField]
        protected UILabel CMoneyLabel;

        [SerializeField]
        protected UILabel KMoneyLabel;

        [SerializeField]
        protected UILabel ExpBoostLabel;

        [SerializeField]
        protected UILabel MoneyBoostLabel;

        [SerializeField]
        protected UIButton TimeMachineBtn;

        [SerializeField]
        protected GameObject VipIcon;

        [SerializeField]
        protected GameObject MainMenu;

        [SerializeField]
        protected GameObject ReloadHolder;

        /// <summary>
        /// One-shot request read by CheckAds on the next Start of this view; because it is static,
        /// it survives scene loads.
        /// </summary>
        public static bool RequireAds = false;

        /// <summary>
        /// One-shot request set by RedirectToShop and consumed by CheckShop during Initialize.
        /// </summary>
        public static bool RequireShop;

        private void Start()
        {
            // Resets the time scale so the scaled WaitForSeconds in ShowTutorial can elapse even
            // if time was left paused or scaled before this scene.
            Time.timeScale = 1;
            Initialize();
            // The level-up dialog is shown once and the flag is cleared, so a later return to the
            // menu won't show it again.
            if (UserPrefs.Instance.NewLevelReached)
            {
                DialogsManager.Show(GUIElements.LvlUpPanel);
                UserPrefs.Instance.NewLevelReached = false;
            }

            CheckAds();
            Utils.CheckInternet();
        }

        /// <summary>
        /// Removes each listener that Initialize added. The two static signals on UserPrefs outlive
        /// this object, and Reload destroys it, so listeners left attached would call into a
        /// destroyed view.
        /// </summary>
        private void OnDestroy()
        {
            UserPrefs.Instance.OnCommonMoneyChangedSignal.RemoveListener(UpdateCommonMoney);
            UserPrefs.Instance.OnPremiumMoneyChangedSignal.RemoveListener(UpdatePremiumMoney);
            UserPrefs.Instance.OnFuelChangedSignal.RemoveListener(UpdateFuel);
            UserPrefs.Instance.OnRepairsChangedSignal.RemoveListener(UpdateRepairs);
            UserPrefs.Instance.OnLevelChangedSignal.RemoveListener(UpdateLevel);
            UserPrefs.Instance.OnExpChangedSignal.RemoveListener(UpdateExp);
            UserPrefs.Instance.OnScoreChangedSignal.RemoveListener(UpdateScore);
            UserPrefs.Instance.OnExpBoostChangedSignal.RemoveListener(UpdateExpBoost);
            UserPrefs.Instance.OnMoneyBoostChangedSignal.RemoveListener(UpdateMoneyBoost);
            UserPrefs.Instance.OnEraChangedSignal.RemoveListener(UpdateEra);

            UserPrefs.OnPrefsLoadedSignal.RemoveListener(Reload);
            UserPrefs.OnVipActivatedSignal.RemoveListener(OnVipActivated);
        }

        private void Initialize()
        {
            UserPrefs prefs = UserPrefs.Instance;
            XPLevel.text = prefs.PlayerLevel.ToString();
            RepairsLabel.text = prefs.Repairs.ToString();
            FuelLabel.text = prefs.Fuel.ToString();
            // Money and score go through the same handlers the signals use, while level, repairs
            // and fuel are written straight to their labels here.
            UpdateCommonMoney((int) prefs.CommonMoney);
            UpdatePremiumMoney((int) prefs.PremiumMoney);
            UpdateScore((int) prefs.Score);
            XPBar.value = prefs.GetExpProgress();
            VipIcon.SetActive(prefs.VipActive);
            UpdateEra(prefs.CurrentEra);

            // Subscriptions come after the initial fill, so every label starts from the current
            // values before any change arrives.
            UserPrefs.Instance.OnScoreChangedSignal.AddListener(UpdateScore);
            UserPrefs.Instance.OnCommonMoneyChangedSignal.AddListener(UpdateCommonMoney);
            UserPrefs.Instance.OnPremiumMoneyChangedSignal.AddListener(UpdatePremiumMoney);
            UserPrefs.Instance.OnFuelChangedSignal.AddListener(UpdateFuel);
            UserPrefs.Instance.OnRepairsChangedSignal.AddListener(UpdateRepairs);
            UserPrefs.Instance.OnLevelChangedSignal.AddListener(UpdateLevel);
            UserPrefs.Instance.OnExpChangedSignal.AddListener(UpdateExp);
            UserPrefs.Instance.OnExpBoostChangedSignal.AddListener(UpdateExpBoost);
            UserPrefs.Instance.OnMoneyBoostChangedSignal.AddListener(UpdateMoneyBoost);
            UserPrefs.Instance.OnEraChangedSignal.AddListener(UpdateEra);
            UserPrefs.OnPrefsLoadedSignal.AddListener(Reload);
            UserPrefs.OnVipActivatedSignal.AddListener(OnVipActivated);

            // The boost handlers run after subscribing because they also hide their labels when
            // the count is zero.
            UpdateExpBoost((int) UserPrefs.Instance.XpBoostFlights);
            UpdateMoneyBoost((int) UserPrefs.Instance.MoneyBoostFlights);

            CheckTutorial();
            PostScore();
            CheckShop();
            CheckDailyReward();
        }

        /// <summary>
        /// Shows the VIP daily reward only to VIP players whose last reward is more than the
        /// configured delay in days ago, measured in local time. Example: with a delay of 1 and a
        /// last reward 30 hours ago, TotalDays is 1.25, so the panel opens.
        /// </summary>
        public static void CheckDailyReward()
        {
            UserPrefs prefs = UserPrefs.Instance;
            if (!prefs.VipActive)
            {
                return;
            }

            var lastReward = DateTime.Now.Subtract(prefs.LastRewardDate);
            if (lastReward.TotalDays > GameSettings.GetDailyRewadrDelay())
            {
                DialogsManager.Show(GUIElements.VipDailyRewardPanel);
            }
        }

        /// <summary>
        /// Called from the static VIP signal: shows the icon and checks the reward right away
        /// instead of waiting for the next menu start.
        /// </summary>
        private void OnVipActivated()
        {
            VipIcon.SetActive(true);
            CheckDailyReward();
        }

        private void CheckShop()
        {
            if (!RequireShop)
            {
                return;
            }

            // The flag is cleared before showing, so the shop opens only once per request; the
            // menu hides so the shop replaces it.
            RequireShop = false;
            DialogsManager.Show(GUIElements.ShopPanel);
            Hide();
        }

        /// <summary>
        /// Runs when the prefs-loaded signal fires: shows the reload overlay and reloads the Main
        /// scene in single mode, which destroys this view and triggers OnDestroy.
        /// </summary>
        void Reload()
        {
            ReloadHolder.SetActive(true);
            SceneManager.LoadScene("Main", LoadSceneMode.Single);
        }

        static void PostScore()
        {
            // Posts only when a Leaderboarder instance exists, with the score cast to int.
            if (Leaderboarder.Instance)
            {
                Leaderboarder.Instance.Post((int) UserPrefs.Instance.Score);
            }
        }

        private void CheckTutorial()
        {
            if (UserPrefs.Instance.Tutorial1Shown)
            {
                return;
            }

            StartCoroutine(ShowTutorial());
        }

        /// <summary>
        /// Waits two seconds of scaled time before showing the first tutorial, then marks it shown
        /// and saves, so it appears only once.
        /// </summary>
        static IEnumerator ShowTutorial()
        {
            yield return new WaitForSeconds(2);
            DialogsManager.Show(GUIElements.Tutorial1Panel);
            UserPrefs.Instance.Tutorial1Shown = true;
            UserPrefs.Instance.Save();
        }

        /// <summary>
        /// While either boost is active, recolors the XP level, the XP label and the bar sprite
        /// with the ExpBoostLabel color; with no boost active it leaves the colors as they are.
        /// </summary>
        void UpdatePremiumStatus()
        {
            var prefs = UserPrefs.Instance;
            bool isActive = prefs.IsMoneyBoostActive() || prefs.IsXpBoostActive();
            if (!isActive)
            {
                return;
            }

            XPLabel.color = XPLevel.color = XPBar.GetComponent<UISprite>().color = ExpBoostLabel.color;
        }


        private void UpdateScore(int total)
        {
            ScoreLabel.text = string.Format("{0}: {1}", Localization.Get("ScoreLabel"), total);
        }

        /// <summary>
        /// A count of zero or less hides the label and returns before any recoloring. Example: a
        /// total of 3 shows "+XP 3" followed by the localized FlightsLabel text.
        /// </summary>
        private void UpdateExpBoost(int total)
        {
            bool isActive = total > 0;
            ExpBoostLabel.gameObject.SetActive(isActive);
            if (!isActive)
            {
                return;
            }

            ExpBoostLabel.text = string.Format("+XP {0} {1}", total, Localization.Get("FlightsLabel"));

            UpdatePremiumStatus();
        }

        private void UpdateMoneyBoost(int total)
        {
            bool isActive = total > 0;
            MoneyBoostLabel.gameObject.SetActive(isActive);
            if (!isActive)
            {
                return;
            }

            MoneyBoostLabel.text = string.Format("+C {0} {1}", total, Localization.Get("FlightsLabel"));

            UpdatePremiumStatus();
        }

        /// <summary>
        /// The argument is not used; the progress is read again from prefs.
        /// </summary>
        private void UpdateExp(float currentExp)
        {
            XPBar.value = UserPrefs.Instance.GetExpProgress();
        }

        private void UpdateLevel(int level)
        {
            XPLevel.text = level.ToString();
        }

        /// <summary>
        /// Fuel, repairs and both currencies are handed to the LabelCounterEffect on each label
        /// rather than written as text.
        /// </summary>
        private void UpdateFuel(int value)
        {
            FuelLabel.GetComponent<LabelCounterEffect>().SetValue(value);
        }

        private void UpdateRepairs(int value)
        {
            RepairsLabel.GetComponent<LabelCounterEffect>().SetValue(value);
        }

        private void UpdatePremiumMoney(int value)
        {
            KMoneyLabel.GetComponent<LabelCounterEffect>().SetValue(value);
        }

        private void UpdateCommonMoney(int value)
        {
            CMoneyLabel.GetComponent<LabelCounterEffect>().SetValue(value);
        }

        /// <summary>
        /// Shows the flights made against the count GameSettings.FlightsForEra holds for the given
        /// era, for example "4 / 10", and labels the era with its numeric enum value.
        /// </summary>
        private void UpdateEra(Era currentEra)
        {
            UserPrefs prefs = UserPrefs.Instance;
            FlightsLabel.text = string.Format("{0} / {1}", prefs.GetCurrentFlights(), GameSettings.FlightsForEra[currentEra]);
            EraBar.value = prefs.GetFlightsProgress();
            EraLabel.text = ((int) currentEra).ToString();
        }


        /// <summary>
        /// Hide and Show toggle the MainMenu object, not this component's own object, so the view
        /// keeps its listeners and keeps running while hidden.
        /// </summary>
        public override void Hide()
        {
            MainMenu.SetActive(false);
        }

        public override void Show()
        {
            MainMenu.SetActive(true);
        }

        static void CheckAds()
        {
            if (!RequireAds)
            {
                return;
            }

            // The flag is cleared before showing, so one request yields one interstitial.
            RequireAds = false;
            AdsManager.ShowInterstitial();
        }

        /// <summary>
        /// Loads the main menu and sets the static flag, which CheckShop consumes when the menu
        /// view initializes.
        /// </summary>
        public static void RedirectToShop()
        {
            Utils.LoadMainMenu();
            RequireShop = true;
        }

        #region GUI EVENTS

        /// <summary>
        /// Any pending interstitial is aborted and prefs are saved before the Loader scene loads
        /// asynchronously.
        /// </summary>
        public void OnToBattleClick()
        {
            AdsManager.AbortInterstitial();
            SoundPlayer.PlayButtonSound();
            UserPrefs.Instance.Save();
            SceneManager.LoadSceneAsync("Loader");
        }

        public void OnOptionsClick()
        {
            SoundPlayer.PlayButtonSound();
            DialogsManager.Show(GUIElements.OptionsPanel);
        }

        /// <summary>
        /// The main menu hides while the shop panel is open.
        /// </summary>
        public void OnShopClick()
        {
            SoundPlayer.PlayButtonSound();
            DialogsManager.Show(GUIElements.ShopPanel);
            Hide();
        }

        public void OnLeadersClick()
        {
            SoundPlayer.PlayButtonSound();
            DialogsManager.Show(GUIElements.LeaderboardsPanel);
        }

        public void OnTimeMachineClick()
        {
            SoundPlayer.PlayButtonSound();
            DialogsManager.Show(GUIElements.TimeMachinePanel);
        }

        #endregion
    }
}
