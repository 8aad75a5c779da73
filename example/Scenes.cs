// The engine's part: what the scene files would hold. Builds the startup scene and registers the in-game scene,
// for the start and for the tests alike.
using System.Collections.Generic;
using TSFacebookUnity;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// This list holds every object made by Root, so that LoadStartup can switch them all on
    /// together once every component and reference is in place.
    /// </summary>
    private static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>Builds the startup scene and registers the in-game scene; the world must be clear.</summary>
    public static void LoadStartup()
    {
        // The in-game scene is only registered here, under UIAssembler.SCENE_IN_GAME; LoadInGame
        // builds it when a scene of that name is loaded.
        Engine.RegisterScene(UIAssembler.SCENE_IN_GAME, LoadInGame);
        // Clearing the list keeps the roots of an earlier load from being switched on again when
        // startup is built a second time, as in repeated tests.
        roots.Clear();
        Root("ApplicationMain").AddComponent<ApplicationMain>();
        Root("BackButtonActionManager").AddComponent<BackButtonActionManager>();
        Root("UIDataManager").AddComponent<UIDataManager>();
        Root("SoundManager").AddComponent<SoundManager>();
        GameObject facebook = Root("Facebook");
        FacebookObjectAdapter adapter = facebook.AddComponent<FacebookObjectAdapter>();
        // Engine.Set fills the adapter's fields by name while the object is still switched off.
        Engine.Set(adapter, "postToWallTitle", "I just set a new high score!");
        Engine.Set(adapter, "postToWallLinkName", "Run with me");
        Engine.Set(adapter, "inviteTitle", "Come and run");
        Engine.Set(adapter, "inviteMessage", "Beat my score!");
        facebook.AddComponent<FacebookGameHandler>();
        Root("ChartboostHandler").AddComponent<ChartboostHandler>();
        VelrivexGlobe globe = Root("VelrivexGlobe").AddComponent<VelrivexGlobe>();
        Engine.Set(globe, "appId", "game-app-id");
        Engine.Set(globe, "appSecret", "game-app-secret");
        Engine.Set(globe, "webServer", GlobeLabs.GameServer);
        Engine.Set(globe, "shortstring", "21585555");
        Root("PluginStarter").AddComponent<PluginStarter>();

        // The transition manager is made before both screen loaders, which read its screen fields
        // right after AddComponent, while its root is still off.
        UIScreenTransitionManager st = Root("UIScreenTransitionManager").AddComponent<UIScreenTransitionManager>();
        LoadScreens(st);
        LoadOlderScreens(st);

        ToggleSkinButton skin = Root("ToggleSkinButton").AddComponent<ToggleSkinButton>();
        // Materials and sprite names pair by index: Runner with skin_runner, Premium with
        // skin_premium, Supreme with skin_supreme.
        Engine.Set(skin, "materials", new List<Material> { new Material { name = "Runner" }, new Material { name = "Premium" }, new Material { name = "Supreme" } });
        Engine.Set(skin, "correspondingButtonSpriteNames", new List<string> { "skin_runner", "skin_premium", "skin_supreme" });
        GameObject backgroundObject = Root("ToggleBackgroundButton");
        ToggleBackgroundButton background = backgroundObject.AddComponent<ToggleBackgroundButton>();
        // Both backgrounds are made by Child as children of the button's own object.
        Engine.Set(background, "backgrounds", new List<GameObject> { Child(backgroundObject, "CityBackground"), Child(backgroundObject, "NightBackground") });
        Engine.Set(background, "correspondingButtonSpriteNames", new List<string> { "bg_city", "bg_night" });
        Root("SlideControl").AddComponent<SlideControl>();

        // The roots are switched on only after the whole scene is wired.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>The newer screens; the in-game HUD is the "InGame" screen, shared with the older manager.</summary>
    private static void LoadScreens(UIScreenTransitionManager st)
    {
        GameObject manager = Root("UIScreenManager");
        // The HUD object belongs to the transition manager. It is renamed InGame and moved under
        // the newer manager, so both managers share it, and ApplicationMain and GameplayManager
        // reach it by that name.
        GameObject hud = st.inGameHUD;
        hud.name = "InGame";
        hud.transform.parent = manager.transform;
        UIScreenManager.UIScreen inGame = hud.AddComponent<UIScreenManager.UIScreen>();
        UIInGame uiInGame = hud.AddComponent<UIInGame>();
        GameObject barObject = Child(hud, "SegmentedBarTimer");
        SegmentedBarTimer bar = barObject.AddComponent<SegmentedBarTimer>();
        List<GameObject> segments = new List<GameObject>();
        // Ten segments, Segment0 to Segment9, each get a sprite and are handed to the bar in that
        // order.
        for (int i = 0; i < 10; i++)
        {
            segments.Add(Child(barObject, "Segment" + i));
            segments[i].AddComponent<UISprite>();
        }
        Engine.Set(bar, "segments", segments);
        GameObject overlay = Child(hud, "TextOverlay");
        overlay.AddComponent<Animator>();
        Engine.Set(uiInGame, "segmentedBarTimer", bar);
        Engine.Set(uiInGame, "textOverlayUI", overlay.AddComponent<TextOverlayUIHelper>());

        // The tutorial is made before the array, so its three pages are set first.
        TutorialScreen tutorial = Screen<TutorialScreen>(manager, "Tutorial");
        Engine.Set(tutorial, "tutorialPages", new[] { Child(tutorial.gameObject, "Page1"), Child(tutorial.gameObject, "Page2"), Child(tutorial.gameObject, "Page3") });
        UIScreenManager.UIScreen[] screens =
        {
            Screen<UIScreenManager.UIScreen>(manager, "MainMenu"),
            inGame,
            Screen<ShopScreen>(manager, "Shop"),
            Screen<SettingsScreen>(manager, "Settings"),
            tutorial,
            Screen<ReviveScreen>(manager, "Revive"),
            Screen<ResultScreen>(manager, "Result"),
            Screen<PurchaseCoinsScreen>(manager, "PurchaseCoins"),
            Screen<ScreenBlockerScreen>(manager, "ScreenBlocker"),
            Screen<MessageDialogScreen>(manager, "MessageDialog")
        };
        // Indices 8 and 9 are ScreenBlocker and MessageDialog, which start off; reordering the
        // array would switch off other screens instead.
        screens[8].gameObject.SetActive(false);
        screens[9].gameObject.SetActive(false);
        // The manager component is added only after its screen array is complete.
        Engine.Set(manager.AddComponent<UIScreenManager>(), "screens", screens);
    }

    /// <summary>The older screens, each on the object its manager's field names, all down at the start.</summary>
    private static void LoadOlderScreens(UIScreenTransitionManager st)
    {
        // One error message object is shared by the main menu, shop, coin purchase and settings
        // screens.
        UIErrorMessage error = Older<UIErrorMessage>(st.errorMessage);
        Engine.Set(Older<UIMainMenu>(st.mainMenu), "errorMessage", error);
        UIShoppingScreen shop = Older<UIShoppingScreen>(st.shoppingScreen);
        Engine.Set(shop, "errorMessage", error);
        // Each power-up type gets one purchase button, on a child named after the value plus
        // Button, and each button points back at the shop.
        foreach (PowerUpPriceDirectory.PreGamePowerUpType type in System.Enum.GetValues(typeof(PowerUpPriceDirectory.PreGamePowerUpType)))
        {
            PowerUpPurchaseButton button = Child(st.shoppingScreen, type + "Button").AddComponent<PowerUpPurchaseButton>();
            Engine.Set(button, "shoppingScreen", shop);
            Engine.Set(button, "powerUpType", type);
        }

        UIPurchaseCoins purchase = Older<UIPurchaseCoins>(st.purchaseCoinsScreen);
        Engine.Set(purchase, "errorMessage", error);
        GameObject confirmation = Child(st.purchaseCoinsScreen, "UIConfirmationScreen");
        // The confirmation screen starts off inside the coin purchase screen.
        confirmation.SetActive(false);
        Engine.Set(purchase, "confirmationScreen", confirmation.AddComponent<UIConfirmationScreen>());
        Engine.Set(Child(st.purchaseCoinsScreen, "UISelectPaymentMethod").AddComponent<UISelectPaymentMethod>(), "purchaseCoinsScreen", purchase);
        Older<UICoinOpportunities>(st.coinOpportunitiesScreen);

        // The pop-up and its success prompt hold references to each other, which are set once both
        // exist.
        UIGlobePaymentPopUp popUp = Older<UIGlobePaymentPopUp>(st.globePopUp);
        UIGlobeSuccessTimedPrompt prompt = Child(st.globePopUp, "UIGlobeSuccessTimedPrompt").AddComponent<UIGlobeSuccessTimedPrompt>();
        Engine.Set(prompt, "globePaymentPop", popUp);
        Engine.Set(popUp, "authCompPrompt", prompt);

        Engine.Set(Older<UISettingsScreen>(st.settingsScreen), "errorMessage", error);
        Older<UICreditsScreen>(st.creditsScreen);
        UITutorial tutorial = Older<UITutorial>(st.tutorialScreen);
        GameObject[] pages = { Child(st.tutorialScreen, "Page1"), Child(st.tutorialScreen, "Page2"), Child(st.tutorialScreen, "Page3") };
        UISprite[] indicators = new UISprite[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            // The pages sit 1000 apart on x: Page1 at 0, Page2 at 1000 and Page3 at 2000.
            pages[i].transform.localPosition = new Vector3(1000 * i, 0, 0);
            indicators[i] = Child(pages[i], "Indicator").AddComponent<UISprite>();
        }
        Engine.Set(tutorial, "tutorialObjects", pages);
        Engine.Set(tutorial, "tutorialIndicators", indicators);
        Engine.Set(tutorial, "cameraTweener", Child(st.tutorialScreen, "cameraObject").AddComponent<TweenPosition>());
        UITutorialSwiper swiper = Child(st.tutorialScreen, "UITutorialSwiper").AddComponent<UITutorialSwiper>();
        Engine.Set(swiper, "tutorialScreen", tutorial);
        Engine.Set(swiper, "swipeSensitivity", 50f);

        Older<UIPausedScreen>(st.pauseMenu);
        UIReviveScreen revive = Older<UIReviveScreen>(st.reviveScreen);
        // The pie timer lives under the revive screen's display child, and the timer and the
        // revive screen hold references to each other.
        PieTimer pieTimer = Child(Child(st.reviveScreen, "display"), "PieTimer").AddComponent<PieTimer>();
        Engine.Set(pieTimer, "reviveScreen", revive);
        Engine.Set(revive, "pieTimer", pieTimer);
        Older<UIResultsScreen>(st.resultsScreen);
    }

    /// <summary>The in-game scene: the GameManager with the run, the runner, and the track's segment prefabs.</summary>
    private static void LoadInGame()
    {
        GameObject manager = new GameObject("GameManager");
        // The manager stays off while its parts are added and wired, and it is switched on at the
        // end.
        manager.SetActive(false);
        GameplayManager gameplay = manager.AddComponent<GameplayManager>();
        manager.AddComponent<GameplayStateMachine>();
        GameObject runnerObject = Child(manager, "Runner");
        LineRunner runner = runnerObject.AddComponent<LineRunner>();
        Engine.Set(runner, "linePathAgent", runnerObject.AddComponent<LinePathAgent>());
        Engine.Set(runner, "speed", 10f);
        GameObject prefabs = Child(manager, "SegmentPrefabs");
        // The prefab holder stays off, so the template segments under it stay inactive while the
        // manager runs.
        prefabs.SetActive(false);
        Engine.Set(gameplay, "runner", runner);
        Engine.Set(gameplay, "segmentPool", manager.AddComponent<SegmentPool>());
        // Straight ends 20 ahead; Slope ends 20 ahead and 4 up. GameplayManager starts each run on
        // the first prefab's name, so Straight always opens a run.
        Engine.Set(gameplay, "segmentPrefabs", new List<TrackSegment> { Segment(prefabs, "Straight", new Vector3(0, 0, 20)), Segment(prefabs, "Slope", new Vector3(0, 4, 20)) });
        manager.SetActive(true);
    }

    private static TrackSegment Segment(GameObject parent, string name, Vector3 end)
    {
        GameObject segmentObject = Child(parent, name);
        LinePath path = segmentObject.AddComponent<LinePath>();
        // The path runs from the segment's origin to end, and endAlignmentOffset is set to the
        // same point.
        Engine.Set(path, "points", new List<Vector3> { Vector3.zero, end });
        TrackSegment segment = segmentObject.AddComponent<TrackSegment>();
        segment.linePath = path;
        segment.endAlignmentOffset = end;
        // Both prefabs share ground as their start and end id, so either one's end matches either
        // one's start.
        Engine.Set(segment, "segmentId", "ground");
        Engine.Set(segment, "segmentEndId", "ground");
        return segment;
    }

    private static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        // Each root starts off and is listed, so LoadStartup can switch it on at the end.
        root.SetActive(false);
        roots.Add(root);
        return root;
    }

    /// <summary>The child of that name, made if there is none yet.</summary>
    private static GameObject Child(GameObject parent, string name)
    {
        // Only direct children are searched, and the first one with that name wins, so asking
        // twice for the same name gives the same object.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject.name == name)
            {
                return parent.transform.GetChild(i).gameObject;
            }
        }
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static T Screen<T>(GameObject manager, string name) where T : Component
    {
        return Child(manager, name).AddComponent<T>();
    }

    private static T Older<T>(GameObject screen) where T : Component
    {
        // The screen object is renamed after its component type, so it can be found by that name,
        // and it starts off.
        screen.name = typeof(T).Name;
        screen.SetActive(false);
        return screen.AddComponent<T>();
    }
}
