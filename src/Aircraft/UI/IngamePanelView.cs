/*
 * Drives the in-game HUD from GameMaster. It subscribes to fuel, health and base-bomb cooldown
 * signals, and eases the fuel and repair bars toward each new value over half-second timers.
 * Distance is polled every 0.1 s, and HUD buttons are forwarded to GameMaster, with the counts it
 * returns written into labels. The first time this runs, it shows the second tutorial after 2 s
 * with time frozen until it closes. OnDestroy stops the coroutines and disposes both timers.
 */
using System.Collections;
using UnityEngine;

namespace Aircraft.UI
{
    public class IngamePanelView : MonoBehaviour
    {
        [SerializeField] protected GameMaster Master;

        [SerializeField] protected UISprite BaseBombCooldownCircle;

        [SerializeField] protected UISprite SpecialBombIcon;

        [SerializeField] protected UILabel BombsCounter;

        [SerializeField] protected UIProgressBar ReapairBar;

        [SerializeField] protected UILabel RepairCounter;

        [SerializeField] protected UIProgressBar FuelBar;

        [SerializeField] protected UILabel FuelCounter;

        [SerializeField] protected UILabel MetersCounter;

        private DummyTimer _hpBarTimer;
        private float _initialHp;
        private float _targetHp;

        private DummyTimer _fuelBarTimer;
        private float _initialFuel;
        private float _targetFuel;

        private void Start()
        {
            // Each bar has its own 0.5-second timer, whose Progress drives a Lerp from the bar's
            // value at the last change to the new target.
            _hpBarTimer = TimerManager.Create(OnHelthBatTick, 0.5f, false, false);
            _hpBarTimer.OnTick = OnHelthBatTick;
            _fuelBarTimer = TimerManager.Create(OnFuelBarTick, 0.5f, false, false);
            _fuelBarTimer.OnTick = OnFuelBarTick;

            Master.PlaneFuelChangedSignal.AddListener(UpdateFuelBar);
            Master.PlaneHealthChangedSignal.AddListener(UpdateHealthBar);
            Master.OnBaseBombCooldownTickSignal.AddListener(RefreshBaseBombCooldown);

            InitializeSpecialBomb();
            RepairCounter.text = UserPrefs.Instance.Repairs.ToString();
            FuelCounter.text = Master.Fuel.ToString();
            StartCoroutine(UpdateMeters());
            CheckTutorial();
        }

        private void CheckTutorial()
        {
            if (UserPrefs.Instance.Tutorial2Shown)
                return;

            StartCoroutine(ShowTutorial());
        }

        private static IEnumerator ShowTutorial()
        {
            // WaitForSeconds uses scaled time, so this delay stretches if timeScale is already
            // reduced.
            yield return new WaitForSeconds(2f);
            var dialog = DialogsManager.Show<DialogBase>(GUIElements.Tutorial2Panel);
            dialog.OnCloseSignal.AddListener(() => Time.timeScale = 1f);
            // Freezing timeScale pauses scaled-time gameplay; the close listener added above
            // restores it to 1.
            Time.timeScale = 0f;
            // The flag is saved at once, so CheckTutorial skips the tutorial on later runs.
            UserPrefs.Instance.Tutorial2Shown = true;
            UserPrefs.Instance.Save();
        }

        protected IEnumerator UpdateMeters()
        {
            var wait = new WaitForSeconds(0.1f);
            // This loop never ends by itself; it stops through StopAllCoroutines in OnDestroy or
            // when the object is disabled.
            while (true)
            {
                MetersCounter.text = string.Format("m: {0}", Mathf.RoundToInt(Master.MetersPassed));
                yield return wait;
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            _hpBarTimer.Dispose();
            _fuelBarTimer.Dispose();
        }

        private void UpdateFuelBar(int value)
        {
            // Starting from the bar's current value means a change in mid-animation continues from
            // where the bar is instead of jumping.
            _initialFuel = FuelBar.value;
            // The cast forces float division: 30 fuel of 120 maximum gives 0.25.
            _targetFuel = value / (float)GameMaster.Plane.MaxFuel;
            _fuelBarTimer.Restart();
        }

        private void OnFuelBarTick()
        {
            FuelBar.value = Mathf.Lerp(_initialFuel, _targetFuel, _fuelBarTimer.Progress);
        }

        private void UpdateHealthBar(float value)
        {
            _initialHp = ReapairBar.value;
            _targetHp = value / GameMaster.Plane.MaxHealth;
            _hpBarTimer.Restart();
        }

        private void OnHelthBatTick()
        {
            ReapairBar.value = Mathf.Lerp(_initialHp, _targetHp, _hpBarTimer.Progress);
        }

        private void InitializeSpecialBomb()
        {
            BombsCounter.text = "0";
            // With the Base bomb, the counter stays "0" and the icon keeps its default sprite.
            if (UserPrefs.Instance.SpecialBomb == BombType.Base)
                return;
            // The sprite name is "Bomb" followed by the enum name of the selected type.
            SpecialBombIcon.spriteName = "Bomb" + UserPrefs.Instance.SpecialBomb;
            BombsCounter.text = UserPrefs.Instance.GetActiveBombAmount().ToString();
        }

        private void RefreshBaseBombCooldown(float value)
        {
            BaseBombCooldownCircle.fillAmount = value;
        }

        public void OnFuelClick()
        {
            FuelCounter.text = Master.RestoreFuel().ToString();
        }

        public void OnRepairClick()
        {
            RepairCounter.text = Master.RepairPlane().ToString();
        }

        public void OnBoostClick()
        {
            Master.BoostPlane();
        }

        public void OnSpecialBombClick()
        {
            BombsCounter.text = Master.DropSpecialBomb().ToString();
        }

        public void OnBaseBombClick()
        {
            // Clicks during the cooldown are ignored, so no drop signal is sent.
            if (!Master.BaseBombReady)
                return;
            Master.DropBaseBombSignal.Dispatch();
        }

        public void OnPauseClick()
        {
            Master.Pause();
        }
    }
}
