/*
 * Yes/No dialog that shows a price in premium or common currency and runs the callback given to
 * Initialize when the player clicks Yes; taking the money is left to that callback.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
    public class PaymentConfirmationPanelView : DialogBase
    {
        [SerializeField]
        protected UILabel PriceLabel;

        [SerializeField]
        protected UISprite PriceIcon;

        protected Action OnSuccess;

        public void Initialize(Action onSuccess, int price, bool isPremium = true)
        {
            OnSuccess = onSuccess;

            Utils.SetCurrencySprite(PriceIcon, isPremium);
            Utils.SetCurrencyColor(PriceLabel, isPremium);
            PriceLabel.text = price.ToString();
        }

        #region GUI EVENTS

        public void OnYesClick()
        {
            // A null callback is skipped, but the money sound and the close still happen.
            if (OnSuccess != null)
            {
                OnSuccess();
            }

            SoundPlayer.PlayMoneySound();

            Close();
        }

        public void OnNoClick()
        {
            SoundPlayer.PlayButtonSound();

            Close();
        }

        #endregion
    }
}
