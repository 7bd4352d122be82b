/*
 * A terrain tile that, once initialized with unit spawn entries, appends them to its own entries,
 * builds a spline through its path points and places pooled units spread along it. It listens to
 * its VisualDetector and destroys itself after it has been seen and then reported invisible. Size
 * is the detector's renderer width, which SceneController uses to space tiles.
 */
namespace Aircraft {
    using System;
    using System.Linq;
    using UnityEngine;

    public class SceneTile : SceneElementBase {

        [SerializeField]
        public float SpawnOffset;

        [SerializeField]
        protected VisualDetector VisualDetector;

        [SerializeField]
        public bool UseStaightLines;

        [SerializeField]
        public Transform PointsContainer;

        [SerializeField]
        public Transform[] PathPoints;

        [SerializeField]
        protected float UnitsZ;

        [SerializeField]
        protected UnitSpawnData[] SpawnData;

        [SerializeField]
        public bool DrawArea = true;

        [HideInInspector]
        public Vector3[] Path;

        private bool _wasShown;

        [HideInInspector]
        public float Size {
            get {
                return VisualDetector ? VisualDetector.GetSize() : 0;
            }
        }

        public void Initialize(UnitSpawnData[] unitData) {
            VisualDetector.OnVisibilityChangeSignal.AddListener(OnVisibilityChange);

            // An empty array, as passed to the first tile, skips spawning entirely, including the
            // tile's own SpawnData.
            if (unitData.Length > 0) {
                MergeSpawnData(unitData);
                SpawnUnits(SpawnData);
            }
        }

        private void MergeSpawnData(UnitSpawnData[] unitData) {
            var start = SpawnData.Length;
            var end = start + unitData.Length;
            Array.Resize(ref SpawnData, end);

            var localIndex = 0;
            for (var i = start; i < end; i++) {
                SpawnData[i] = unitData[localIndex++];
            }
        }

        protected Vector3[] GetPath() {
            if (PathPoints == null || PathPoints.Length < 2) {
                return null;
            }

            return PathPoints.Select(
                p => p.position
            ).ToArray();
        }

        private void SpawnUnits(UnitSpawnData[] unitData) {
            Path = GetPath();
            var spline = new GoSpline(Path, UseStaightLines);
            spline.buildPath();

            var progress = UserPrefs.Instance.GetFlightsProgress();

            foreach (var e in unitData) {
                var spawnAmount = e.GetAmount(progress);
                // The spline's 0 to 1 range is split into equal slots, and each unit takes a
                // random point inside its own slot; with 4 units the slots are 0–0.25, 0.25–0.5,
                // 0.5–0.75 and 0.75–1. An amount of 0 gives an infinite interval, but the loop
                // then never runs.
                var interval = 1 / (float) spawnAmount;
                var left = 0f;
                var right = interval;

                for (var i = 0; i < spawnAmount; i++) {
                    var deflection = UnityEngine.Random.Range(left, right);
                    left = right;
                    right += interval;
                    SpawnUnit(e, spline, deflection);
                }
            }
        }

        private void SpawnUnit(UnitSpawnData data, GoSpline spline, float posOnSpline) {
            var unit = PoolManager.Get<Unit>(data.Unit.gameObject);
            unit.Initialize(posOnSpline, spline, UnitsZ);
        }

        private void OnVisibilityChange(bool isVisible) {
            if (isVisible) {
                _wasShown = true;
                return;
            }

            // Invisibility reported before the tile was ever seen is ignored, so tiles spawned
            // off-screen ahead of the plane are not destroyed early.
            if (!_wasShown) {
                return;
            }

            Destroy(gameObject);
        }
    }
}
