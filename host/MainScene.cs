using Aircraft;
using Aircraft.UI;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>The scenes "Main" (the menu) and "Debug" (the developer panel).</summary>
    public static class MainScene
    {
        public static void Build()
        {
            var camera = Node("Main Camera");
            camera.tag = "MainCamera";
            camera.Add<Camera>();

            Node("Localizer").Add<Localizer>();
            Node("Leaderboarder").Add<Leaderboarder>();
            Node("PlayedTimeTracker").Add<PlayedTimeTracker>();
            Node("Purchaser").Add<Purchaser>();
            Services();

            var root = Node("UI Root");
            root.Add<AspectRescaler>().With("Data", new[] {new AspectRescaler.AspectData {Aspect = 16f / 9f, Scale = 1f}});
            Menu(root);
            var dialogs = Node("UIDialogs", root);
            dialogs.tag = "UIDialogs";
        }

        /// <summary>The sound player and the music player, in every scene with sound.</summary>
        public static void Services()
        {
            var sound = Node("SoundPlayer");
            sound.Add<AudioSource>();
            sound.Add<SoundPlayer>().With("ButtonSound", Clip("Button")).With("MoneySound", Clip("Money"));

            var music = Node("MusicPlayer");
            music.tag = Constants.MusicPlayerTag;
            music.Add<AudioSource>();
            music.Add<MusicPlayer>().With("MenuMusic", new[] {Clip("Menu")}).With("BattleMusic", new[] {Clip("Battle1"), Clip("Battle2")});
        }

        static void Menu(GameObject root)
        {
            var panel = Node("MainMenuPanel", root);
            var view = panel.Add<MainMenuPanelView>();
            var menu = Node("MainMenu", panel);
            var reload = Node("ReloadHolder", panel, false);
            Label("Reloading", reload, "...");

            var xpBar = Bar<UIProgressBar>("XPBar", menu);
            var eraBar = Bar<UIProgressBar>("EraBar", menu);
            var vip = Sprite("VipIcon", menu, "Vip").gameObject;
            var timeMachine = Button("TimeMachine", menu, view.OnTimeMachineClick, "TimeMachineLabel");
            view.With("XPBar", xpBar)
                .With("XPLevel", Label("XPLevel", menu))
                .With("XPLabel", Localized("XPLabel", menu, "XPLabel"))
                .With("EraBar", eraBar)
                .With("EraLabel", Label("Era", menu))
                .With("FlightsLabel", Label("Flights", menu))
                .With("ScoreLabel", Label("Score", menu))
                .With("RepairsLabel", Counter("Repairs", menu))
                .With("FuelLabel", Counter("Fuel", menu))
                .With("CMoneyLabel", Counter("CommonMoney", menu))
                .With("KMoneyLabel", Counter("PremiumMoney", menu))
                .With("ExpBoostLabel", Label("XpBoost", menu))
                .With("MoneyBoostLabel", Label("MoneyBoost", menu))
                .With("TimeMachineBtn", timeMachine)
                .With("VipIcon", vip)
                .With("MainMenu", menu)
                .With("ReloadHolder", reload);
            Bar<UIProgressBar>("EraBarShadow", menu).gameObject.Add<ProgressBarDuplicator>().With("TargetBar", eraBar);

            Button("ToBattle", menu, view.OnToBattleClick, "ToBattleLabel");
            Button("Options", menu, view.OnOptionsClick, "OptionsLabel");
            Button("Shop", menu, view.OnShopClick, "ShopLabel");
            Button("Leaders", menu, view.OnLeadersClick, "LeadersLabel");

            PlaneSelector(menu);
            BombSelection(menu);
        }

        static void PlaneSelector(GameObject menu)
        {
            var go = Node("PlaneSelector", menu);
            var view = go.Add<PlaneSelectorView>();
            var scroll = Node("PlanesScroll", go).Add<UIScrollView>();
            var grid = Grid("PlanesGrid", scroll.gameObject);
            grid.gameObject.Add<UICenterOnChild>();
            var sample = Node("PlaneSample", go, false);
            Sprite("Icon", sample);

            var properties = Grid("PropertiesGrid", go);
            properties.vertical = true;
            var row = Node("Property", properties.gameObject);
            var property = row.Add<PlanePropertyView>();
            var levelBack = Sprite("LevelBack", row, "CounterBackground");
            property.With("Button", Button("Upgrade", row, property.OnBtnClik))
                    .With("Bar", Bar<UIProgressBar>("Value", row))
                    .With("Level", Label("Level", row))
                    .With("Description", Localized("Name", row, "").GetComponent<UILocalize>())
                    .With("Price", Label("Price", row))
                    .With("NormalColor", Color.white)
                    .With("LegendaryColor", new Color(0.7f, 0.4f, 1f))
                    .With("SpritesToRecolor", new[] {levelBack})
                    .With("LevelBack", levelBack);

            var planes = new PlaneController[11];
            for (var i = 0; i < planes.Length; i++) planes[i] = Load<GameObject>("Planes/" + (PlaneType) i).GetComponent<PlaneController>();
            view.With("ScrollView", scroll).With("PlaneSample", sample).With("PlanesGrid", grid)
                .With("PropertyViewSample", property).With("PropertiesGrid", properties).With("IngamePrefabs", planes);
            Button("PlaneLeft", go, view.OnLeftArrowClick);
            Button("PlaneRight", go, view.OnRightArrowClick);
        }

        static void BombSelection(GameObject menu)
        {
            var go = Node("BombSelection", menu);
            var sample = Node("BombSample", go);
            sample.Add<UIButton>();
            var bomb = sample.Add<BombButtonView>();
            var icon = Sprite("Icon", sample);
            var tween = icon.gameObject.Add<TweenAlpha>();
            tween.from = 0.5f;
            tween.to = 1f;
            tween.duration = 0.2f;
            tween.enabled = false;
            bomb.With("Icon", icon).With("Counter", Counter("Count", sample));
            go.Add<BombSelectionView>().With("BombSample", sample).With("Grid", Grid("BombGrid", go));
        }

        public static void BuildDebug()
        {
            var camera = Node("Main Camera");
            camera.tag = "MainCamera";
            camera.Add<Camera>();
            Node("Localizer").Add<Localizer>();

            var root = Node("UI Root");
            var table = Node("DebugPanel", root);
            table.Add<UITable>();
            table.Add<UITableHelper>();
            var view = table.Add<DebugPanelView>();
            var sample = Button("ToggleSample", root);
            sample.gameObject.Add<UIToggle>();
            Label("Label", sample.gameObject);
            sample.gameObject.SetActive(false);
            view.With("BtnSample", sample)
                .With("TerrainGrid", Grid("Terrains", table))
                .With("EraGrid", Grid("Eras", table))
                .With("BombGrid", Grid("Bombs", table))
                .With("PlaneGrid", Grid("Planes", table))
                .With("StartButton", Button("StartGame", table))
                .With("BombsAmountLabel", Label("BombsAmount", table, "10"))
                .With("AddBombsButton", Button("AddBombs", table))
                .With("RepairsAmountLabel", Label("RepairsAmount", table, "10"))
                .With("AddRepairsButton", Button("AddRepairs", table))
                .With("FuelAmountLabel", Label("FuelAmount", table, "10"))
                .With("AddFuelButton", Button("AddFuel", table))
                .With("FlightsInput", Node("FlightsInput", table).Add<UIInput>());
        }
    }
}
