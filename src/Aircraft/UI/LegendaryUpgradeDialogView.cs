/*
 * Asks the player to confirm a legendary upgrade, priced from GameSettings.Planes for the plane's
 * type. On yes, it spends premium money, marks the plane legendary and dispatches the caller's
 * signal. Initialize must run before OnYesClick.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
    public class LegendaryUpgradeDialogView : DialogBase
    {
        [SerializeField] protected UILabel PriceLabel;

        private PlaneData _data;
        private Signal _onSuccessSignal;
        private int _price;

        public void Initialize(Signal onSuccessSignal, PlaneData data)
        {
            _data = data;
            _onSuccessSignal = onSuccessSignal;
            _price = GameSettings.Planes[data.Type].UpgradePrice;
            PriceLabel.text = _price.ToString();
        }

        public void OnYesClick()
        {
            SoundPlayer.PlayButtonSound();
            // When IsPaymentPossible returns false, the dialog closes without changing anything.
            if (!Utils.IsPaymentPossible(_price, true))
            {
                Close();
                return;
            }

            // When the balance is short, it only logs an error and closes, and the signal is not
            // dispatched.
            if (UserPrefs.Instance.IsPremiumMoneyEnought(_price))
            {
                // The flag is set on the PlaneData passed in by the caller, so the caller sees the
                // change through its own reference.
                _data.IsLegendary = true;
                UserPrefs.Instance.SpendPremiumMoney(_price);
                _onSuccessSignal.Dispatch();
            }
            else
                Debug.LogErrorFormat("Failed to upgrade to legendary plane. Price {0}, Plane {1}.", 
                                      _price, _data.Type);

            Close();
        }

        public void OnNoClick()
        {
            SoundPlayer.PlayButtonSound();
            Close();
        }
    }
}
