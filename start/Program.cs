// The start: a short host that does the engine's part (frames, input, save folder) and lets a user drive the game by typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const string Help = "Commands: click NAME [N], tap X Y | tap SHAPE | tap, shapes, pinch, key escape, wait SECONDS, focus, unfocus, push TEXT, show, quit";

    public static void Main(string[] args)
    {
        // Options: --ad complete|skip|fail (how rewarded ads end), --remote KEY=VALUE (served by the remote config stand-in); then the save folder.
        for (int i = 0; i + 1 < args.Length && args[i].StartsWith("--"); args = args.Skip(2).ToArray())
        {
            if (args[i] == "--ad") Stubs.ServiceHost.RewardedAdOutcome = (Stubs.RewardedAdOutcome)Enum.Parse(typeof(Stubs.RewardedAdOutcome), args[i + 1], true);
            else Stubs.ServiceHost.RemoteConfigValues[args[i + 1].Split('=')[0]] = args[i + 1].Substring(args[i + 1].IndexOf('=') + 1);
        }
        Boot(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-game"));
        Show();
        Console.WriteLine("Save folder: " + Engine.DataDirectory + ". " + Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { if (!Do(line)) break; }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("Bad command: " + line + ". " + Help); }
            Show();
        }
        Quit();
    }

    // The app leaves as on a phone: focus lost, paused, then quit.
    public static void Quit()
    {
        Engine.SendApplicationFocus(false);
        Engine.SendApplicationPause(true);
        Engine.SendApplicationQuit();
    }

    // The scenes' layout that the editor holds: prefabs, children, panels that start hidden and the buttons inside them.
    static Program()
    {
        Inspector.Prefabs["PatternPackCollectionItemPrefab"] = new[] { typeof(PatternPackCollectionItemUIController) };
        Inspector.Prefabs["TopAlignedSubCollection"] = Inspector.Prefabs["BottomAlignedSubCollection"] = new[] { typeof(OwnedSubCollectionUIController) };
        Inspector.Prefabs["EndGameCoinFlowPrefab"] = new[] { typeof(CanvasGroup) };
        Inspector.Children["OwnedCollectionUIController"] = new[] { typeof(OwnedSubCollectionUIController) };
        Inspector.Children["ShapeContainer"] = new[] { typeof(HintController), typeof(StarterHintController) };
        foreach (Type panel in new[] { typeof(BrowseCollectionPanelUIController), typeof(BuyGameModePanelUIController), typeof(ChevronsBackPanelUIController), typeof(EndOfGamePanelUIController),
            typeof(GiftDefaultPanelUIController), typeof(GiftLevelCompletedPanelUIController), typeof(GiftPatternPackPanelUIController), typeof(GiftPatternPackShardPanelUIController),
            typeof(NoSkipperAvailablePanelUIController), typeof(OpenChestNowPanelUIController), typeof(PausePanelUIController), typeof(PreviewBoosterPanelUIController), typeof(ReceiveGiftPanelUIController),
            typeof(ShopUIController), typeof(SkipUnicPanelUIController), typeof(ChooseGameModePanelUIController), typeof(ChoosePackToDiscoverPanelUIController), typeof(ConfirmQuitPanelUIController), typeof(SettingsPanelUIController), typeof(RateGamePanelUIController), typeof(SpoilUnicPanelUIController), typeof(TutorialBottomPanelUIController), typeof(TutorialStartOrContinuePanelUIController), typeof(UnicRushPanelUIController) })
            Inspector.Hidden.Add(panel);
        Inspector.HiddenNames.UnionWith(new[] { "MessageBoxPanel", "ToastPanel", "MarkerTemplate" });
        foreach (var (panel, buttons) in new[] { (typeof(ConfirmQuitPanelUIController), "ConfirmQuit CancelQuit"), (typeof(PausePanelUIController), "Resume Abandon"),
            (typeof(TutorialStartOrContinuePanelUIController), "TutorialStartOrContinue"), (typeof(ChooseGameModePanelUIController), "ChooseUnlimitedTimeMode ChooseUnlimitedFlipMode ChooseNormalMode GetMoreUnlimitedTimeToken GetMoreUnlimitedFlipToken"),
            (typeof(PreviewBoosterPanelUIController), "BackFromPreviewBooster GetMoreBooster ValidatePreviewBooster"), (typeof(BuyGameModePanelUIController), "ValidateBuyGameModeToken"),
            (typeof(SkipUnicPanelUIController), "ValidateSkipUnic"), (typeof(SpoilUnicPanelUIController), "ValidateSpoilUnic"), (typeof(UnicRushPanelUIController), "ValidateUnicRush"),
            (typeof(EndOfGamePanelUIController), "SkipEndOfGame"), (typeof(NoSkipperAvailablePanelUIController), "WatchVideo AskAFriend ContinueAfterTimeOver"),
            (typeof(OpenChestNowPanelUIController), "AccelerateChest DiscardOpenChestNowPopup"), (typeof(BrowseCollectionPanelUIController), "BuyPatternPack CloseBrowseCollection"),
            (typeof(SettingsPanelUIController), "DiscardSettingsPopup"), (typeof(ShopUIController), "RestorePurchase BackFromShopPanel") })
            foreach (string button in buttons.Split(' ')) Inspector.Inside[button + "Button"] = panel;
        Inspector.Inside["BackFromBuyGameModePanel"] = typeof(BuyGameModePanelUIController);
        Inspector.Renamed["WatchVideoButton"] = "WatchAdsButton";
        Inspector.OwnButton.UnionWith(new[] { typeof(ShopVirtualMoneyBuyButtonUIController), typeof(ShopMultiVirtualMoneyBuyButtonUIController) });
    }

    // Plays the editor and the engine's start: the global controllers, Main's loading, then the menu.
    public static void Boot(string saveFolder)
    {
        Engine.Reset();
        Engine.DataDirectory = saveFolder;
        Inspector.Shared.Clear();
        Engine.RegisterScene("MenuScene", () => { Scene(typeof(MenuUIController)); DeckButtons(); });
        Engine.RegisterScene("GameScene", () =>
        {
            Scene(typeof(GameController), typeof(GameUIController), typeof(GameViewController), typeof(SharingController), typeof(PatchworkPickerController), typeof(TrianglePatchworkController));
            // The board's shapes sit in the game zone, which the view centres on the camera.
            Transform game = UnityEngine.Object.FindObjectOfType<GameViewController>().transform;
            game.Find("ShapeContainer").SetParent(game.Find("GameZone"), false);
            // The continue button shows once a way to continue is taken, the skipper refill until then.
            Transform noSkipper = UnityEngine.Object.FindObjectOfType<GameUIController>().GetComponentInChildren<NoSkipperAvailablePanelUIController>(true).transform;
            noSkipper.Find("ContinueAfterTimeOverButton").SetParent(noSkipper.Find("ContinueButtonPanel"), false);
            noSkipper.Find("RefillSkipperBuyButton").SetParent(noSkipper.Find("RefillSkipperButtonPanel"), false);
            // Its buy buttons refer to the library's purchases, as the scene's asset references do.
            VirtualMoneyPurchaseLibrarySO library = ScriptableObjectsManager.VirtualMoneyPurchaseLibrary;
            Inspector.Set(noSkipper.GetComponentInChildren<ShopVirtualMoneyBuyButtonUIController>(true), "_virtualMoneyPurchase", library.RefillSkippers);
            Inspector.Set(noSkipper.GetComponentInChildren<ShopMultiVirtualMoneyBuyButtonUIController>(true), "_virtualMoneyPurchases", Inspector.Get(library, "_continueWithCoinPurchases"));
        });
        var main = Inspector.Create("Global Controllers", null, typeof(Main), typeof(AchievementsManager), typeof(FirebaseManager), typeof(IAPManager), typeof(SoundManager),
            typeof(RemoteConfigManager), typeof(NotificationsManager), typeof(AnalyticsManager), typeof(AdsManager), typeof(MessageBoxUIController), typeof(CrashReporter),
            typeof(TransitionUIController), typeof(PurchaseController), typeof(PleaseWaitUIController), typeof(UserReportingConfigureOnly), typeof(FramerateMonitor), typeof(SoundHelper), typeof(MusicGenerator)).GetComponent<Main>();
        UnityEngine.Object.DontDestroyOnLoad(main.gameObject);
        Engine.Frame(1f / 30f);
        main.StartCoroutine(main.DoWaitLoad());
        // Firebase answers on another thread, as on a device, well within the two seconds Main waits for it; frames here must not outrun it,
        // so they wait until its answer has reached Main on the main thread (Main's handler then detaches itself).
        FirebaseManager firebase = main.GetComponent<FirebaseManager>();
        for (int i = 0; i < 400 && Inspector.Get(firebase, "OnInitializeEvent") != null; i++) { System.Threading.Thread.Sleep(5); Engine.Frame(0f); }
        Engine.Frame(1f / 30f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScene");
        Engine.Run(2f);
        ShopButtons(main.GetComponent<PurchaseController>());
        NewButton(main.transform.Find("MessageBoxPanel"), "MessageBoxOkButton").onClick.AddListener(main.GetComponent<MessageBoxUIController>().Hide);
        // The message box's and the toast's texts sit in their panels.
        foreach (var (panel, parts) in new[] { ("MessageBoxPanel", "MessageBoxTitle MessageBoxDescription"), ("ToastPanel", "ToastInnerPanelRectTransform ToastDiscardButton ToastDescription") })
            foreach (string part in parts.Split(' ')) main.transform.Find(part).SetParent(main.transform.Find(panel), false);
        // The background and both panels sit on the message box's canvas, which it switches on and off.
        foreach (string part in new[] { "BackgroundImage", "MessageBoxPanel", "ToastPanel" }) main.transform.Find(part).SetParent(main.transform.Find("Canvas"), false);
    }

    // Runs one typed command and half a second of frames after it; false once the game quits.
    public static bool Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); return true;
            case "click": Click(words.Length > 1 ? words[1] : "", words.Length > 2 ? int.Parse(words[2]) : 0); break;
            case "tap": TapAt(words.Length > 2 ? new Vector3(float.Parse(words[1]), float.Parse(words[2])) : words.Length > 1 ? AimPoint(Shapes()[int.Parse(words[1])]) : new Vector3(Screen.width / 2f, Screen.height / 2f)); break;
            case "shapes": ShowShapes(); return true;
            case "pinch": Pinch(); break;
            case "key": Input.SetKey(KeyCode.Escape, true); Engine.Frame(1f / 30f); Input.SetKey(KeyCode.Escape, false); break;
            case "focus": case "unfocus": Engine.SendApplicationFocus(words[0] == "focus"); Engine.SendApplicationPause(words[0] == "unfocus"); break;
            // A push message, handed to the game as the messaging service hands it one while the app runs.
            case "push": Firebase.Messaging.FirebaseMessaging.HostReceive(new Firebase.Messaging.FirebaseMessage { Notification = new Firebase.Messaging.FirebaseNotification { Body = line.Trim().Substring(4).Trim() } }); break;
            case "show": return true;
            case "quit": return false;
            default: Console.WriteLine("Unknown command. " + Help); return true;
        }
        Engine.Run(0.5f);
        return !Engine.QuitRequested;
    }

    // A scene's objects: the camera, the canvas and the scene's controllers with their serialized fields set.
    static void Scene(params Type[] controllers)
    {
        foreach (Type type in Inspector.Shared.Keys.ToList()) if (!Inspector.Shared[type]) Inspector.Shared.Remove(type);
        // The scene's camera: orthographic, in front of the board.
        GameObject camera = Inspector.Create("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.GetComponent<Camera>().orthographic = true;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Transform canvas = Inspector.Create("Canvas", null, typeof(Canvas), typeof(CanvasScaler)).transform;
        Inspector.Create(controllers[0].Name.Replace("Controller", ""), canvas, controllers);
    }

    // The shop's buttons in its sections: the coin items and the store's products, each calling the purchase controller with its item.
    static void ShopButtons(PurchaseController purchase)
    {
        Transform shop = purchase.GetComponentInChildren<ShopUIController>(true).transform;
        InAppPurchaseLibrarySO store = ScriptableObjectsManager.InAppPurchaseLibrary;
        foreach (VirtualMoneyPurchaseSO item in Inspector.Assets<VirtualMoneyPurchaseSO>("Shop").Append(ScriptableObjectsManager.VirtualMoneyPurchaseLibrary.RefillSkippers))
        {
            string section = item == ScriptableObjectsManager.VirtualMoneyPurchaseLibrary.RefillSkippers ? "SkippersSection" : item.Payouts.All(p => p.PayoutType <= VirtualMoneyPayoutType.Booster_FlipBunch) ? "BoostersSection" : "OtherItemsSection";
            NewButton(shop.Find(section), "Buy_" + item.ID).onClick.AddListener(() => purchase.OnVirtualMoneyBuyButtonClick(item));
        }
        foreach (InAppPurchaseSO iap in store.GetAllValidIAPs())
        {
            string section = iap.Payouts.Count > 0 ? "CoinsSection" : iap == store.IncreaseSkipperStockSize_1 || iap == store.IncreaseSkipperStockSize_2 ? "SkippersSection" : "OtherItemsSection";
            NewButton(shop.Find(section), "Buy_" + iap.ID).onClick.AddListener(() => purchase.OnStoreBuyButtonClick(iap));
        }
    }

    static Button NewButton(Transform parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.AddComponent<Button>();
    }

    // Each deck slot's button calls the menu with the slot's index, as the scene's button events do.
    static void DeckButtons()
    {
        MenuUIController menu = UnityEngine.Object.FindObjectOfType<MenuUIController>();
        PatternDeckItemUIController[] items = menu.GetComponentsInChildren<PatternDeckItemUIController>(true);
        for (int i = 0; i < items.Length; i++)
        {
            int index = i;
            Button button = items[i].GetComponentInChildren<Button>(true);
            button.name = "DeckItem" + i;
            button.onClick.AddListener(() => menu.OnPatternPanel_DeckItemButtonClick(index));
        }
    }

    // The button of that name on screen; the N-th one (from 0) when several share the name.
    static void Click(string name, int n)
    {
        Button button = Engine.AllGameObjects.Where(g => g.name == name && g.activeInHierarchy && Visible(g.transform)).Select(g => g.GetComponent<Button>()).Where(b => b != null).ElementAtOrDefault(n);
        if (button == null || !button.HostClick()) Console.WriteLine("No active button " + name);
    }

    public static ShapeController[] Shapes() { return Engine.AllGameObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<ShapeController>()).Where(s => s != null).ToArray(); }

    // Where to tap a shape: the first of its triangles' centres that no other shape covers, in screen coordinates.
    static Vector3 AimPoint(ShapeController shape)
    {
        Mesh mesh = shape.GetComponent<MeshCollider>().sharedMesh;
        Vector3 screen = Vector3.zero;
        for (int t = 0; t + 2 < mesh.triangles.Length; t += 3)
        {
            Vector3 inside = (mesh.vertices[mesh.triangles[t]] + mesh.vertices[mesh.triangles[t + 1]] + mesh.vertices[mesh.triangles[t + 2]]) / 3f;
            screen = Camera.main.WorldToScreenPoint(shape.transform.TransformPoint(inside));
            if (Physics.Raycast(Camera.main.ScreenPointToRay(screen), out RaycastHit hit) && hit.collider.gameObject == shape.gameObject) break;
        }
        return screen;
    }

    static void TapAt(Vector3 screen)
    {
        Input.SetMousePosition(screen);
        Input.SetMouseButton(0, true);
        Engine.Frame(1f / 30f);
        Input.SetMouseButton(0, false);
        Engine.Frame(1f / 30f);
    }

    // Two fingers on the board moving apart over a few frames, then lifted.
    static void Pinch()
    {
        for (int i = 0; i <= 4; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(400 - 20 * i, 600), deltaPosition = new Vector2(-20, 0) },
                             new Touch { fingerId = 1, phase = phase, position = new Vector2(600 + 20 * i, 600), deltaPosition = new Vector2(20, 0) });
            Engine.Frame(1f / 30f);
        }
        Input.SetTouches();
        Engine.Frame(1f / 30f);
    }

    static bool Visible(Transform t) { return t == null || ((t.GetComponent<CanvasGroup>()?.alpha ?? 1f) > 0f && t.localScale.x != 0f && Visible(t.parent)); }

    // What the screen shows: the visible buttons and texts, and the board's shapes.
    public static void Show()
    {
        foreach (GameObject go in Engine.AllGameObjects.Where(g => g.activeInHierarchy && Visible(g.transform)))
        {
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text;
            float fill = go.GetComponent<Image>()?.fillAmount ?? 1f;
            bool xpGauge = go.name.EndsWith("GaugeImage"); // the results' XP gauges grow in x scale
            if (fill < 1f || xpGauge) Console.WriteLine($"  {go.name}: {(xpGauge ? go.transform.localScale.x : fill):P0}"); // gauges and timers
            Button button = go.GetComponent<Button>();
            if (button != null || !string.IsNullOrEmpty(text)) Console.WriteLine("  " + go.name + (!string.IsNullOrEmpty(text) ? ": " + text : button.interactable ? " [button]" : " [button, disabled]"));
        }
        if (DG.DeAudio.DeAudioManager.sources.Any(source => source.groupId == DG.DeAudio.DeAudioGroupId.Music && Time.time - source.startTime < 1f)) Console.WriteLine("  (music playing)");
        ShowShapes();
    }

    static void ShowShapes()
    {
        ShapeController[] shapes = Shapes();
        for (int i = 0; i < shapes.Length; i++)
        {
            Vector3 at = AimPoint(shapes[i]);
            Console.WriteLine($"  shape {i} at {at.x:0} {at.y:0}: {shapes[i].Uniqueness}" + (shapes[i].Doublon != null ? " twin of " + Array.IndexOf(shapes, shapes[i].Doublon) : ""));
        }
    }
}
