// The start: does the host's part for the scripts and no more (DESIGN.md "The start"). It registers
// one builder per scene, loads the first scene, runs frames until the scene's end or --seconds N,
// then quits and prints the screen: the text of every active text component, by object path. As
// the player, it only closes the first-time Facebook prompt.
//   dotnet run --project play -- [Splash|Simulator] [--offline] [--internal-test-engine] [--seconds N] [--players N] [--turns N]
using System;
using System.Collections.Generic;
using System.Linq;
using SYRIVO.GameShared;
using Simulator;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The parsed command line. The defaults stand for any option not given: the Splash scene, no
    /// offline mode, the test engine off, and Players and Turns left null.
    /// </summary>
    public class Arguments
    {
        /// <summary>
        /// The first scene to load, by the name given to Host.RegisterScene. Only "Splash", "Main"
        /// and "Simulator" are registered.
        /// </summary>
        public string Scene = "Splash";
        public bool Offline;
        public bool InternalTestEngine;
        /// <summary>
        /// The time limit passed to Host.RunUntil. At 1e9 seconds, a run without --seconds is in
        /// practice stopped by the scene's end check.
        /// </summary>
        public double Seconds = 1e9;
        /// <summary>
        /// Null means the option was absent. BuildSimulator then leaves the Runner's own value
        /// untouched, and the same holds for Turns.
        /// </summary>
        public int? Players;
        public int? Turns;

        /// <summary>
        /// Walks the arguments once, left to right. An option that takes a value reads the next
        /// element through ++i, so its value is never taken as a scene name. For example,
        /// "Simulator --players 4" gives Scene "Simulator" and Players 4. A missing value makes
        /// args[++i] throw IndexOutOfRangeException, and a value that is not a number makes Parse
        /// throw FormatException.
        /// </summary>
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
                        // Any argument without the "--" prefix is taken as the scene name. With
                        // several such arguments, the last one wins.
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

        /// <summary>
        /// Prints each text as "path: text". Line breaks inside a text are followed by four spaces,
        /// so "A\nB" under the key P prints as "P: A" and then "    B", and the extra lines stay
        /// under their key.
        /// </summary>
        public static int Main(string[] args)
        {
            foreach (KeyValuePair<string, string> text in Run(Arguments.Parse(args)))
                Console.WriteLine(text.Key + ": " + text.Value.Replace("\n", "\n    "));
            // Always returns 0 once Run has finished. An exception from parsing or from the run is
            // not caught here.
            return 0;
        }

        // Loads the first scene and runs frames until its end or the time limit; answers the screen.
        public static List<KeyValuePair<string, string>> Run(Arguments args)
        {
            // The builders must be in place before LoadFirstScene asks for a scene by name.
            // RegisterScenes also empties s_ends, so no end check carries over from an earlier
            // Run.
            RegisterScenes(args);
            Host.LoadFirstScene(args.Scene);
            // Looked up after loading, because an end check is only added by a builder
            // (BuildSimulator sets the Simulator one), never at registration. When no end exists,
            // end stays null.
            s_ends.TryGetValue(args.Scene, out Func<bool> end);
            // The condition declines the prompt on every check before testing the end. With a null
            // end it always returns false, and only args.Seconds stops the run. The end is looked
            // up once, for args.Scene, so a later scene change keeps the first scene's check.
            Host.RunUntil(() => { DeclineFirstTimePrompt(); return end != null && end(); }, args.Seconds);
            Host.Quit(); // the program ends: the scripts get OnApplicationQuit, and the game saves
            // The texts are read after Quit, so they show the screen as the quit handlers left it.
            return Host.TextsOnScreen();
        }

        // The one answer the start gives as the player: a new player declines the first-time Facebook
        // prompt (its close button), so that the first online start goes on without Facebook.
        public static void DeclineFirstTimePrompt()
        {
            // Without an includeInactive argument, FindObjectsOfType returns only objects in
            // active hierarchies. The FTUEFacebookPopup kept under the inactive "Prefabs" holder
            // of PopupFactory is therefore skipped, and only copies shown on screen get Close.
            foreach (FTUEFacebookPopup prompt in UnityEngine.Object.FindObjectsOfType<FTUEFacebookPopup>())
                prompt.Close();
        }

        /// <summary>
        /// Each builder is a lambda that captures args, so the options reach the build whenever
        /// Host loads that scene. "Main" and "Splash" get no end check, so they run until
        /// --seconds.
        /// </summary>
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
        // talks to the game server stand-in on this machine (LocalServer) under ServerAuthority, as the
        // game ships: the server's copy of the player wins and a failed sign-in stops the game.
        public static void BuildSplash(Arguments args)
        {
            // GameProgress is a scene root. The services below become its children, and
            // EnvironmentSettings is set up first among them.
            var progress = Root<GameProgress>("GameProgress");
            var env = Child<EnvironmentSettings>(progress.transform, "EnvironmentSettings");
            env.NoNetwork = args.Offline;
            env.InternalTestEngine = args.InternalTestEngine;
            env.LocalServer = true;
            // The server's copy of the player wins only online. With --offline: NoNetwork true,
            // ServerAuthority false, and LocalServer stays true either way.
            env.ServerAuthority = !args.Offline;
            // OperationPublisher is not public, so it is fetched with Assembly.GetType by its full
            // type name. That name has no namespace, which means the type sits in the global
            // namespace of the GameProgress assembly.
            foreach (Type service in new[] { typeof(GameClient), typeof(Analytics), typeof(OperationRecorder),
                typeof(GameProgress).Assembly.GetType("OperationPublisher"), // internal to the scripts
                typeof(Audio), typeof(FacebookHandler), typeof(FacebookConnect), typeof(LocalNotifications), typeof(AssetServer), typeof(AdsSystem),
                typeof(UIEventHandler) }) // its own Awake keeps it from making itself persistent
                Obj(progress.transform, service.Name, service);
            // These two are created at the scene root (parent null), not under GameProgress.
            foreach (Type persistent in new[] { typeof(GameData), typeof(BuildInfo) })
                Obj(null, persistent.Name, persistent);

            // The popups' prefabs; those left out are placeholders. The welcome popup is opened as an IPopup.
            var popups = Root<PopupFactory>("PopupFactory");
            // This inactive holder is the only child named "Prefabs" under PopupFactory. The later
            // popups.transform.Find("Prefabs") calls here and in ToolPopups return this same
            // transform, and welcome.transform.parent is this transform too.
            Transform popupPrefabs = Prefabs(popups);
            var welcome = Child<WelcomePopup>(popupPrefabs, "WelcomePopup");
            popups.WelcomePopup = welcome.gameObject;
            welcome.RevenueReport = Obj(welcome.transform, "RevenueReport");
            // Counter returns the NumericTextAnimator with money counting on. GetComponent takes
            // the text component on the same object, because the field wants the text.
            welcome.EarningsText = Counter(welcome.RevenueReport.transform, "EarningsText", true).GetComponent<TextMeshProUGUI>();
            welcome.StealReport = Obj(welcome.transform, "StealReport");
            welcome.AttackPanel = Obj(welcome.StealReport.transform, "AttackPanel");
            welcome.CustomersStolenText = Text(welcome.AttackPanel.transform, "CustomersStolenText");
            welcome.PlayerContainer = Obj(welcome.StealReport.transform, "PlayerContainer");
            // The row prefab sits in the holder, beside the welcome popup rather than inside it,
            // so it stays a template for rows added to PlayerContainer.
            welcome.PlayerRowPrefab = Child<PopupPlayerRow>(popupPrefabs, "PopupPlayerRow");
            welcome.PlayerRowPrefab.PlayerName = Text(welcome.PlayerRowPrefab.transform, "PlayerName");
            // The popup gets only its script and no child objects. This is the type that
            // DeclineFirstTimePrompt searches for.
            popups.FTUEFacebookPopup = Obj(popupPrefabs, "FTUEFacebookPopup", typeof(FTUEFacebookPopup));
            popups.ServerErrorPopup = Child<ServerErrorPopup>(popupPrefabs, "ServerErrorPopup");
            popups.ServerErrorPopup.ErrorText = Text(popups.ServerErrorPopup.transform, "ErrorText");
            popups.ServerErrorPopup.CodeText = Text(popups.ServerErrorPopup.transform, "CodeText");
            popups.ServerErrorPopup.PleaseReconnectText = Text(popups.ServerErrorPopup.transform, "PleaseReconnectText");
            popups.ServerErrorPopup.ButtonText = Text(popups.ServerErrorPopup.transform, "ButtonText");
            popups.ClientUpdateRequired = Child<ClientUpdateRequired>(popupPrefabs, "ClientUpdateRequired");
            popups.ClientUpdateRequired.TitleText = Text(popups.ClientUpdateRequired.transform, "TitleText");
            popups.ClientUpdateRequired.BodyText = Text(popups.ClientUpdateRequired.transform, "BodyText");
            popups.ClientUpdateRequired.VersionText = Text(popups.ClientUpdateRequired.transform, "VersionText");
            popups.ServerMaintenance = Obj(popupPrefabs, "ServerMaintenance");
            // The maintenance popup has no script fields, so its only text is filled in here and
            // shown as it stands.
            Text(popups.ServerMaintenance.transform, "Text").text = "The server is under maintenance. Please try again later.";

            // The main menu, the settings (switches and Facebook buttons as labelled objects, the
            // credits), the avatar popup (also the tutorial's; its Facebook login button is an
            // FBLoginButton with its analytics source), the yes/no question, the connected-to-Facebook
            // popup with its benefits canvas and the account conflict popup (the other account's name,
            // level and cash).
            var menu = Child<MainMenu>(popupPrefabs, "MainMenu");
            popups.MainMenuView = menu;
            menu.PlayerName = Text(menu.transform, "PlayerName");
            menu.PlayerLevel = Text(menu.transform, "PlayerLevel");
            menu.PlayerExperience = Text(menu.transform, "PlayerExperience");
            menu.VersionNumber = Text(menu.transform, "VersionNumber");
            menu.BeaconId = Text(menu.transform, "BeaconId");
            var settings = Child<SettingsMenu>(popupPrefabs, "SettingsMenu");
            popups.SettingsMenu = settings.gameObject;
            settings.SoundOn = Label(settings.transform, "SoundOn", "On");
            settings.SoundOff = Label(settings.transform, "SoundOff", "Off");
            settings.MusicOn = Label(settings.transform, "MusicOn", "On");
            settings.MusicOff = Label(settings.transform, "MusicOff", "Off");
            settings.NotificationsOn = Label(settings.transform, "NotificationsOn", "On");
            settings.NotificationsOff = Label(settings.transform, "NotificationsOff", "Off");
            settings.FacebookLoginButton = Label(settings.transform, "FacebookLoginButton", "Connect");
            settings.FacebookLogoutButton = Label(settings.transform, "FacebookLogoutButton", "Disconnect");
            settings.CreditsMenu = Obj(popupPrefabs, "CreditsMenu", typeof(CreditsMenu));
            var avatar = Child<ChangeAvatar>(popupPrefabs, "ChangeAvatar");
            // One object serves both fields, so the avatar change and the tutorial's avatar
            // selection open the same popup.
            popups.ChangeAvatarPopup = popups.AvatarSelectionPopup = avatar.gameObject;
            avatar.AvatarIcon = Child<AvatarIcon>(avatar.transform, "AvatarIcon");
            avatar.FacebookLogin = Label(avatar.transform, "FacebookLogin", "Connect");
            // The login button's object carries both the label text and the FBLoginButton. Its
            // analytics source is set to "avatar".
            avatar.FacebookLogin.AddComponent<FBLoginButton>().AnalyticsSource = "avatar";
            avatar.UseFacebookButton = Label(avatar.transform, "UseFacebookButton", "Use Facebook picture");
            avatar.UseAvatarButton = Label(avatar.transform, "UseAvatarButton", "Use avatar");
            avatar.ChangeAvatarButton = Label(avatar.transform, "ChangeAvatarButton", "Change");
            popups.YesNoPopup = Child<YesNoPopup>(popupPrefabs, "YesNoPopup");
            popups.YesNoPopup.Title = Text(popups.YesNoPopup.transform, "Title");
            // Body is a GameObject field, so the popup gets the text's object rather than the text
            // component.
            popups.YesNoPopup.Body = Text(popups.YesNoPopup.transform, "Body").gameObject;
            popups.YesNoPopup.YesText = Text(popups.YesNoPopup.transform, "YesText");
            popups.YesNoPopup.NoText = Text(popups.YesNoPopup.transform, "NoText");
            popups.ConnectedToFacebookPopup = Obj(popupPrefabs, "ConnectedToFacebookPopup");
            // The benefits canvas is a child named "Canvas" of the connected popup. The friends
            // board in Main builds a second, separate one.
            var benefits = Child<FacebookBenefitsCanvas>(popups.ConnectedToFacebookPopup.transform, "Canvas");
            benefits.OneTimeRewardsPanel = Obj(benefits.transform, "OneTimeRewardsPanel");
            benefits.SpinText = Text(benefits.OneTimeRewardsPanel.transform, "SpinText");
            benefits.HardCurrencyText = Text(benefits.OneTimeRewardsPanel.transform, "HardCurrencyText");
            benefits.CashText = Text(benefits.OneTimeRewardsPanel.transform, "CashText");
            var conflict = Child<FacebookAccountConflict>(popupPrefabs, "FacebookAccountConflictPopup");
            conflict.gameObject.AddComponent<ClosePopup>();
            popups.FacebookAccountConflictPopup = conflict.gameObject;
            conflict.NameText = Text(conflict.transform, "NameText");
            conflict.LevelText = Text(conflict.transform, "LevelText");
            conflict.CashText = Text(conflict.transform, "CashText");

            // The steal popup: three target cards over the preparation view (the headline and the no-targets
            // notice), then the success or shield view with its result; each animation has its skeleton.
            // The spinner's out-of-spins popup shows only its text.
            Transform held = popups.transform.Find("Prefabs");
            var steal = Child<StealPopup>(held, "StealPopup");
            popups.StealPopup = steal.gameObject;
            steal.PreparationView = Obj(steal.transform, "PreparationView");
            steal.CustomersAvailableText = Text(steal.PreparationView.transform, "CustomersAvailableText");
            steal.NoTargetsFound = Obj(steal.PreparationView.transform, "NoTargetsFound");
            Text(steal.NoTargetsFound.transform, "Text").text = "No competitors found";
            // Starts hidden, so the preparation view shows the headline until the popup turns the
            // notice on.
            steal.NoTargetsFound.SetActive(false);
            steal.SuccessView = Obj(steal.transform, "SuccessView");
            steal.StolenCustomerCount = Text(steal.SuccessView.transform, "StolenCustomerCount");
            steal.ShieldView = Obj(steal.transform, "ShieldView");
            steal.ConsolationPrizeText = Text(steal.ShieldView.transform, "ConsolationPrizeText");
            steal.StealAnimation = Obj(steal.transform, "StealAnimation");
            steal.ShieldAnimation = Obj(steal.transform, "ShieldAnimation");
            steal.WinAnimation = Obj(steal.transform, "WinAnimation");
            // Each animation object holds one SkeletonGraphic child, named "Steal", "HitInTheFace"
            // or "Win".
            Obj(steal.StealAnimation.transform, "Steal", typeof(SkeletonGraphic));
            Obj(steal.ShieldAnimation.transform, "HitInTheFace", typeof(SkeletonGraphic));
            Obj(steal.WinAnimation.transform, "Win", typeof(SkeletonGraphic));
            // Range(1, 3) yields 1, 2 and 3, giving cards Target1, Target2 and Target3. ToArray
            // makes the lazy Select run here, exactly once; without it no card would be built
            // until Targets was enumerated, and each enumeration would build new ones.
            steal.Targets = Enumerable.Range(1, 3).Select(i =>
            {
                // RectTransform comes first in the list, so Obj adds it before Button, Animator
                // and StealTargetSelector.
                var card = Obj(steal.transform, "Target" + i, typeof(RectTransform), typeof(Button), typeof(Animator), typeof(StealTargetSelector)).GetComponent<StealTargetSelector>();
                card.PlayerName = Text(card.transform, "PlayerName");
                card.CustomerDetails = Obj(card.transform, "CustomerDetails", typeof(RectTransform));
                card.CustomerCount = Text(card.CustomerDetails.transform, "CustomerCount");
                card.AvatarIcon = Child<AvatarIcon>(card.transform, "AvatarIcon");
                return card;
            }).ToArray();
            popups.BuyMoreSpinsPopup = Obj(held, "BuyMoreSpinsPopup");
            Text(popups.BuyMoreSpinsPopup.transform, "Text").text = "Out of spins! Get more spins?";
            // The hard-currency offers of a business purchase and upgrade, which close themselves.
            var unlock = Child<UnlockBusiness>(welcome.transform.parent, "UnlockBusinessPopup");
            unlock.gameObject.AddComponent<ClosePopup>();
            unlock.PriceText = Text(unlock.transform, "PriceText");
            popups.UnlockBusinessPopup = unlock.gameObject;
            var upgrade = Child<BuyBusinessUpgrade>(welcome.transform.parent, "BuyBusinessUpgradePopup");
            upgrade.gameObject.AddComponent<ClosePopup>();
            upgrade.PriceText = Text(upgrade.transform, "PriceText");
            upgrade.MissingCashText = Text(upgrade.transform, "MissingCashText");
            popups.BuyBusinessUpgradePopup = upgrade.gameObject;
            // The level-up popup: its texts and three envelopes, inactive until a reward fills one.
            var levelUp = Child<LevelUp>(welcome.transform.parent, "LevelUp");
            popups.PlayerLevelUpPopup = levelUp;
            // The open popup's field is empty in the scene: the engine's null, an object that compares equal to null.
            popups.LevelUpPopupInstance = new GameObject("None");
            // DestroyImmediate is used rather than Destroy, because Destroy only takes effect
            // later in the frame, and the field must read as destroyed before any script looks at
            // it.
            UnityEngine.Object.DestroyImmediate(popups.LevelUpPopupInstance);
            levelUp.LevelText = Text(levelUp.transform, "LevelText");
            levelUp.TargetReachedText = Text(levelUp.transform, "TargetReachedText");
            // Builds Envelope1 to Envelope3 under the level-up popup, each with a RectTransform
            // and a LevelUpClaimButton. ToList fills the list field right away.
            levelUp.ClaimButtons = Enumerable.Range(1, 3).Select(i => Obj(levelUp.transform, "Envelope" + i, typeof(RectTransform), typeof(LevelUpClaimButton)).GetComponent<LevelUpClaimButton>()).ToList();
            foreach (LevelUpClaimButton envelope in levelUp.ClaimButtons)
            {
                envelope.AmountText = Text(envelope.transform, "AmountText");
                envelope.gameObject.SetActive(false);
            }

            // The PvP event popups: a new event has started; an ended event's reward waits, with the panel
            // that shows, once claimed, what the rank earned.
            Transform pvpPopups = popups.transform.Find("Prefabs");
            popups.PvPEventStartedPopup = Obj(pvpPopups, "PvPEventStartedPopup", typeof(ClosePopup));
            Text(popups.PvPEventStartedPopup.transform, "Text").text = "A new event has started!";
            var pvpReward = Child<PvPEventRewardPopup>(pvpPopups, "PvPEventRewardPopup");
            pvpReward.gameObject.AddComponent<ClosePopup>();
            popups.PvPEventRewardPopup = pvpReward.gameObject;
            pvpReward.EventNameText = Text(pvpReward.transform, "EventNameText");
            // The claim panel is both stored in the reward popup's field and kept in pvpClaim for
            // the setup below.
            var pvpClaim = pvpReward.ClaimPanel = Child<PvPEventClaimPopup>(pvpReward.transform, "ClaimPanel");
            // Hidden until a reward is claimed; its rank and reward texts are filled under the
            // inactive panel.
            pvpClaim.gameObject.SetActive(false);
            pvpClaim.RankText = Text(pvpClaim.transform, "RankText");
            pvpClaim.InnovationReward = Text(pvpClaim.transform, "InnovationReward").gameObject;
            pvpClaim.CustomerReward = Text(pvpClaim.transform, "CustomerReward").gameObject;
            pvpClaim.CurrencyReward = Text(pvpClaim.transform, "CurrencyReward").gameObject;
            // Must run after Prefabs(popups), because ToolPopups finds the holder by name.
            ToolPopups(popups);

            // InitializationProgress is a root. Its progress camera holds the canvas that carries
            // the status, percentage and detail texts, the slider and the spinner.
            var init = Root<InitializationProgress>("InitializationProgress");
            init.ProgressCamera = Obj(init.transform, "ProgressCamera", typeof(Camera));
            Transform canvas = Obj(init.ProgressCamera.transform, "Canvas").transform;
            init.StatusText = Text(canvas, "StatusText");
            init.PercentageText = Text(canvas, "PercentageText");
            init.DetailText = Text(canvas, "DetailText");
            init.Slider = Child<Image>(canvas, "Slider");
            // The Spinner field is a Transform, so only the image object's transform is stored.
            init.Spinner = Child<Image>(canvas, "Spinner").transform;

            // The splash animation tells InitializationProgress when it ends, and then removes CytavikSplash.
            var logo = Child<CytavikLogoAnimation>(Obj(Obj(null, "CytavikSplash").transform, "Canvas").transform, "Logo");
            logo.OnAnimationEnd.AddListener(init.SplashAnimationComplete);
        }

        // Main: the roots of the main scene. Prefabs that code instantiates are kept under an inactive
        // "Prefabs" child of their owner, so they stay out of the scene until copied.
        public static void BuildMain(Arguments args)
        {
            Obj(null, "EventSystem", typeof(EventSystem)); // first, so that the views that enable after it find it
            // One root carries CommonPrefabs, Icons and AvatarImages. Root adds CommonPrefabs
            // first.
            var common = Root<CommonPrefabs>("CommonPrefabs", typeof(Icons), typeof(AvatarImages));
            Transform shared = Prefabs(common);
            // World is the single region in Regions, and it sits in the inactive holder.
            common.Regions.Add(Obj(shared, "World"));
            common.MarketButton = Obj(shared, "MarketButton", typeof(MarketButton));
            // Blank avatar parts, three of each per gender, that avatars are drawn from.
            foreach (AvatarImages.AvatarPart part in Enum.GetValues(typeof(AvatarImages.AvatarPart)))
                common.GetComponent<AvatarImages>().Parts.Add(new AvatarImages.PartImages { Part = part,
                    Male = Enumerable.Range(0, 3).Select(i => new Sprite { name = part + "Male" + i }).ToList(),
                    Female = Enumerable.Range(0, 3).Select(i => new Sprite { name = part + "Female" + i }).ToList() });

            // The top bar root also carries TopBarGuideFinger. Its counters, level bar and tab
            // buttons hang under it.
            var topBar = Root<TopBar>("TopBar", typeof(TopBarGuideFinger));
            Transform panel = Obj(topBar.transform, "TopPanel").transform;
            topBar.TopPanel = panel.gameObject;
            // Cash counts as money; the customers and hard-currency counters count as plain
            // numbers.
            topBar.CashText = Counter(panel, "CashText", true);
            topBar.CustomersText = Counter(panel, "CustomersText", false);
            topBar.HardCurrencyText = Counter(panel, "HardCurrencyText", false);
            topBar.PlayerLevelBar = Obj(panel, "PlayerLevelBar", typeof(PulsateObject));
            // The level text is a UI Text, not a TextMeshProUGUI, so it is made with Child<Text>
            // rather than the Text helper.
            topBar.PlayerLevelText = Child<Text>(topBar.PlayerLevelBar.transform, "PlayerLevelText");
            topBar.PlayerLevelProgressText = Text(topBar.PlayerLevelBar.transform, "PlayerLevelProgressText");
            topBar.ButtonGroup = Child<CanvasGroup>(topBar.transform, "Buttons");
            // Each tab is a Button under the Buttons group with an empty "selection" child.
            Button TabButton(string name) { var b = Child<Button>(topBar.ButtonGroup.transform, name); Obj(b.transform, "selection"); return b; }
            topBar.MapButton = TabButton("MapButton");
            topBar.SpinnerButton = TabButton("SpinnerButton");
            // The spins badge: an Image with Badge and a child Text. Nothing holds a reference to
            // it; the objects stay in the scene under the spinner button.
            Child<Text>(Obj(topBar.SpinnerButton.transform, "Badge", typeof(Image), typeof(Badge)).transform, "Text"); // the spins
            topBar.LeaderboardButton = TabButton("LeaderboardButton");
            topBar.PerksButton = TabButton("PerksButton");
            topBar.MainMenuButton = TabButton("MainMenuButton");

            // The map: the world map with one region and one token per market, and the market view
            // with a row per business. The views' roots stay active; the tabs switch their children.
            List<Area> areas = GameData.Instance.Data.MarketConfiguration.Areas;
            // The map view root with its FullScreenView. Map holds the region view and the world
            // map side by side.
            var mapView = Root<MapView>("MapView", typeof(FullScreenView));
            Transform map = Obj(mapView.transform, "Map").transform;
            mapView.RegionView = Child<RegionView>(map, "RegionView");
            mapView.RegionPlaceholder = Obj(mapView.RegionView.transform, "RegionPlaceholder");
            var worldMap = Child<WorldMap>(map, "WorldMap"); // beside the region view, so it is found while a market view is open
            foreach (Type type in new[] { typeof(MapCamera), typeof(CameraTarget), typeof(MapParticlesManager) })
                worldMap.gameObject.AddComponent(type);
            // The triggers are ordered with the region trigger below the global one: 30 below 50.
            worldMap.GetComponent<MapCamera>().RegionViewFoVTrigger = 30f; // between RegionFoV (15) and GlobalFoV (66)
            worldMap.GetComponent<MapCamera>().GlobalViewFoVTrigger = 50f;
            worldMap.WorldCamera = Child<Camera>(worldMap.transform, "WorldCamera");
            Transform regions = Obj(worldMap.transform, "Regions").transform;
            Transform tokens = Obj(worldMap.transform, "CanvasMarketTokens").transform;
            // An area whose Code is 0 gets neither a region nor a token. Every other area gets
            // both, named after area.Name, each with a MarketInfoManager set to that area's code.
            foreach (Area area in areas.Where(a => a.Code != 0))
            {
                Transform region = Obj(regions, area.Name, typeof(MarketInfoManager)).transform;
                region.GetComponent<MarketInfoManager>().MarketCode = area.Code;
                Obj(Obj(region, "RegionBackground").transform, "bg", typeof(Image));
                // region.Find returns the RegionBackground made on the line above, and Decorations
                // with its Props child goes under it.
                Obj(Obj(region.Find("RegionBackground"), "Decorations").transform, "Props");
                Transform token = Obj(tokens, area.Name, typeof(MarketInfoManager)).transform;
                token.GetComponent<MarketInfoManager>().MarketCode = area.Code;
                Obj(token, "ButtonPlaceholder");
                Obj(token, "LockPlaceholder");
                Obj(token, "MarketTokenPlaceholder");
            }
            // The world map's shared info panel: a market name, a purchase button, the ranking,
            // and a WorldZoom button beside it.
            worldMap.MarketInfo = Child<MarketInfoManager>(worldMap.transform, "MarketInfo");
            Text(worldMap.MarketInfo.transform, "MarketName").gameObject.AddComponent<MarketName>();
            Obj(worldMap.MarketInfo.transform, "PurchaseButton", typeof(Button), typeof(MarketPurchaseButton));
            Obj(worldMap.transform, "WorldZoom", typeof(Button), typeof(WorldZoom));
            Text(worldMap.MarketInfo.transform, "Ranking").gameObject.AddComponent<MarketRanking>();

            // The market view panel is created as a MarketInfoManager. MarketView and
            // MarketViewGuideFinger then join it on the same object.
            mapView.MarketViewPanel = Child<MarketInfoManager>(map, "MarketView");
            var marketView = mapView.MarketViewPanel.gameObject.AddComponent<MarketView>();
            var finger = mapView.MarketViewPanel.gameObject.AddComponent<MarketViewGuideFinger>();
            Text(marketView.transform, "MarketName").gameObject.AddComponent<MarketName>();
            marketView.BusinessList = Child<RectTransform>(marketView.transform, "BusinessList");
            // One row per business slot of the largest area, counting every area including code 0.
            // Areas with 4, 6 and 5 businesses give Business1 to Business6. An empty area list
            // makes Max throw InvalidOperationException.
            for (int i = 0; i < areas.Max(a => a.Businesses.Count); i++)
            {
                // Each row gets its business widgets, an upgrade button, a level-up notification
                // bar and a task marker.
                Transform row = Obj(marketView.BusinessList, "Business" + (i + 1), typeof(BusinessInfoManager), typeof(Animator), typeof(BusinessRowAnimator)).transform;
                row.GetComponent<Animator>().AddClipEndEvent("LevelUpAnimationEnd", "Purchase", "LevelUp", "BuySynergy", "SynergyLevelUp");
                Text(row, "Name").gameObject.AddComponent<BusinessName>();
                Text(row, "Level").gameObject.AddComponent<BusinessLevel>();
                Text(row, "Earnings").gameObject.AddComponent<BusinessEarnsPer>();
                Transform button = Obj(row, "UpgradeButton", typeof(Button), typeof(BusinessButton)).transform;
                Text(button, "CostValue").gameObject.AddComponent<BusinessUpgradeCost>();
                Text(row, "SynergyBonus").gameObject.AddComponent<BusinessSynergyBonus>();
                var notification = Child<NotificationBar>(row, "LevelUpNotification");
                notification.gameObject.AddComponent<BusinessLevelUpNotification>();
                notification.Text = Text(notification.transform, "Text");
                GameObject taskMarker = Obj(row, "TaskMarker", typeof(BusinessTaskStateActivator));
                // Every row's task marker is set with TaskActive true.
                taskMarker.GetComponent<BusinessTaskStateActivator>().TaskActive = true;
                Obj(taskMarker.transform, "Icon");
            }
            // The guide finger gets the row list's object, so it works on the rows built above.
            finger.BusinessRowList = marketView.BusinessList.gameObject;
            marketView.DetailPanel = Child<RectTransform>(marketView.transform, "DetailPanel");
            // Unlike the rows, the detail panel's BusinessInfoManager has AutomaticBusinessKey set
            // to false.
            marketView.DetailPanel.gameObject.AddComponent<BusinessInfoManager>().AutomaticBusinessKey = false;
            Text(marketView.DetailPanel, "Name").gameObject.AddComponent<BusinessName>();
            Text(Obj(marketView.DetailPanel, "SynergyProgress", typeof(Image), typeof(BusinessSynergyProgress)).transform, "Text");
            // Each widget is a text named after its own type, with that type added on the text's
            // object.
            foreach (Type widget in new[] { typeof(BusinessSynergyBonus), typeof(BusinessCombinationName), typeof(BusinessPerkBonus) })
                Text(marketView.DetailPanel, widget.Name).gameObject.AddComponent(widget);

            // The wheel: one spoke per sector name, its reward handler (if the sector has one) on the spoke's prefab.
            // The view's camera is the one the sectors' reward effects start from. The wheel turns by button or by
            // swipe (SwipeToSpin, with its hidden debug text); the trainee plays the spinner's Spine animations.
            var spinner = Child<Spinner>(Obj(null, "Spinner", typeof(FullScreenView), typeof(Camera)).transform, "Wheel");
            // GetComponentInParent checks the wheel itself and then its parents, so it finds the
            // root's camera and makes it orthographic.
            spinner.GetComponentInParent<Camera>().orthographic = true;
            spinner.Hub = Obj(spinner.transform, "Hub", typeof(RectTransform));
            spinner.SwipeSpinner = spinner.gameObject.AddComponent<SwipeToSpin>();
            spinner.SwipeSpinner.Hub = spinner.Hub;
            // A swipe spin lasts between 1.5 and 2.5 seconds.
            spinner.SwipeSpinner.SpinningTimeMin = 1.5f;
            spinner.SwipeSpinner.SpinningTimeMax = 2.5f;
            // The swipe debug text exists but starts hidden.
            Text(spinner.transform, "DebugText").gameObject.SetActive(false);
            spinner.SpinButton = Obj(spinner.transform, "SpinButton", typeof(Button), typeof(Animator)).GetComponent<Button>();
            spinner.SpinsLeftText = Text(spinner.SpinButton.transform, "SpinsLeftText");
            spinner.SpinsInText = Text(spinner.SpinButton.transform, "SpinsInText");
            // The spin button's two texts take turns: the spins-left text for 3 seconds and the
            // spins-in text for 2 seconds.
            spinner.SpinButtonTextSpinsLeftTime = 3f;
            spinner.SpinButtonTextSpinsInTime = 2f;
            spinner.CustomerGainAnimation = Obj(spinner.transform, "Trainee", typeof(SkeletonGraphic), typeof(TraineeAnimator)).GetComponent<SkeletonGraphic>();
            spinner.DoublerSign = Obj(spinner.transform, "DoublerSign");
            // The wheel's inactive holder keeps the sector template, both question popups, the
            // jackpot effects, the boost congratulations and the six spoke prefabs.
            Transform spokes = Prefabs(spinner);
            spinner.SectorTemplate = Obj(spokes, "Sector", typeof(RectTransform), typeof(SpinnerSector), typeof(SectorAnimator)).GetComponent<SpinnerSector>();
            spinner.SectorTemplate.ValueText = Text(spinner.SectorTemplate.transform, "ValueText");
            spinner.NotificationQuestionPopup = YesNo(spokes, "NotificationQuestionPopup");
            spinner.JackpotCongratulationsPrefab = Obj(spokes, "JackpotCongratulations", typeof(JackpotEffects), typeof(Camera)).GetComponent<JackpotEffects>();
            spinner.JackpotCongratulationsPrefab.RewardText = Text(spinner.JackpotCongratulationsPrefab.transform, "RewardText");
            spinner.BoostSectorJackpotCongratulations = Child<MarketingCampaignCongratulations>(spokes, "BoostCongratulations");
            spinner.BoostSectorJackpotCongratulations.RewardAmount = Text(spinner.BoostSectorJackpotCongratulations.transform, "RewardAmount");
            var doubler = Obj(spinner.transform, "Doubler", typeof(Button), typeof(SpinnerDoubler)).GetComponent<SpinnerDoubler>();
            doubler.Active = Obj(doubler.transform, "Active");
            doubler.TimerText = Text(doubler.Active.transform, "TimerText");
            doubler.Inactive = Obj(doubler.transform, "Inactive");
            doubler.DoublerPurchasePopup = YesNo(spokes, "DoublerPurchasePopup");
            // Only these three sectors have a handler component. Customer, Chance and Boost get
            // none.
            var handlers = new Dictionary<string, Type> { { "Respin", typeof(RespinSector) }, { "Shield", typeof(ShieldSector) }, { "Steal", typeof(StealSector) } };
            // Builds six spokes in this order. "Steal" gets a prefab with StealSector, while
            // "Chance" finds no handler and passes an empty Type array, so its prefab is a bare
            // object. The array goes straight into Obj's params.
            spinner.Spokes = new[] { "Customer", "Respin", "Steal", "Shield", "Chance", "Boost" }.Select(sector => new SpokeConfiguration { Name = sector,
                Prefab = Obj(spokes, sector, handlers.TryGetValue(sector, out Type handler) ? new[] { handler } : new Type[0]) }).ToList();

            // The Leaderboard root carries FullScreenView and LeaderboardData, and the Board child
            // holds both panels.
            var leaderboard = Child<Leaderboard>(Obj(null, "Leaderboard", typeof(FullScreenView), typeof(LeaderboardData)).transform, "Board");
            leaderboard.AllPlayersPanel = Obj(leaderboard.transform, "AllPlayersPanel", typeof(AllPlayersLeaderboard));
            leaderboard.FriendsPanel = Obj(leaderboard.transform, "FriendsPanel", typeof(FriendsLeaderboard));
            // The boards' rows: five neighbours around the player per board, and the top-100 list that the
            // global and local buttons open (a row prefab per player); the friends tab's list or Facebook benefits.
            Transform boardPrefabs = Prefabs(leaderboard);
            // A row with rank, name and earnings texts. It serves as the neighbour rows and as
            // each list's row template.
            PlayerRow BoardRow(Transform parent, string name)
            {
                var row = Child<PlayerRow>(parent, name);
                row.RankText = Text(row.transform, "RankText");
                row.NameText = Text(row.transform, "NameText");
                row.EarningsText = Text(row.transform, "EarningsText");
                return row;
            }
            // A scrolling list with its own inactive holder for the PlayerRow template, a title
            // and a container for the copied rows.
            LeaderboardList BoardList(Transform parent, string name)
            {
                var list = Child<LeaderboardList>(parent, name);
                list.gameObject.AddComponent<ScrollRect>();
                list.ListItemPrefab = BoardRow(Prefabs(list), "PlayerRow").gameObject;
                list.TitleText = Text(list.transform, "TitleText");
                list.Container = Obj(list.transform, "Container");
                return list;
            }
            var allPlayers = leaderboard.AllPlayersPanel.GetComponent<AllPlayersLeaderboard>();
            // The top-100 list is itself a template in the board's holder, opened by the global
            // and local buttons.
            allPlayers.LeaderboardListPrefab = BoardList(boardPrefabs, "LeaderboardList").gameObject;
            allPlayers.ResetTimeText = Text(allPlayers.transform, "ResetTimeText");
            allPlayers.GlobalPercentageText = Text(allPlayers.transform, "GlobalPercentageText");
            allPlayers.GlobalLastWeekPercentageText = Text(allPlayers.transform, "GlobalLastWeekPercentageText");
            allPlayers.LocalTitleText = Text(allPlayers.transform, "LocalTitleText");
            allPlayers.LocalPercentageText = Text(allPlayers.transform, "LocalPercentageText");
            allPlayers.LocalLastWeekPercentageText = Text(allPlayers.transform, "LocalLastWeekPercentageText");
            allPlayers.GlobalNeighborsContainer = Obj(allPlayers.transform, "GlobalNeighbors");
            allPlayers.CountryNeighborsContainer = Obj(allPlayers.transform, "CountryNeighbors");
            // Five rows per board: Row1 to Row5 under both the global and the country neighbours.
            for (int i = 0; i < 5; i++)
            {
                BoardRow(allPlayers.GlobalNeighborsContainer.transform, "Row" + (i + 1));
                BoardRow(allPlayers.CountryNeighborsContainer.transform, "Row" + (i + 1));
            }
            var friends = leaderboard.FriendsPanel.GetComponent<FriendsLeaderboard>();
            // The friends tab's own benefits canvas, built like the one in Splash's connected
            // popup.
            var benefits = Child<FacebookBenefitsCanvas>(friends.transform, "FacebookBenefits");
            friends.FacebookBenefits = benefits.gameObject;
            benefits.OneTimeRewardsPanel = Obj(benefits.transform, "OneTimeRewardsPanel");
            benefits.SpinText = Text(benefits.OneTimeRewardsPanel.transform, "SpinText");
            benefits.HardCurrencyText = Text(benefits.OneTimeRewardsPanel.transform, "HardCurrencyText");
            benefits.CashText = Text(benefits.OneTimeRewardsPanel.transform, "CashText");
            friends.FriendsList = BoardList(friends.transform, "FriendsList").gameObject;
            friends.NoFBFriendsText = Obj(friends.transform, "NoFBFriendsText");
            // Last week's rewards: a claim button, background, reward holder and result text per board.
            var claim = Child<LeaderboardClaim>(leaderboard.transform, "LeaderboardClaim");
            // The reward template lives in the claim's own holder and is stored in RewardPrefab.
            var reward = claim.RewardPrefab = Child<LeaderboardReward>(Prefabs(claim), "LeaderboardReward");
            reward.SpinsImage = Child<Image>(reward.transform, "SpinsImage");
            reward.CashImage = Child<Image>(reward.transform, "CashImage");
            reward.HardCurrencyImage = Child<Image>(reward.transform, "HardCurrencyImage");
            reward.CustomersImage = Child<Image>(reward.transform, "CustomersImage");
            reward.InnovationTokensImage = Child<Image>(reward.transform, "InnovationTokensImage");
            reward.RewardText = Text(reward.transform, "RewardText");
            // Hides the five kind images, so a copied reward starts with none shown.
            foreach (Image image in reward.GetComponentsInChildren<Image>())
                image.gameObject.SetActive(false); // AddRewardObjects shows the one of the reward's kind
            claim.ClaimPanel = Obj(claim.transform, "ClaimPanel");
            claim.GlobalClaimButton = Obj(claim.ClaimPanel.transform, "GlobalClaimButton", typeof(Button));
            claim.GlobalBackground = Obj(claim.ClaimPanel.transform, "GlobalBackground");
            claim.GlobalRewardHolder = Obj(claim.ClaimPanel.transform, "GlobalRewardHolder");
            claim.GlobalResultText = Text(claim.ClaimPanel.transform, "GlobalResultText");
            claim.LocalClaimButton = Obj(claim.ClaimPanel.transform, "LocalClaimButton", typeof(Button));
            claim.LocalBackground = Obj(claim.ClaimPanel.transform, "LocalBackground");
            claim.LocalRewardHolder = Obj(claim.ClaimPanel.transform, "LocalRewardHolder");
            claim.LocalResultText = Text(claim.ClaimPanel.transform, "LocalResultText");
            claim.CloseButton = Obj(claim.ClaimPanel.transform, "CloseButton", typeof(Button));

            // The perks screen: a card and a button per configured perk; a card opens the perk's detail view.
            var perks = Child<Perks>(Obj(null, "Perks", typeof(FullScreenView)).transform, "Board");
            var perkDetail = Child<PerkDetailView>(Prefabs(perks), "PerkDetailView");
            // Four empty sprite slots, one per rarity, left null.
            perkDetail.Backgrounds = new Sprite[4]; // one per rarity
            perkDetail.PerkName = Text(perkDetail.transform, "PerkName");
            perkDetail.EffectText = Text(perkDetail.transform, "EffectText");
            perkDetail.LevelText = Text(perkDetail.transform, "LevelText");
            // One card and one button per configured perk, numbered from 1. With three perks this
            // gives Card1 to Card3 and PerkButton1 to PerkButton3.
            for (int i = 1; i <= GameData.Instance.Data.PerkDataConfiguration.Perks.Count; i++)
            {
                var card = Child<PerkCard>(perks.transform, "Card" + i);
                // All cards share the detail view's array instance, not copies.
                card.Backgrounds = perkDetail.Backgrounds;
                card.LevelText = Text(card.transform, "LevelText");
                card.PerkDetailView = perkDetail;
                Obj(perks.transform, "PerkButton" + i, typeof(Button), typeof(PerkButton));
            }

            // The task panel: a template row per running task, the dialog line and the next tasks' countdown.
            var tasks = Root<TaskOverlay>("TaskOverlay");
            tasks.TaskPanelDetails = Obj(tasks.transform, "TaskPanelDetails");
            tasks.TaskContainer = Obj(tasks.transform, "TaskContainer");
            // A single Task row under the container, with its description, progress and shine. The
            // shine image starts hidden.
            var task = Child<TaskDetails>(tasks.TaskContainer.transform, "Task");
            task.Description = Text(task.transform, "Description");
            task.ProgressText = Text(task.transform, "ProgressText");
            task.ProgressBar = Child<Image>(task.transform, "ProgressBar");
            task.ShineImage = Child<Image>(task.transform, "ShineImage");
            task.ShineImage.gameObject.SetActive(false);
            tasks.Dialog = Obj(tasks.transform, "Dialog");
            // The dialog line's text is created but not stored in a field.
            Text(tasks.Dialog.transform, "Text");
            tasks.OkDialog = Obj(tasks.transform, "OkDialog");
            tasks.OkDialogText = Text(tasks.OkDialog.transform, "OkDialogText");
            tasks.OkDialogButton = Child<Button>(tasks.OkDialog.transform, "OkDialogButton");
            tasks.OkDialogButtonText = Text(tasks.OkDialogButton.transform, "OkDialogButtonText");
            tasks.DailyHardTimer = Obj(tasks.transform, "DailyHardTimer");
            var wait = Child<TaskWaitTime>(tasks.DailyHardTimer.transform, "WaitTime");
            wait.DescriptionText = Text(wait.transform, "DescriptionText");

            // ClientViewState keeps the tutorial's prefabs in its holder: one assistant dialogue
            // and the name question.
            var tutorial = Root<ClientViewState>("ClientViewState");
            Transform tutorialPrefabs = Prefabs(tutorial);
            var dialogue = Child<TutorialDialogue>(tutorialPrefabs, "TutorialWithAssistant");
            dialogue.TextPanel = Obj(dialogue.transform, "TextPanel");
            dialogue.Text = Text(dialogue.TextPanel.transform, "Text");
            Obj(dialogue.transform, "UpgradeButton").SetActive(false); // the highlight step M05 shows
            // The dialogue array has one entry, the assistant dialogue built above.
            tutorial.Dialogues = new[] { dialogue };
            tutorial.NameQuestionPopup = Child<NameQuestionPopup>(tutorialPrefabs, "NameQuestionPopup");
            tutorial.NameQuestionPopup.QuestionText = Text(tutorial.NameQuestionPopup.transform, "QuestionText");

            // The map drop with its value text, and the touch blocker, are roots with one child
            // each.
            var drops = Root<MapDropHandler>("MapDropHandler");
            drops.Drop = Obj(drops.transform, "Drop");
            drops.ValueText = Text(drops.Drop.transform, "ValueText");
            var blocker = Root<TouchBlocker>("TouchBlocker");
            blocker.Blocker = Obj(blocker.transform, "Blocker");
            // The remaining roots each hold one component and are named after its type.
            foreach (Type root in new[] { typeof(WorldMapGuideFinger), typeof(NewsHandler), typeof(MessageHandler),
                typeof(PvPEventHandler), typeof(PlayerRankings), typeof(EffectContainer), typeof(BusinessIconCatalog),
                typeof(FlagImageCatalog) })
                Obj(null, root.Name, root);
        }

        // The cheat and test tools' popups, and the debug overlay (its text hidden until enabled).
        static void ToolPopups(PopupFactory popups)
        {
            // Finds the holder that BuildSplash made with Prefabs(popups). If Find returned null,
            // Child would put the tool popups at the scene root, where they would be active.
            Transform held = popups.transform.Find("Prefabs");
            var cheats = Child<CheatMenu>(held, "CheatMenu");
            popups.CheatMenu = cheats.gameObject;
            // This local Label hides the static Label. It makes a UI Text, not a TextMeshProUGUI,
            // and sets no text.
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
            // The PvP cheat menu's Id and Score are input fields; only Response is a display text.
            popups.PvPCheatMenuPopup.Id = Child<TMP_InputField>(popups.PvPCheatMenuPopup.transform, "Id");
            popups.PvPCheatMenuPopup.Score = Child<TMP_InputField>(popups.PvPCheatMenuPopup.transform, "Score");
            popups.PvPCheatMenuPopup.Response = Text(popups.PvPCheatMenuPopup.transform, "Response");
            popups.TestDialog = Child<TestDialog>(held, "TestDialog");
            popups.JackpotCongratulations = Child<JackpotCongratulations>(held, "JackpotCongratulations");
            popups.JackpotCongratulations.RewardText = Text(popups.JackpotCongratulations.transform, "RewardText");
            // Obj adds both components and GetComponent picks the list popup. ClosePopup sits on
            // the same object.
            popups.AnalyticsEventListPopup = Obj(held, "AnalyticsEventListPopup", typeof(AnalyticsEventListPopup), typeof(ClosePopup)).GetComponent<AnalyticsEventListPopup>();
            popups.AnalyticsEventListPopup.EventsText = Text(popups.AnalyticsEventListPopup.transform, "EventsText");
            var servers = Child<ServerSelectionPopup>(held, "ServerSelection");
            popups.ServerSelection = servers.gameObject;
            servers.ServerSelectionText = Child<Text>(servers.transform, "ServerSelectionText");

            // The overlay goes directly under PopupFactory, not into the inactive holder, so it is
            // live from the start.
            var overlay = Child<DebugOverlay>(popups.transform, "DebugOverlay");
            overlay.Text = Text(overlay.transform, "Text");
            // The overlay is live, but its text stays inactive until enabled.
            overlay.Text.gameObject.SetActive(false);
        }

        // Simulator: GameData and the Runner with its two texts; the Runner keeps its class
        // defaults unless --players or --turns set them. The run ends when the Runner reports it.
        public static void BuildSimulator(Arguments args)
        {
            // Simulator makes its own GameData, because Splash does not run before it.
            new GameObject("GameData").AddComponent<GameData>();
            var runner = new GameObject("Runner").AddComponent<Runner>();
            runner.StatusText = Text(runner.transform, "StatusText");
            runner.DetailText = Text(runner.transform, "DetailText");
            // Players and Turns are written only when given, so the Runner's defaults hold
            // otherwise.
            if (args.Players.HasValue)
                runner.Players = args.Players.Value;
            if (args.Turns.HasValue)
                runner.Turns = args.Turns.Value;
            // The end check reads the status text on every check and stops once it begins with
            // "Completed in".
            s_ends["Simulator"] = () => runner.StatusText.text.StartsWith("Completed in");
        }

        /// <summary>
        /// A child object holding one TextMeshProUGUI, which is the text component the popups'
        /// fields use.
        /// </summary>
        static TextMeshProUGUI Text(Transform parent, string name)
        {
            return Child<TextMeshProUGUI>(parent, name);
        }

        // A text object with its label: the scene's switches and buttons, shown while active.
        static GameObject Label(Transform parent, string name, string label)
        {
            var text = Text(parent, name);
            text.text = label;
            return text.gameObject;
        }

        /// <summary>
        /// Prepend puts T first, so Obj adds T before any extras. Root&lt;TopBar&gt;("TopBar",
        /// typeof(TopBarGuideFinger)) adds TopBar and then TopBarGuideFinger, and
        /// GetComponent&lt;T&gt; returns the TopBar.
        /// </summary>
        static T Root<T>(string name, params Type[] more) where T : Component
        {
            return Obj(null, name, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
        }

        /// <summary>
        /// Creates a named object under parent, or at the scene root when parent is null, and adds
        /// the components in the order given.
        /// </summary>
        static GameObject Obj(Transform parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            // false for worldPositionStays keeps the object's default local position, rotation and
            // scale under the new parent.
            go.transform.SetParent(parent, false);
            foreach (Type type in components)
                go.AddComponent(type);
            return go;
        }

        // A holder for prefabs: inactive, so what it holds is not live until copied.
        static Transform Prefabs(Component owner)
        {
            // Each call makes a new holder named "Prefabs". Find("Prefabs") on the same owner
            // returns its first such child.
            GameObject holder = Obj(owner.transform, "Prefabs");
            // Turning off only the holder leaves each held object's own active flag on, so a copy
            // placed outside the holder is active at once.
            holder.SetActive(false);
            return holder.transform;
        }

        // A counter of the top bar: a text that NumericTextAnimator counts (as money or as a number).
        static NumericTextAnimator Counter(Transform parent, string name, bool money)
        {
            // The counter is the animator added on a new text object. Money decides whether it
            // counts as money or as a plain number.
            var counter = Text(parent, name).gameObject.AddComponent<NumericTextAnimator>();
            counter.Money = money;
            return counter;
        }

        // A yes/no question with its title and the two answers' texts.
        static YesNoPopup YesNo(Transform parent, string name)
        {
            // A yes/no popup with title, yes and no texts. YesButton holds a Button and is stored;
            // NoButton is a plain object carrying NoText and has no field of its own.
            var popup = Child<YesNoPopup>(parent, name);
            popup.Title = Text(popup.transform, "Title");
            popup.YesButton = Child<Button>(popup.transform, "YesButton");
            popup.YesText = Text(popup.YesButton.transform, "YesText");
            popup.NoText = Text(Obj(popup.transform, "NoButton").transform, "NoText");
            return popup;
        }

        /// <summary>
        /// A child object with a single component of type T. Most of the builders above use it for
        /// every field they fill.
        /// </summary>
        static T Child<T>(Transform parent, string name) where T : Component
        {
            return Obj(parent, name, typeof(T)).GetComponent<T>();
        }
    }
}
