/*
 * Quantity picker for a purchase. The slider and the plus and minus buttons set a count kept
 * between the min and max given to Initialize, and the price label shows the count times the unit
 * price. The slider is driven through TweenProgressBar, whose change signal feeds OnBarChange.
 * Accept passes the count to the caller's callback, which makes the actual purchase, and closes
 * the dialog.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Aircraft.UI
{
    public class PurchaseAmountConfirmationView : DialogBase
    {
        [SerializeField]
        protected TweenProgressBar SliderTweener;

        [SerializeField]
        protected UILabel ItemsCount;

        [SerializeField]
        protected UILabel PriceLabel;

        [SerializeField]
        protected UISprite PriceIcon;

        [SerializeField]
        protected UISprite IconSprite;

        int _minValue;
        int _maxValue;
        int _price;
        ObscuredInt _currentValue;

        Action<int> _onConfirm;

        public void Initialize(int min, int max, int price, string iconSpriteName, Action<int> onConfirm,
            bool rotateIcon = false, bool isPremium = false)
        {
            _minValue = min;
            _maxValue = max;
            _price = price;
            _onConfirm = onConfirm;

            SetIcon(iconSpriteName, rotateIcon);
            Utils.SetCurrencySprite(PriceIcon, isPremium);
            Utils.SetCurrencyColor(PriceLabel, isPremium);

            SliderTweener.OnBarChangeSignal.AddListener(OnBarChange);
            // SetValue(0) clamps to the minimum. Example: min 1, max 10 and price 50 show 1 item
            // costing 50 and put the slider at 0.1.
            SetValue(0);
            SliderTweener.SetValue((int) _currentValue/(float) _maxValue);
        }

        void SetIcon(string iconSpriteName, bool rotateIcon = false)
        {
            // MakePixelPerfect resizes the sprite to its native size, so the old height is put
            // back with the aspect ratio based on height, and the width follows the sprite's
            // proportions.
            int oldHeight = IconSprite.height;

            IconSprite.spriteName = iconSpriteName;
            IconSprite.MakePixelPerfect();
            IconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            IconSprite.height = oldHeight;
            if (rotateIcon)
            {
                Utils.SetAngle(IconSprite.cachedTransform, -45);
            }
        }

        /// <summary>
        /// Maps the slider fraction to a count. Example: max 10 and a fraction of 0.34 give 3,
        /// which SetValue then clamps to the range.
        /// </summary>
        void OnBarChange(float value)
        {
            SetValue(Mathf.RoundToInt(value*_maxValue));
        }

        private bool SetValue(int newValue)
        {
            newValue = Mathf.Clamp(newValue, _minValue, _maxValue);
            if (newValue == _currentValue)
            {
                return false;
            }

            _currentValue = newValue;

            ItemsCount.text = _currentValue.ToString();
            PriceLabel.text = (_currentValue * _price).ToString();
            return true;
        }

        private void Shift(int value)
        {
            SoundPlayer.PlayButtonSound();

            if (!SetValue(_currentValue + value))
            {
                return;
            }

            // Tweens the slider to the new fraction instead of setting it at once.
            SliderTweener.SetValueTo((int) (_currentValue)/(float) _maxValue);
        }

        #region GUI EVENTS

        public override void Close()
        {
            base.Close();
            SoundPlayer.PlayButtonSound();
        }

        public void OnAccept()
        {
            SoundPlayer.PlayMoneySound();

            // The callback receives the count as an int; this dialog takes no money itself.
            _onConfirm(_currentValue);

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

        #endregion
    }
}
