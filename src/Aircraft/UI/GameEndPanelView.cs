/*
 * Shows the end-of-run results. It finds GameMaster by tag, animates damage, distance, score and
 * money counters up from 0, and animates the XP bar and level from their values at the start of
 * the run. A rewarded-ad offer of a tenth of the run's money and score appears once Advertisement
 * reports ready. A finished ad credits that bonus and goes to the main menu, as OnAcceptClick
 * does. Either an XP or a money boost slot is shown at random, and clicking it opens a payment
 * confirmation that grants the boost.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Aircraft.UI
{
    public class GameEndPanelView : PanelBase
    {
        [SerializeField] protected LabelCounterEffect DamageLabel;

        [SerializeField] protected LabelCounterEffect DistanceLabel;

        [SerializeField] protected LabelCounterEffect ScoreLabel;

        [SerializeField] protected LabelCounterEffect MoneyLabel;

        [SerializeField] protected LabelCounterEffect LevelLabel;

        [SerializeField] protected TweenProgressBar XpBar;

        [SerializeField] protected GameObject AdsContainer;

        [SerializeField] protected UILabel AdsMoneyLabel;

        [SerializeField] protected UILabel AdsScoreLabel;

        [SerializeField] protected CommonSlotView SlotXp;
        [SerializeField] protected CommonSlotView SlotMoney;

        private GameMaster _gMaster;
        private int _adsMoney;
        private int _adsScore;

        private void Start()
        {
            _gMaster = GameObject.FindGameObjectWithTag(Constants.GameMasterTag)
                                 .GetComponent<GameMaster>();

            DamageLabel.SetValue(0, GameMaster.DamageDone);
            DistanceLabel.SetValue(0, (int)_gMaster.MetersPassed);
            ScoreLabel.SetValue(0, GameMaster.Score);
            MoneyLabel.SetValue(0, GameMaster.MoneyEarned);

            var userPrefs = UserPrefs.Instance;
            var currentProgress = userPrefs.GetExpProgress();
            // If current progress is below InitialExpProgress, the bar animates from 0 rather than
            // backwards; for example, a start of 0.8 and a current 0.2 animate from 0 to 0.2.
            var from = _gMaster.InitialExpProgress <= currentProgress ? _gMaster.InitialExpProgress : 0f;

            XpBar.SetValue(from, currentProgress);
            LevelLabel.SetValue(_gMaster.Initiallevel, userPrefs.PlayerLevel);

            InitAdsReward();

            // Exactly one of the two boost slots is visible, each with roughly even odds.
            var showMoney = UnityEngine.Random.value > 0.5f;
            SlotMoney.gameObject.SetActive(showMoney);
            SlotXp.gameObject.SetActive(!showMoney);
            SlotXp.OnClickSingal.AddListener(OnXpClick);
            SlotMoney.OnClickSingal.AddListener(OnMoneyClick);

            // The main menu is told to require ads unless VIP is active.
            MainMenuPanelView.RequireAds = !UserPrefs.Instance.VipActive;
        }

        private void InitAdsReward()
        {
            // This is a tenth of the run's money, rounded: 137 gives 13.7, which becomes 14.
            // Mathf.RoundToInt rounds exact halves to the even integer, so 125 gives 12.
            _adsMoney = Mathf.RoundToInt(GameMaster.MoneyEarned * 0.1f);
            _adsScore = Mathf.RoundToInt(GameMaster.Score * 0.1f);

            AdsMoneyLabel.text = _adsMoney.ToString();
            AdsScoreLabel.text = _adsScore.ToString();
        }

        private void Update()
        {
            // Polled every frame; once the container is shown, nothing here hides it again.
            if (Advertisement.IsReady() && !AdsContainer.activeInHierarchy)
                AdsContainer.SetActive(true);
        }

        private void HandleAdsResult(ShowResult result)
        {
            // A skipped or failed ad grants nothing and leaves the panel open.
            if (result != ShowResult.Finished)
                return;

            AddAdsReward();
            OnAcceptClick();
        }

        private void AddAdsReward()
        {
            var userPrefs = UserPrefs.Instance;
            userPrefs.AddScore(_adsScore);
            userPrefs.AddCommonMoney(_adsMoney);
        }

        public override void Show()
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnAcceptClick()
        {
            SoundPlayer.PlayButtonSound();
            Utils.LoadMainMenu();
        }

        public void OnAdsBtnClick()
        {
            var options = new ShowOptions { resultCallback = HandleAdsResult };
            Advertisement.Show(null, options);
        }

        private static void OnMoneyClick(ShopSlotView slotView)
        {
            // This cast assumes the signal only comes from a CommonSlotView.
            var price = ((CommonSlotView)slotView).Price;
            var dialog = DialogsManager.Show<PaymentConfirmationPanelView>(GUIElements.PaymentConfirmationPanel);
            // The money boost is granted only through the callback the confirmation dialog runs,
            // with the slot's price.
            dialog.Initialize(() => GrantMoneyBoost(price), price, true);
        }

        private static void OnXpClick(ShopSlotView slotView)
        {
            var price = ((CommonSlotView)slotView).Price;
            var dialog = DialogsManager.Show<PaymentConfirmationPanelView>(GUIElements.PaymentConfirmationPanel);
            dialog.Initialize(() => GrantXpBoost(price), price, true);
        }

        private static void GrantXpBoost(int price)
        {
            Utils.AddExpBoost(price);
        }

        private static void GrantMoneyBoost(int price)
        {
            Utils.AddMoneyBoost(price);
        }
    }
}
