// The start: does the host's part for the scripts and no more (DESIGN.md "The start"). It registers
// one builder per scene, loads the first scene, runs frames until the scene's end or --seconds N,
// then prints the screen: the text of every active text component, by object path.
//   dotnet run --project play -- [Splash|Simulator] [--offline] [--internal-test-engine] [--seconds N] [--players N] [--turns N]
using System;
using System.Collections.Generic;
using System.Linq;
using SYRIVO.GameShared;
using Simulator;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public class Arguments
    {
        public string Scene = "Splash";
        public bool Offline;
        public bool InternalTestEngine;
        public double Seconds = 1e9;
        public int? Players;
        public int? Turns;

        public static Arguments Parse(string[] args)
        {
            var a = new Arguments();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--offline": a.Offline = true; break;
                    case "--internal-test-engine": a.InternalTestEngine = true; break;
                    case "--seconds": a.Seconds = double.Parse(args[++i]); break;
                    case "--players": a.Players = int.Parse(args[++i]); break;
                    case "--turns": a.Turns = int.Parse(args[++i]); break;
                    default:
                        if (args[i].StartsWith("--"))
                            throw new ArgumentException("Unknown option " + args[i]);
                        a.Scene = args[i];
                        break;
                }
            }
            return a;
        }
    }

    public static class Program
    {
        // Each scene's end; a scene without one runs until --seconds.
        static readonly Dictionary<string, Func<bool>> s_ends = new Dictionary<string, Func<bool>>();

        public static int Main(string[] args)
        {
            foreach (KeyValuePair<string, string> text in Run(Arguments.Parse(args)))
                Console.WriteLine(text.Key + ": " + text.Value.Replace("\n", "\n    "));
            return 0;
        }

        // Loads the first scene and runs frames until its end or the time limit; answers the screen.
        public static List<KeyValuePair<string, string>> Run(Arguments args)
        {
            RegisterScenes(args);
            Host.LoadFirstScene(args.Scene);
            s_ends.TryGetValue(args.Scene, out Func<bool> end);
            Host.RunUntil(end, args.Seconds);
            return Host.TextsOnScreen();
        }

        public static void RegisterScenes(Arguments args)
        {
            s_ends.Clear();
            Host.RegisterScene("Splash", () => BuildSplash(args));
            Host.RegisterScene("Main", () => BuildMain(args));
            Host.RegisterScene("Simulator", () => BuildSimulator(args));
        }

        // Splash: the persistent objects and InitializationProgress, which starts everything. The
        // services that are not persistent themselves sit under GameProgress's object, so they last
        // as long as it does. --offline sets EnvironmentSettings.NoNetwork; otherwise the client
        // talks to the game server stand-in on this machine (LocalServer). ServerAuthority stays off,
        // as the class ships it.
        public static void BuildSplash(Arguments args)
        {
            var progress = Root<GameProgress>("GameProgress");
            var env = Child<EnvironmentSettings>(progress.transform, "EnvironmentSettings");
            env.NoNetwork = args.Offline;
            env.InternalTestEngine = args.InternalTestEngine;
            env.LocalServer = true;
            foreach (Type service in new[] { typeof(GameClient), typeof(Analytics), typeof(OperationRecorder),
                typeof(GameProgress).Assembly.GetType("OperationPublisher"), // internal to the scripts
                typeof(Audio), typeof(FacebookHandler), typeof(FacebookConnect), typeof(LocalNotifications), typeof(AssetServer), typeof(AdsSystem) })
                Obj(progress.transform, service.Name, service);
            foreach (Type persistent in new[] { typeof(GameData), typeof(BuildInfo), typeof(UIEventHandler) })
                Obj(null, persistent.Name, persistent);

            // The popups' prefabs; those left out are placeholders. The welcome popup is opened as an IPopup.
            var popups = Root<PopupFactory>("PopupFactory");
            var welcome = Child<WelcomePopup>(Prefabs(popups), "WelcomePopup");
            popups.WelcomePopup = welcome.gameObject;
            welcome.RevenueReport = Obj(welcome.transform, "RevenueReport");
            welcome.EarningsText = Counter(welcome.RevenueReport.transform, "EarningsText", true).GetComponent<TextMeshProUGUI>();
            welcome.StealReport = Obj(welcome.transform, "StealReport");
            welcome.AttackPanel = Obj(welcome.StealReport.transform, "AttackPanel");
            welcome.CustomersStolenText = Text(welcome.AttackPanel.transform, "CustomersStolenText");
            ToolPopups(popups);

            var init = Root<InitializationProgress>("InitializationProgress");
            init.ProgressCamera = Obj(init.transform, "ProgressCamera", typeof(Camera));
            Transform canvas = Obj(init.ProgressCamera.transform, "Canvas").transform;
            init.StatusText = Text(canvas, "StatusText");
            init.PercentageText = Text(canvas, "PercentageText");
            init.DetailText = Text(canvas, "DetailText");
            init.Slider = Child<Image>(canvas, "Slider");
            init.Spinner = Child<Image>(canvas, "Spinner").transform;

            // The splash animation tells InitializationProgress when it ends, and then removes CytavikSplash.
            var logo = Child<CytavikLogoAnimation>(Obj(Obj(null, "CytavikSplash").transform, "Canvas").transform, "Logo");
            logo.OnAnimationEnd.AddListener(init.SplashAnimationComplete);
        }

        // Main: the roots of the main scene. Prefabs that code instantiates are kept under an inactive
        // "Prefabs" child of their owner, so they stay out of the scene until copied.
        public static void BuildMain(Arguments args)
        {
            var common = Root<CommonPrefabs>("CommonPrefabs", typeof(Icons), typeof(AvatarImages));
            Transform shared = Prefabs(common);
            common.Regions.Add(Obj(shared, "World"));
            common.MarketButton = Obj(shared, "MarketButton", typeof(MarketButton));

            var topBar = Root<TopBar>("TopBar", typeof(TopBarGuideFinger));
            Transform panel = Obj(topBar.transform, "TopPanel").transform;
            topBar.TopPanel = panel.gameObject;
            topBar.CashText = Counter(panel, "CashText", true);
            topBar.CustomersText = Counter(panel, "CustomersText", false);
            topBar.HardCurrencyText = Counter(panel, "HardCurrencyText", false);
            topBar.PlayerLevelBar = Obj(panel, "PlayerLevelBar", typeof(PulsateObject));
            topBar.PlayerLevelText = Child<Text>(topBar.PlayerLevelBar.transform, "PlayerLevelText");
            topBar.PlayerLevelProgressText = Text(topBar.PlayerLevelBar.transform, "PlayerLevelProgressText");
            topBar.ButtonGroup = Child<CanvasGroup>(topBar.transform, "Buttons");
            Button TabButton(string name) { var b = Child<Button>(topBar.ButtonGroup.transform, name); Obj(b.transform, "selection"); return b; }
            topBar.MapButton = TabButton("MapButton");
            topBar.SpinnerButton = TabButton("SpinnerButton");
            topBar.LeaderboardButton = TabButton("LeaderboardButton");
            topBar.PerksButton = TabButton("PerksButton");
            topBar.MainMenuButton = TabButton("MainMenuButton");

            // The map: the world map with one region and one token per market, and the market view
            // with a row per business. The views' roots stay active; the tabs switch their children.
            List<Area> areas = GameData.Instance.Data.MarketConfiguration.Areas;
            var mapView = Root<MapView>("MapView", typeof(FullScreenView));
            Transform map = Obj(mapView.transform, "Map").transform;
            mapView.RegionView = Child<RegionView>(map, "RegionView");
            mapView.RegionPlaceholder = Obj(mapView.RegionView.transform, "RegionPlaceholder");
            var worldMap = Child<WorldMap>(mapView.RegionView.transform, "WorldMap");
            foreach (Type type in new[] { typeof(MapCamera), typeof(CameraTarget), typeof(MapParticlesManager) })
                worldMap.gameObject.AddComponent(type);
            worldMap.WorldCamera = Child<Camera>(worldMap.transform, "WorldCamera");
            Transform regions = Obj(worldMap.transform, "Regions").transform;
            Transform tokens = Obj(worldMap.transform, "CanvasMarketTokens").transform;
            foreach (Area area in areas.Where(a => a.Code != 0))
            {
                Transform region = Obj(regions, area.Name, typeof(MarketInfoManager)).transform;
                region.GetComponent<MarketInfoManager>().MarketCode = area.Code;
                Obj(Obj(region, "RegionBackground").transform, "bg", typeof(Image));
                Obj(Obj(region, "Decorations").transform, "Props");
                Transform token = Obj(tokens, area.Name, typeof(MarketInfoManager)).transform;
                token.GetComponent<MarketInfoManager>().MarketCode = area.Code;
                Obj(token, "ButtonPlaceholder");
                Obj(token, "LockPlaceholder");
                Obj(token, "MarketTokenPlaceholder");
            }
            worldMap.MarketInfo = Child<MarketInfoManager>(worldMap.transform, "MarketInfo");
            Text(worldMap.MarketInfo.transform, "MarketName").gameObject.AddComponent<MarketName>();

            mapView.MarketViewPanel = Child<MarketInfoManager>(map, "MarketView");
            var marketView = mapView.MarketViewPanel.gameObject.AddComponent<MarketView>();
            var finger = mapView.MarketViewPanel.gameObject.AddComponent<MarketViewGuideFinger>();
            Text(marketView.transform, "MarketName").gameObject.AddComponent<MarketName>();
            marketView.BusinessList = Child<RectTransform>(marketView.transform, "BusinessList");
            for (int i = 0; i < areas.Max(a => a.Businesses.Count); i++)
            {
                Transform row = Obj(marketView.BusinessList, "Business" + (i + 1), typeof(BusinessInfoManager)).transform;
                Text(row, "Name").gameObject.AddComponent<BusinessName>();
                Text(row, "Level").gameObject.AddComponent<BusinessLevel>();
                Text(row, "Earnings").gameObject.AddComponent<BusinessEarnsPer>();
                Transform button = Obj(row, "UpgradeButton", typeof(Button), typeof(BusinessButton)).transform;
                Text(button, "CostValue").gameObject.AddComponent<BusinessUpgradeCost>();
            }
            finger.BusinessRowList = marketView.BusinessList.gameObject;
            marketView.DetailPanel = Child<RectTransform>(marketView.transform, "DetailPanel");
            marketView.DetailPanel.gameObject.AddComponent<BusinessInfoManager>().AutomaticBusinessKey = false;
            Text(marketView.DetailPanel, "Name").gameObject.AddComponent<BusinessName>();

            // The wheel: one spoke per sector name, its reward handler (if the sector has one) on the spoke's prefab.
            var spinner = Child<Spinner>(Obj(null, "Spinner", typeof(FullScreenView)).transform, "Wheel");
            spinner.Hub = Obj(spinner.transform, "Hub", typeof(RectTransform));
            spinner.SpinButton = Child<Button>(spinner.transform, "SpinButton");
            spinner.SpinsLeftText = Text(spinner.SpinButton.transform, "SpinsLeftText");
            spinner.SpinsInText = Text(spinner.SpinButton.transform, "SpinsInText");
            Transform spokes = Prefabs(spinner);
            spinner.SectorTemplate = Child<SpinnerSector>(spokes, "Sector");
            spinner.SectorTemplate.ValueText = Text(spinner.SectorTemplate.transform, "ValueText");
            var handlers = new Dictionary<string, Type> { { "Respin", typeof(RespinSector) }, { "Shield", typeof(ShieldSector) }, { "Steal", typeof(StealSector) } };
            spinner.Spokes = new[] { "Customer", "Respin", "Steal", "Shield", "Chance", "Boost" }.Select(sector => new SpokeConfiguration { Name = sector,
                Prefab = Obj(spokes, sector, handlers.TryGetValue(sector, out Type handler) ? new[] { handler } : new Type[0]) }).ToList();

            var leaderboard = Child<Leaderboard>(Obj(null, "Leaderboard", typeof(FullScreenView), typeof(LeaderboardData)).transform, "Board");
            leaderboard.AllPlayersPanel = Obj(leaderboard.transform, "AllPlayersPanel", typeof(AllPlayersLeaderboard));
            leaderboard.FriendsPanel = Obj(leaderboard.transform, "FriendsPanel", typeof(FriendsLeaderboard));
            Child<Perks>(Obj(null, "Perks", typeof(FullScreenView)).transform, "Board");

            // The task panel: a template row per running task, the dialog line and the next tasks' countdown.
            var tasks = Root<TaskOverlay>("TaskOverlay");
            tasks.TaskPanelDetails = Obj(tasks.transform, "TaskPanelDetails");
            tasks.TaskContainer = Obj(tasks.transform, "TaskContainer");
            var task = Child<TaskDetails>(tasks.TaskContainer.transform, "Task");
            task.Description = Text(task.transform, "Description");
            task.ProgressText = Text(task.transform, "ProgressText");
            tasks.Dialog = Obj(tasks.transform, "Dialog");
            Text(tasks.Dialog.transform, "Text");
            tasks.OkDialog = Obj(tasks.transform, "OkDialog");
            tasks.OkDialogText = Text(tasks.OkDialog.transform, "OkDialogText");
            tasks.OkDialogButton = Child<Button>(tasks.OkDialog.transform, "OkDialogButton");
            tasks.OkDialogButtonText = Text(tasks.OkDialogButton.transform, "OkDialogButtonText");
            tasks.DailyHardTimer = Obj(tasks.transform, "DailyHardTimer");
            var wait = Child<TaskWaitTime>(tasks.DailyHardTimer.transform, "WaitTime");
            wait.DescriptionText = Text(wait.transform, "DescriptionText");

            var tutorial = Root<ClientViewState>("ClientViewState");
            Transform tutorialPrefabs = Prefabs(tutorial);
            var dialogue = Child<TutorialDialogue>(tutorialPrefabs, "TutorialWithAssistant");
            dialogue.TextPanel = Obj(dialogue.transform, "TextPanel");
            dialogue.Text = Text(dialogue.TextPanel.transform, "Text");
            tutorial.Dialogues = new[] { dialogue };
            tutorial.NameQuestionPopup = Child<NameQuestionPopup>(tutorialPrefabs, "NameQuestionPopup");
            tutorial.NameQuestionPopup.QuestionText = Text(tutorial.NameQuestionPopup.transform, "QuestionText");

            var drops = Root<MapDropHandler>("MapDropHandler");
            drops.Drop = Obj(drops.transform, "Drop");
            drops.ValueText = Text(drops.Drop.transform, "ValueText");
            var blocker = Root<TouchBlocker>("TouchBlocker");
            blocker.Blocker = Obj(blocker.transform, "Blocker");
            foreach (Type root in new[] { typeof(WorldMapGuideFinger), typeof(NewsHandler), typeof(MessageHandler),
                typeof(PvPEventHandler), typeof(PlayerRankings), typeof(EffectContainer), typeof(BusinessIconCatalog),
                typeof(FlagImageCatalog), typeof(EventSystem) })
                Obj(null, root.Name, root);
        }

        // The cheat and test tools' popups, and the debug overlay (its text hidden until enabled).
        static void ToolPopups(PopupFactory popups)
        {
            Transform held = popups.transform.Find("Prefabs");
            var cheats = Child<CheatMenu>(held, "CheatMenu");
            popups.CheatMenu = cheats.gameObject;
            Text Label(string name) => Child<Text>(cheats.transform, name);
            cheats.PlayerUID = Label("PlayerUID"); cheats.PlayerHatchId = Label("PlayerHatchId"); cheats.ServerName = Label("ServerName");
            cheats.Cheat1 = Label("Cheat1"); cheats.Cheat2 = Label("Cheat2"); cheats.Cheat3 = Label("Cheat3");
            cheats.PlayerFacebookUserID = Label("PlayerFacebookUserID");
            cheats.Cheats = Child<CanvasGroup>(cheats.transform, "Cheats");
            cheats.CheatPanel_1 = Obj(cheats.Cheats.transform, "CheatPanel_1");
            cheats.CheatPanel_2 = Obj(cheats.Cheats.transform, "CheatPanel_2");
            cheats.CheatButtonTemplate = Obj(cheats.transform, "CheatButtonTemplate", typeof(Button), typeof(Image));
            Text(cheats.CheatButtonTemplate.transform, "Text");
            cheats.EnableCheatsButton = Obj(cheats.transform, "EnableCheatsButton", typeof(Button));
            cheats.FacebookLoginButton = Obj(cheats.transform, "FacebookLoginButton", typeof(Button));

            popups.PvPCheatMenuPopup = Child<PvPCheatMenu>(held, "PvPCheatMenu");
            popups.PvPCheatMenuPopup.Id = Child<TMP_InputField>(popups.PvPCheatMenuPopup.transform, "Id");
            popups.PvPCheatMenuPopup.Score = Child<TMP_InputField>(popups.PvPCheatMenuPopup.transform, "Score");
            popups.PvPCheatMenuPopup.Response = Text(popups.PvPCheatMenuPopup.transform, "Response");
            popups.TestDialog = Child<TestDialog>(held, "TestDialog");
            var servers = Child<ServerSelectionPopup>(held, "ServerSelection");
            popups.ServerSelection = servers.gameObject;
            servers.ServerSelectionText = Child<Text>(servers.transform, "ServerSelectionText");

            // The level-up popup that the cheat menu's level-up button opens: its level text and three envelopes.
            var levelUp = Child<LevelUp>(held, "LevelUp");
            popups.PlayerLevelUpPopup = levelUp;
            levelUp.LevelText = Text(levelUp.transform, "LevelText");
            levelUp.ClaimButtons = Enumerable.Range(1, 3).Select(i => Child<LevelUpClaimButton>(levelUp.transform, "Envelope" + i)).ToList();

            var overlay = Child<DebugOverlay>(popups.transform, "DebugOverlay");
            overlay.Text = Text(overlay.transform, "Text");
            overlay.Text.gameObject.SetActive(false);
        }

        // Simulator: GameData and the Runner with its two texts; the Runner keeps its class
        // defaults unless --players or --turns set them. The run ends when the Runner reports it.
        public static void BuildSimulator(Arguments args)
        {
            new GameObject("GameData").AddComponent<GameData>();
            var runner = new GameObject("Runner").AddComponent<Runner>();
            runner.StatusText = Text(runner.transform, "StatusText");
            runner.DetailText = Text(runner.transform, "DetailText");
            if (args.Players.HasValue)
                runner.Players = args.Players.Value;
            if (args.Turns.HasValue)
                runner.Turns = args.Turns.Value;
            s_ends["Simulator"] = () => runner.StatusText.text.StartsWith("Completed in");
        }

        static TextMeshProUGUI Text(Transform parent, string name)
        {
            return Child<TextMeshProUGUI>(parent, name);
        }

        static T Root<T>(string name, params Type[] more) where T : Component
        {
            return Obj(null, name, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
        }

        static GameObject Obj(Transform parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (Type type in components)
                go.AddComponent(type);
            return go;
        }

        // A holder for prefabs: inactive, so what it holds is not live until copied.
        static Transform Prefabs(Component owner)
        {
            GameObject holder = Obj(owner.transform, "Prefabs");
            holder.SetActive(false);
            return holder.transform;
        }

        // A counter of the top bar: a text that NumericTextAnimator counts (as money or as a number).
        static NumericTextAnimator Counter(Transform parent, string name, bool money)
        {
            var counter = Text(parent, name).gameObject.AddComponent<NumericTextAnimator>();
            counter.Money = money;
            return counter;
        }

        static T Child<T>(Transform parent, string name) where T : Component
        {
            return Obj(parent, name, typeof(T)).GetComponent<T>();
        }
    }
}
