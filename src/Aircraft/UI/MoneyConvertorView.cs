/*
 * Dialog that converts premium money into common money one to one. The amount is kept in an
 * ObscuredInt between 1 and the player's premium balance. The slider sets it by rounding its
 * fraction, and the plus and minus buttons step it and tween the slider to the new fraction with a
 * timer. On Accept the balance is checked again before common money is credited and the same
 * amount of premium money is spent.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Aircraft.UI
{
    public class MoneyConvertorView : DialogBase
    {
        [SerializeField]
        protected UISlider Bar;

        [SerializeField]
        protected UILabel InputMoney;

        [SerializeField]
        protected UILabel OutputMoney;

        [SerializeField]
        protected float LerpDuration = 0.25f;

        private int _premiumMoney;
        private ObscuredInt _currentValue;
        private DummyTimer _timer;
        private float _animationTargetTo;
        private float _animationTargetFrom;
        private float _minBarValue;

        private void Start()
        {
            _premiumMoney = (int) UserPrefs.Instance.PremiumMoney;
            _timer = TimerManager.Create(null, LerpDuration, false, false);
            _timer.OnTick = OnTimerTick;

            // The slider starts at the fraction for an amount of 1, and that fraction is also its
            // floor. Example: a balance of 20 premium gives 0.05, and Shift(1) then moves the
            // amount from 0 to 1.
            float value = 1f/_premiumMoney;
            Bar.value = value;
            _minBarValue = value;
            Shift(1);

            // Registered after the initial Bar.value is set, so that assignment doesn't go through
            // OnBarChange.
            EventDelegate.Set(Bar.onChange, OnBarChange);
        }

        private void OnDestroy()
        {
            _timer.Dispose();
        }

        private void OnBarChange()
        {
            // Example: with 20 premium, a slider at 0.5 gives 10. A slider dragged below the floor
            // is pushed back up to it.
            SetValue(Mathf.RoundToInt(Bar.value*_premiumMoney));
            if (Bar.value < _minBarValue)
            {
                Bar.value = _minBarValue;
            }
        }

        /// <summary>
        /// Clamps to the range from 1 to the premium balance and returns false when the clamped
        /// value equals the current one, which lets callers skip the animation. Both labels show
        /// the same number because the rate is one to one.
        /// </summary>
        private bool SetValue(int newValue)
        {
            newValue = Mathf.Clamp(newValue, 1, _premiumMoney);
            if (newValue == _currentValue)
            {
                return false;
            }

            _currentValue = newValue;

            InputMoney.text = OutputMoney.text = _currentValue.ToString();

            return true;
        }

        private void Shift(int value)
        {
            SoundPlayer.PlayButtonSound();
            if (!SetValue(_currentValue + value))
            {
                return;
            }

            // Animates from where the slider is now to the new fraction over LerpDuration, with
            // OnTimerTick lerping by the timer's progress.
            _animationTargetFrom = Bar.value;
            _animationTargetTo = (int) (_currentValue)/(float) _premiumMoney;
            _timer.Restart();
        }

        private void OnTimerTick()
        {
            Bar.value = Mathf.Lerp(_animationTargetFrom, _animationTargetTo, _timer.Progress);
        }

        public void OnAccept()
        {
            var prefs = UserPrefs.Instance;
            // The balance may have changed since the dialog opened, so the amount is checked again
            // before any money moves.
            if (_currentValue > prefs.PremiumMoney)
            {
                return;
            }

            prefs.AddCommonMoney(_currentValue);
            prefs.SpendPremiumMoney(_currentValue);
            SoundPlayer.PlayMoneySound();

            Close();
        }

        public void OnPlusClick()
        {
            Shift(1);
        }

        public void OnMinusClick()
        {
            Shift(-1);
        }
    }
}
