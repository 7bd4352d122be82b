/*
 * Streams terrain tiles ahead of the plane: it additively loads the user's terrain scene, hides
 * that scene's SceneTile as a template, then clones it each time the plane covers one tile width.
 * Start triggers the load, and OnSceneTileLoaded sets the spawn distance, picks the current era's
 * unit list and prespawns tiles before Update starts checking distance. Each clone is placed after
 * the previous one along X and gets the era's units, except the first clone, which gets none.
 */
namespace Aircraft {
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class SceneController : MonoBehaviour {
        [SerializeField]
        protected GameMaster Master;

        protected float SpawnMetersThreshold;

        [SerializeField]
        [Tooltip("X will be calculated in runtime")]
        protected Vector3 TilePosition;

        [SerializeField]
        protected string[] TileScenes;

        [SerializeField]
        protected EraData[] UnitsData;

        [SerializeField]
        protected int PrespawnedTiles = 2;

        private UnitSpawnData[] _eraUnits;
        private bool _firstTileSpawned;
        private SceneTile _tileSample;

        private float _lastMetersPassed;

        private bool _isLoaded;

        private void Start() {
            LoadTile(UserPrefs.Instance.TerrainScene.ToString());
        }

        private void LoadTile(string sceneName) {
            // OnSceneTileLoaded unsubscribes this handler, so it runs for this single load.
            SceneManager.sceneLoaded += OnSceneTileLoaded;
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }

        private void OnSceneTileLoaded(Scene scene, LoadSceneMode mode) {
            _tileSample = FindObjectOfType<SceneTile>();
            _tileSample.gameObject.SetActive(false);

            // The tile's width along X, taken from its renderer bounds, also serves as the
            // distance that triggers the next spawn.
            SpawnMetersThreshold = _tileSample.Size;
            SceneManager.sceneLoaded -= OnSceneTileLoaded;

            SelectUnitsData(UserPrefs.Instance.CurrentEra);

            Prespawn(PrespawnedTiles);

            _isLoaded = true;
        }

        private void SelectUnitsData(Era era) {
            foreach (var e in UnitsData) {
                if (e.Era != era) {
                    continue;
                }

                _eraUnits = e.Units;
                return;
            }

            Debug.LogErrorFormat("Era {0} units data not found", era);
        }

        private void Update() {
            if (!_isLoaded) {
                return;
            }

            CheckTile(GameMaster.Plane.PassedDistance);
        }

        private void CheckTile(float metersPassed) {
            var delta = metersPassed - _lastMetersPassed;

            // Example: with a threshold of 20 and the last spawn at 40, the next tile spawns once
            // the plane reaches 60, and that reading becomes the new baseline.
            if (delta < SpawnMetersThreshold) { return; }

            _lastMetersPassed = metersPassed;
            SpawnTile(_tileSample);
        }

        private void Prespawn(int numTiles) {
            // Passing multiples of the threshold makes each step spawn exactly one tile; the
            // baseline is then reset so real distance counting starts from zero.
            var fakeMetersPassed = 0f;
            for (var i = 0; i < numTiles; i++) {
                fakeMetersPassed += SpawnMetersThreshold;
                CheckTile(fakeMetersPassed);
            }

            _lastMetersPassed = 0f;
        }

        private void SpawnTile(SceneTile sceneTile) {
            var go = Instantiate(sceneTile.gameObject);
            var instance = go.GetComponent<SceneTile>();

            // SpawnOffset shifts this tile away from the previous tile's end, and adding Size
            // afterwards marks where the next tile starts.
            TilePosition.x += instance.SpawnOffset;
            go.transform.position = TilePosition;
            TilePosition.x += instance.Size;

            var settings = _eraUnits;
            if (!_firstTileSpawned) {
                settings = new UnitSpawnData[0];
                _firstTileSpawned = true;
            }

            instance.gameObject.SetActive(true);
            instance.Initialize(settings);
        }

        [Serializable]
        public class LevelSettings {
            public ElementSettings[] Elements;
        }

        [Serializable]
        public class ElementSettings {
            public SceneTile Prefab;
            public float SpawnOffset;
            public float UnitsThreshold;
        }

        [Serializable]
        public class EraData {
            public Era Era;
            public UnitSpawnData[] Units;
        }
    }
}
