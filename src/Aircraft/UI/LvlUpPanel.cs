/*
 * Grants and shows level-up rewards when the dialog starts: 0 to 5 repairs and 0 to 5 fuel, 10 to
 * 50 bombs of a random type, and score and money that grow geometrically with level. Rewards are
 * credited in Start, so closing only plays a sound.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
    public class LvlUpPanel : DialogBase
    {
        [SerializeField] protected UILabel LevelLabel;

        [SerializeField] protected LabelCounterEffect ScoreLabel;

        [SerializeField] protected LabelCounterEffect MoneyLabel;

        [SerializeField] protected LabelCounterEffect RepairsLabel;

        [SerializeField] protected LabelCounterEffect FuelLabel;

        [SerializeField] protected LabelCounterEffect BombsLabel;

        private void Start()
        {
            LevelLabel.text = UserPrefs.Instance.PlayerLevel.ToString();
            RollRepairs();
            RollFuel();
            RollBombs();
            AddScore();
            AddMoney();
        }

        public override void Close()
        {
            base.Close();
            SoundPlayer.PlayButtonSound();
        }

        private void AddMoney()
        {
            var userPrefs = UserPrefs.Instance;
            var level = userPrefs.PlayerLevel;
            // The reward is base times multiplier to the power of (level − 2): level 2 gets the
            // base amount, and with a base of 100 and a multiplier of 1.5, level 4 gets 225.
            var amount = Mathf.RoundToInt(GameSettings.MoneyRewardForLevel * 
                                            Mathf.Pow(GameSettings.MoneyMultiplierForLevel, level - 2));
            userPrefs.AddCommonMoney(amount);
            MoneyLabel.SetValue(0, amount);
        }

        private void AddScore()
        {
            var userPrefs = UserPrefs.Instance;
            var level = userPrefs.PlayerLevel;
            var amount = Mathf.RoundToInt(GameSettings.ScoreRewardForLevel * 
                                            Mathf.Pow(GameSettings.ScoreMultiplierForLevel, level - 2));
            userPrefs.AddScore(amount);
            ScoreLabel.SetValue(0, amount);
        }

        private void RollRepairs()
        {
            var amount = GetRandomForResources();
            UserPrefs.Instance.AddRepairs(amount);
            RepairsLabel.SetValue(0, amount);
        }

        private void RollFuel()
        {
            var amount = GetRandomForResources();
            UserPrefs.Instance.AddFuel(amount);
            FuelLabel.SetValue(0, amount);
        }

        private void RollBombs()
        {
            // The int Range excludes its maximum, so the amount runs from 10 to 50.
            var amount = UnityEngine.Random.Range(10, 51);
            // This draws an enum index from 1 to Length − 3 inclusive; with 6 BombType values,
            // that is 1 to 3.
            var type = (BombType)UnityEngine.Random.Range(1, Enum.GetValues(typeof(BombType)).Length - 2);
            UserPrefs.Instance.AddBombs(type, amount);
            BombsLabel.SetValue(0, amount);
        }

        private static int GetRandomForResources()
        {
            // This returns 0 to 5, so a roll can grant nothing.
            return UnityEngine.Random.Range(0, 6);
        }
    }
}
