/*
 * Holds one plane's type, legendary flag and per-property upgrade counts, and derives caps and
 * prices from them: a legendary plane can upgrade each property up to 5 times, any other plane up
 * to 2.
 */
namespace Aircraft {
    using System.Collections.Generic;

    public class PlaneData {
        public PlaneType Type;
        public int UpgradesAmount;
        public bool IsLegendary;

        public Dictionary<PlaneProperty, int> Upgrades = new Dictionary<PlaneProperty, int>();

        public PlaneData(PlaneType pType) {
            Type = pType;
        }

        public bool IsMaxLevel(PlaneProperty prop) {
            if (!Upgrades.ContainsKey(prop)) {
                return false;
            }

            var val = Upgrades[prop];

            // These caps must stay equal to the ones in GetUpgradeLimit, or the limit check and
            // the reported limit disagree.
            return IsLegendary ? val >= 5 : val >= 2;
        }

        public int GetUpgradeValue(PlaneProperty planeProp) {
            foreach (var kvp in Upgrades) {
                if (kvp.Key == planeProp) {
                    return kvp.Value;
                }
            }

            return 0;
        }

        public void AddUpgradeValue(PlaneProperty planeProp) {
            if (!Upgrades.ContainsKey(planeProp)) {
                Upgrades.Add(planeProp, 0);
            }

            Upgrades[planeProp]++;
        }

        public int GetUpgradePrice() {
            var index = (int) Type;
            // The price grows linearly with the enum value of Type; for example, a type with value
            // 3 costs the minimum price plus three additional prices.
            return GameSettings.PlaneProperyUpgradeMinPrice + index * GameSettings.PlaneProperyUpgradeAdditionalPrice;
        }

        public int GetUpgradeLimit() {
            return IsLegendary ? 5 : 2;
        }
    }
}
