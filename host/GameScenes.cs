using Aircraft;
using Aircraft.UI;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>The flight's scenes: "Loader", "Game" and the terrain scene "Autumn".</summary>
    public static class GameScenes
    {
        public static void Register()
        {
            Engine.AddScene("Loader", Loader);
            Engine.AddScene("Game", Game);
            Engine.AddScene(Terrain.Autumn.ToString(), Autumn);
        }

        static void Loader()
        {
            var root = Node("LoadingScreen");
            var bar = Bar<UIProgressBar>("Loading", root);
            root.Add<LoadingScreenView>().With("ProgressBar", bar.gameObject.Add<TweenProgressBar>()).With("Root", root);
        }

        static void Game()
        {
            var camera = Node("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(3, 1, -10);
            camera.Add<Camera>();
            var cameraController = camera.Add<CameraController>().With("FoVlimits", new Vector2(60, 75));

            var master = Node("GameMaster");
            master.tag = Constants.GameMasterTag;
            var bombs = new GameObject[5];
            for (var i = 0; i < bombs.Length; i++) bombs[i] = Load<GameObject>("Bombs/" + (BombType) i);
            var gameMaster = master.Add<GameMaster>().With("MainCamera", cameraController).With("Bombs", bombs);
            gameMaster.PlaneInitialPosition = new Vector3(0, 2, 0);

            var eras = new SceneController.EraData[4];
            for (var i = 0; i < eras.Length; i++)
            {
                eras[i] = new SceneController.EraData {Era = (Era) (i + 1), Units = new[]
                {
                    new UnitSpawnData {Unit = Load<GameObject>("Units/Soldier").GetComponent<Unit>(), MinAmount = 1 + i, MaxAmount = 3 + i},
                    new UnitSpawnData {Unit = Load<GameObject>("Units/Turret").GetComponent<Unit>(), MinAmount = i, MaxAmount = 1 + i}
                }};
            }
            Node("SceneController").Add<SceneController>().With("Master", gameMaster).With("UnitsData", eras)
                                   .With("TilePosition", new Vector3(-5, -2.5f, 0));

            var background = Node("Background");
            background.Add<FollowTarget2D>().With("Target", camera.transform).With("SmoothTime", 0.2f);
            var sky = Node("Sky", background);
            sky.Add<FixedTransform>().With("Position", false).With("KeepPositionY", true);

            var ground = Node("Ground");
            ground.tag = Constants.GroundTag;
            ground.layer = Layers.Ground;
            ground.transform.position = new Vector3(0, -3.5f, 0);
            ground.Add<BoxCollider2D>().size = new Vector2(100000, 1);

            MainScene.Services();
            var root = Node("UI Root");
            Panel(root, gameMaster);
            Node("UIDialogs", root).tag = "UIDialogs";
        }

        static void Panel(GameObject root, GameMaster master)
        {
            var go = Node("IngamePanel", root);
            var view = go.Add<IngamePanelView>();
            var fuelBar = Bar<UIProgressBar>("FuelBar", go, 1f);
            var boost = Button("Boost", go, view.OnBoostClick, "BoostLabel");
            var baseBomb = Button("BaseBomb", go, view.OnBaseBombClick, "BaseBombLabel");
            var fuel = Button("RestoreFuel", go, view.OnFuelClick, "FuelLabel");
            view.With("Master", master)
                .With("BaseBombCooldownCircle", Sprite("Cooldown", baseBomb.gameObject))
                .With("ReapairBar", Bar<UIProgressBar>("HealthBar", go, 1f))
                .With("FuelBar", fuelBar)
                .With("MetersCounter", Label("Meters", go))
                .With("FuelCounter", Label("Count", fuel.gameObject));
            var special = Button("SpecialBomb", go, view.OnSpecialBombClick, "SpecialBombLabel");
            view.With("SpecialBombIcon", Sprite("Icon", special.gameObject)).With("BombsCounter", Label("Count", special.gameObject));
            var repair = Button("Repair", go, view.OnRepairClick, "RepairsLabel");
            view.With("RepairCounter", Label("Count", repair.gameObject));
            Button("Pause", go, view.OnPauseClick, "PauseLabel");

            var circle = Sprite("TutorialCircle", go, "Circle").gameObject;
            circle.SetActive(false);
            go.Add<TutorialController>().With("Circle", circle).With("SpeedBoostBtn", boost).With("BombBtn", baseBomb)
              .With("FuelBtn", fuel).With("FuelBar", fuelBar);
        }

        /// <summary>One tile with its visual detector, path and trees; the game clones it along the way.</summary>
        static void Autumn()
        {
            var tile = Node("AutumnTile");
            var detector = Node("Detector", tile);
            detector.Add<SpriteRenderer>().size = new Vector2(20, 6);
            detector.transform.localPosition = new Vector3(10, 2, 0);
            var points = Node("Path", tile);
            var xs = new[] {-1f, 0f, 10f, 20f, 21f};
            var path = new Transform[xs.Length];
            for (var i = 0; i < xs.Length; i++)
            {
                path[i] = Node("Point" + i, points).transform;
                path[i].localPosition = new Vector3(xs[i], 0, 0);
            }
            tile.Add<SceneTile>().With("VisualDetector", detector.Add<VisualDetector>()).With("PointsContainer", points.transform)
                .With("PathPoints", path)
                .With("SpawnData", new[] {new UnitSpawnData {Unit = Load<GameObject>("Units/Tree").GetComponent<Unit>(), MinAmount = 1, MaxAmount = 2}});
        }
    }
}
