/*
 * Shows the configured common and premium daily reward amounts, and credits them when the dialog
 * closes by any route that calls Close.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
    public class DailyRewardDialogView : DialogBase
    {
        [SerializeField] protected UILabel CommonMoneyLabel;

        [SerializeField] protected UILabel PremiumMoneyLabel;

        private void Start()
        {
            CommonMoneyLabel.text = string.Format("+ {0}", GameSettings.DailyRewardCommon);
            PremiumMoneyLabel.text = string.Format("+ {0}", GameSettings.DailyRewardPremium);
        }

        public override void Close()
        {
            base.Close();
            var userPrefs = UserPrefs.Instance;
            userPrefs.AddCommonMoney(GameSettings.DailyRewardCommon);
            userPrefs.AddPremiumMoney(GameSettings.DailyRewardPremium);
            // LastRewardDate is stamped with local time at the moment of credit, right after both
            // amounts are added.
            userPrefs.LastRewardDate = DateTime.Now;

            SoundPlayer.PlayMoneySound();
        }
    }
}
