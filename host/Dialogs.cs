using Aircraft.UI;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>The Resources prefabs under Prefabs/UI/, one for each GUIElements value.</summary>
    public static class Dialogs
    {
        public static void Register()
        {
            Add(GUIElements.OptionsPanel, Options);
            Add(GUIElements.LvlUpPanel, LvlUp);
            Add(GUIElements.VipDailyRewardPanel, DailyReward);
            Add(GUIElements.Tutorial1Panel, () => Plain("Tutorial1Panel", "Tutorial1Label"));
            Add(GUIElements.Tutorial2Panel, () => Plain("Tutorial2Panel", "Tutorial2Label"));
            Add(GUIElements.TimeMachinePanel, () => Plain("TimeMachinePanel", "TimeMachineLabel"));
            Add(GUIElements.InternetNotAvailablePanel, InternetNotAvailable);
            Add(GUIElements.LegendaryUpgradePanel, LegendaryUpgrade);
            Add(GUIElements.YesNoPanel, YesNo);
            Add(GUIElements.LeaderboardsPanel, Leaderboards);
        }

        static void Add(GUIElements gui, System.Func<GameObject> build)
        {
            Engine.AddResource("Prefabs/UI/" + gui, build);
        }

        static GameObject Plain(string name, string textKey)
        {
            var root = Node(name);
            var view = root.Add<DialogBase>();
            Localized("Text", root, textKey);
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }

        static GameObject Options()
        {
            var root = Node("OptionsPanel");
            var view = root.Add<OptionsView>();
            var grid = Grid("Buttons", root);
            view.With("SoundBar", Bar<UISlider>("SoundBar", root))
                .With("MusicBar", Bar<UISlider>("MusicBar", root))
                .With("SoundLabel", Label("Sound", root))
                .With("MusicLabel", Label("Music", root))
                .With("LangLocalize", Localized("Language", root, "English").GetComponent<UILocalize>())
                .With("CloudBtn", Button("Cloud", grid.gameObject, view.OnCloudClick, "CloudLabel").gameObject)
                .With("Grid", grid);
            Button("LanguageLeft", root, view.OnLeftArrowClick);
            Button("LanguageRight", root, view.OnRightArrowClick);
            Button("Exit", grid.gameObject, view.OnExit, "ExitLabel");
            Button("Accept", grid.gameObject, view.OnAccept, "AcceptLabel");
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }

        static GameObject LvlUp()
        {
            var root = Node("LvlUpPanel");
            var view = root.Add<LvlUpPanel>();
            Localized("Title", root, "LevelLabel");
            view.With("LevelLabel", Label("Level", root))
                .With("ScoreLabel", Counter("Score", root).GetComponent<LabelCounterEffect>())
                .With("MoneyLabel", Counter("Money", root).GetComponent<LabelCounterEffect>())
                .With("RepairsLabel", Counter("Repairs", root).GetComponent<LabelCounterEffect>())
                .With("FuelLabel", Counter("Fuel", root).GetComponent<LabelCounterEffect>())
                .With("BombsLabel", Counter("Bombs", root).GetComponent<LabelCounterEffect>());
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }

        static GameObject DailyReward()
        {
            var root = Node("VipDailyRewardPanel");
            var view = root.Add<DailyRewardDialogView>();
            view.With("CommonMoneyLabel", Label("CommonMoney", root)).With("PremiumMoneyLabel", Label("PremiumMoney", root));
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }

        static GameObject InternetNotAvailable()
        {
            var root = Node("InternetNotAvailablePanel");
            var view = root.Add<InternetNotAvailableView>();
            Localized("Text", root, "NoInternetLabel");
            Button("Accept", root, view.OnAcceptClick, "AcceptLabel");
            return root;
        }

        static GameObject LegendaryUpgrade()
        {
            var root = Node("LegendaryUpgradePanel");
            var view = root.Add<LegendaryUpgradeDialogView>();
            Localized("Text", root, "LegendaryLabel");
            view.With("PriceLabel", Label("Price", root));
            Sprite("PriceIcon", root, "Kmoney");
            Button("Yes", root, view.OnYesClick, "YesLabel");
            Button("No", root, view.OnNoClick, "NoLabel");
            return root;
        }

        static GameObject YesNo()
        {
            var root = Node("YesNoPanel");
            var view = root.Add<YesNoDialogView>();
            view.With("Label", Label("Text", root));
            Button("Yes", root, view.OnYesClick, "YesLabel");
            view.With("NoButton", Button("No", root, view.OnNoClick, "NoLabel").gameObject);
            return root;
        }

        static GameObject Leaderboards()
        {
            var root = Node("LeaderboardsPanel");
            var view = root.Add<LeaderboardsView>();
            var loading = Node("Loading", root, false);
            Localized("Text", loading, "LoadingLabel");
            var notAvailable = Node("NotAvailable", root, false);
            Localized("Text", notAvailable, "NotAvailableLabel");
            var grid = Grid("Leaders", root);
            grid.vertical = true;
            var sample = LeaderSlot("Leader", root);
            sample.gameObject.SetActive(false);
            view.With("LoadingHolder", loading).With("NotAvailableHolder", notAvailable)
                .With("SlotSample", sample).With("PlayerSlot", LeaderSlot("Player", root))
                .With("ArrUp", Button("PageUp", root, view.OnArrowUpClick).gameObject)
                .With("ArrDown", Button("PageDown", root, view.OnArrowDownClick).gameObject)
                .With("Grid", grid);
            Button("Close", root, view.Close, "CloseLabel");
            return root;
        }

        static LeaderSlot LeaderSlot(string name, GameObject parent)
        {
            var go = Node(name, parent);
            var vip = Sprite("VipIcon", go, "Vip").gameObject;
            vip.SetActive(false);
            return go.Add<LeaderSlot>().With("IdxLabel", Label("Rank", go)).With("NameLabel", Label("Name", go))
                     .With("ScoreLabel", Label("Score", go)).With("Background", Sprite("Background", go, "Row").gameObject)
                     .With("VipIcon", vip).With("PremiumColor", new Color(1f, 0.84f, 0f)).With("FirstFiveColor", new Color(0.8f, 0.8f, 1f))
                     .With("UsualColor", Color.white);
        }
    }
}
