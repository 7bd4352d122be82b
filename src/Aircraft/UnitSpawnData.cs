/*
 * Unit count interpolated by progress; for example, progress 0.5 with a range of 2 to 6 gives 4,
 * and Lerp clamps progress to the 0 to 1 range.
 */
namespace Aircraft {
    using System;
    using UnityEngine;

    [Serializable]
    public class UnitSpawnData {

        [SerializeField]
        public Unit Unit;

        [SerializeField]
        public int MinAmount;

        [SerializeField]
        public int MaxAmount;

        public int GetAmount(float progress) {
            var rawAmount = Mathf.Lerp(MinAmount, MaxAmount, progress);
            return Mathf.RoundToInt(rawAmount);
        }
    }
}
