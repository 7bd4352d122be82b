/*
 * Holds static tuning values for progression, economy, colours and distance rewards, read by other
 * classes. Planes maps each PlaneType to its upgrade price, minimum level, premium price and
 * common price. PremiumMoneyPriceList holds premium currency amounts, each with a list position;
 * each Pair's ID is unset and its Price reads "not initialized" until other code fills them. The
 * Dictionary and List fields are static but not readonly, so they are shared mutable state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Aircraft {
    public static class GameSettings {

        public static readonly float ExpMultiplier = 2f;

        public static readonly float ExpBoost = 1.15f;

        public static readonly float MoneyBoost = 1.2f;

        public static readonly float MetersToGetExpBonus = 1000; // 1km
        public static readonly int ExpBonusForMeters = 10;

        public static readonly int MaxPlayerLevel = 30;

        /// <summary>
        /// Debug builds get a delay one hundred times shorter than other builds: 0.01 against 1.
        /// </summary>
        public static double GetDailyRewadrDelay() {
            return Debug.isDebugBuild ? 0.01 : 1;
        }

        /// <summary>
        /// Each era needs twice the flights of the one before: 50, 100, 200, 400.
        /// </summary>
        public static Dictionary<Era, int> FlightsForEra = new Dictionary<Era, int> {
             { Era.First, 50 }, { Era.Second, 100}, {Era.Third, 200 }, {Era.Fourth, 400 }
        };

        public class PlaneSettings {
            public int UpgradePrice;
            public int MinLevel;

            public int PremiumPrice;
            public int CommonPrice;

            public PlaneSettings(int upgradePrice, int minLevel, int premPrice, int commonPrice) {
                UpgradePrice = upgradePrice;
                MinLevel = minLevel;

                PremiumPrice = premPrice;
                CommonPrice = commonPrice;
            }
        }


        /// <summary>
        /// Arguments are upgrade price, minimum level, premium price and common price. Minimum
        /// level rises by 3 per plane, from 0 for the free Plane1 to 30 for Plane11, which equals
        /// MaxPlayerLevel.
        /// </summary>
        public static Dictionary<PlaneType, PlaneSettings> Planes = new Dictionary<PlaneType, PlaneSettings>
        {
            {PlaneType.Plane1, new PlaneSettings(1, 0, 0,0)},
            {PlaneType.Plane2, new PlaneSettings(5,3, 10, 250)},
            {PlaneType.Plane3, new PlaneSettings(10, 6, 30, 300)},
            {PlaneType.Plane4, new PlaneSettings(20, 9, 50, 400)},
            {PlaneType.Plane5, new PlaneSettings(40, 12, 65, 550)},
            {PlaneType.Plane6, new PlaneSettings(90, 15, 120, 750)},
            {PlaneType.Plane7, new PlaneSettings(120, 18, 150, 1000)},
            {PlaneType.Plane8, new PlaneSettings(150, 21, 185, 1300)},
            {PlaneType.Plane9, new PlaneSettings(200, 24, 420,1500) },
            {PlaneType.Plane10, new PlaneSettings(300, 27, 750, 2000) },
            {PlaneType.Plane11, new PlaneSettings(500, 30, 1250, 3000) },

        };

        /// <summary>
        /// The constructor sets only Value and ListPosition; ID and Price are assigned after
        /// construction.
        /// </summary>
        public class Pair {
            public int ListPosition;
            public int Value;
            public string ID;
            public string Price = "not initialized";

            public Pair(int value, int pos) {
                Value = value;
                ListPosition = pos;
            }

        }
        /// <summary>
        /// The 155 entry is last in the list but has ListPosition 0, so list order and position
        /// order differ.
        /// </summary>
        public static List<Pair> PremiumMoneyPriceList = new List<Pair> {
            new Pair(10, 1), new Pair(100, 2), new Pair(500, 3), new Pair(1000, 4) , new Pair(5000, 5),
            new Pair(155, 0)
        };


        public static readonly int PlaneProperyUpgradeAdditionalPrice = 5;
        public static readonly int PlaneProperyUpgradeMinPrice= 25;
      
        public static readonly float SpeedPropertyValueScale = .4f;

        /// <summary>
        /// Channels are divided by 256, not 255, so a channel of 255 becomes about 0.996 rather
        /// than 1.
        /// </summary>
        public static readonly Color CommonColor = new Color(218f / 256, 231f / 256, 213f / 256);
        public static readonly Color PremiumColor = new Color(179f / 256, 175f / 256, 252f / 256);
        public static readonly Color OrangeColor = new Color(255f / 256, 159f / 256, 36f / 256);

        public static readonly float MoneyRewardForLevel = 70;
        public static readonly float ScoreRewardForLevel = 100;

        public static readonly float MoneyMultiplierForLevel = 1.1f;
        public static readonly float ScoreMultiplierForLevel = 1.12f;

        public static readonly float UnitToMeterScale = 2;

        public static readonly float ScorePerMeter = .1f;

        public static readonly float MoneyPerMeter = .05f;

        public static readonly float RewardPerMetersThreshold = 100;

        public static readonly int DailyRewardCommon = 50;

        public static readonly int DailyRewardPremium = 2;
    }




}
