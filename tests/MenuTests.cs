/*
 * Drives the menus through GameTest's typed commands (clicks, the back key, the network switch,
 * waits, drags and mouse presses), then checks labels, which objects are active, saved prefs and
 * GameData. Paths that start with OLD reach the older screens under UIScreenTransitionManager, and
 * other paths reach the newer screens under UIScreenManager. Each test starts from the startup
 * scene that GameTest loads, so any coins or unlocks a test needs are added through Data first.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Path prefix for the older screens; the newer screens sit under UIScreenManager.
    /// </summary>
    private const string OLD = "UIScreenTransitionManager/";
    /// <summary>
    /// The newer MessageDialog's text label, read by several tests to check which message came up.
    /// </summary>
    private const string DIALOG = "UIScreenManager/MessageDialog/messageLabel";

    [Fact]
    public void TheMainMenuShowsTheTutorialOnFirstPlayThenStartsRunsDirectly()
    {
        // Coins and high score are set before the menu opens, so the labels show whether the menu
        // reads them when it is shown.
        Data.AddCoins(300);
        Data.HighScore = 42;
        Do("click UIScreenTransitionManager GoToMainMenu");
        Assert.Equal("42", Label(OLD + "UIMainMenu/careerHighScore"));
        Assert.Equal("300", Label(OLD + "UIMainMenu/goldCoins"));
        // The first start opens the tutorial instead of a run; closing it stores hasplayedtutorial
        // as 1, shows InGame and hides the menu.
        Do("click UIMainMenu StartGame");
        Assert.True(Up(OLD + "UITutorial"));
        Do("click UITutorial CloseTutorial");
        Assert.Equal(1, PlayerPrefs.GetInt("hasplayedtutorial"));
        Assert.True(Up("UIScreenManager/InGame"));
        Assert.False(Up(OLD + "UIMainMenu"));
        // Kept to prove that the second start makes a new GameplayManager rather than reusing the
        // first.
        GameplayManager first = GameplayManager.Instance;
        // With hasplayedtutorial set, this start skips UITutorial.
        Do("click UIMainMenu StartGame");
        Assert.False(Up(OLD + "UITutorial"));
        Assert.NotSame(first, GameplayManager.Instance);
        Assert.NotNull(GameplayManager.Instance);
    }

    [Fact]
    public void TheMainMenuNeedsTheInternetForCoinOffersAndItsBackKeyQuits()
    {
        // With the network off, the coin offers screen stays closed and the error label shows
        // instead.
        Do("click UIScreenTransitionManager GoToMainMenu", "net off", "click UIMainMenu GoToCoinOpportunitiesScreen");
        Assert.Equal("You have no internet connection.", Label(OLD + "UIErrorMessage/label"));
        Assert.False(Up(OLD + "UICoinOpportunities"));
        // The first back only closes the error, so no quit is requested.
        Do("back");
        Assert.False(Up(OLD + "UIErrorMessage"));
        Assert.False(Engine.QuitRequested);
        // Online, the coin offers screen opens: one back leaves it, and the second back, from the
        // main menu, requests the quit.
        Do("net on", "click UIMainMenu GoToCoinOpportunitiesScreen", "back", "back");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheOlderTutorialSwipesBetweenPagesAndFromItsButtonStartsNoGame()
    {
        string camera = OLD + "UITutorial/cameraObject";
        // A drag of -80 moves the tutorial camera one page on, to x 1000 after a one-second wait,
        // and lights Page2's indicator.
        Do("click UISettingsScreen GoToTutorial", "drag UITutorialSwiper -80", "wait 1");
        Assert.Equal(1000f, At(camera).transform.localPosition.x, 1);
        Assert.Equal(new Color(255, 255, 0), Get<UISprite>(OLD + "UITutorial/Page2/Indicator").color);
        // A drag of 30 leaves the camera on page 2, so a short drag turns no page; the drag of 80
        // after it brings the camera back to 0.
        Do("drag UITutorialSwiper 30", "wait 1");
        Assert.Equal(1000f, At(camera).transform.localPosition.x, 1);
        Do("drag UITutorialSwiper 80", "wait 1");
        Assert.Equal(0f, At(camera).transform.localPosition.x, 1);
        // Opened from settings, the tutorial starts no run when it closes, so
        // GameplayManager.Instance stays null.
        Do("click UITutorial CloseTutorial");
        Assert.False(Up(OLD + "UITutorial"));
        Assert.Null(GameplayManager.Instance);
    }

    [Fact]
    public void TheTutorialScreenPagesThroughAndFiredFromStartItsBackStartsTheGame()
    {
        Do("click Tutorial FiredFromStart");
        Assert.True(Up("UIScreenManager/Tutorial/Page1"));
        // Page3 is the last page: the third NextPage leaves it showing, the next button hides and
        // the back button shows.
        Do("click Tutorial NextPage", "click Tutorial NextPage", "click Tutorial NextPage");
        Assert.True(Up("UIScreenManager/Tutorial/Page3"));
        Assert.False(Up("UIScreenManager/Tutorial/Page2"));
        Assert.False(Up("UIScreenManager/Tutorial/nextButton"));
        Assert.True(Up("UIScreenManager/Tutorial/backButton"));
        // Because the tutorial was opened with FiredFromStart, back starts a game instead of
        // returning to a menu.
        Do("back");
        Assert.NotNull(GameplayManager.Instance);
        Assert.True(Up("UIScreenManager/InGame"));
        Assert.False(Up("UIScreenManager/Tutorial"));
    }

    [Fact]
    public void TheShopSellsBoostsOnlyForEnoughCoins()
    {
        // With no coins the head start is refused with a prompt, and Yes on that prompt opens
        // PurchaseCoins.
        Do("click Shop BuyHeadStart");
        Assert.Equal("Not enough coins. Do you want to go to purchase more coins?", Label(DIALOG));
        Do("click MessageDialog Yes");
        Assert.True(Up("UIScreenManager/PurchaseCoins"));
        // 4000 coins pay for the three boosts exactly, leaving 0, and each purchase logs one
        // analytics event, in purchase order.
        Data.AddCoins(4000);
        Do("click Shop BuyHeadStart", "click Shop BuyMultiplierBooster", "click Shop BuyHeart");
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { Data.StartBoostCount, Data.ScoreBoostCount, Data.HeartCount, Data.CoinsCount });
        Assert.Equal(new[] { "purchase-headstart", "purchase-multiplier-boost", "purchase-heart" }, Events);
    }

    [Fact]
    public void UpgradesClimbThreeLevelsToMaxedOut()
    {
        // 70000 coins cover all three levels: after the first level the next price reads 20000,
        // and after the third the coins are spent to 0 and the price reads MAXED OUT.
        Data.AddCoins(70000);
        Do("click Shop ItemSpawnerUpgrade");
        Assert.Equal("20000", Value("ItemSpawnerUpgradePrice"));
        Do("click Shop ItemSpawnerUpgrade", "click Shop ItemSpawnerUpgrade");
        Assert.Equal("MAXED OUT", Value("ItemSpawnerUpgradePrice"));
        Assert.Equal(3, Data.ItemSpawnRateUpgrade);
        Assert.Equal(0, Data.CoinsCount);
        // A fourth click at level 3 neither raises the level nor opens a dialog.
        Do("click Shop ItemSpawnerUpgrade");
        Assert.Equal(3, Data.ItemSpawnRateUpgrade);
        Assert.False(Up("UIScreenManager/MessageDialog"));
    }

    [Fact]
    public void AbilitiesAreBoughtOnceThenEquippedAndUnequippedButNotOnALockedSkin()
    {
        Data.AddCoins(50000);
        // The first click spends all 50000 coins on the ability, and its value reads False|EQUIP
        // until it is equipped.
        Do("click Shop BuyDoubleJump");
        Assert.True(Data.HasDoubleJump());
        Assert.Equal("False|EQUIP", Value("DoubleJumpPrice"));
        // Each later click toggles: the second equips DoubleJump and the third sets the skill back
        // to None.
        Do("click Shop BuyDoubleJump");
        Assert.Equal("True|UNEQUIP", Value("DoubleJumpPrice"));
        Assert.True(Data.EquipedSkill("DoubleJump"));
        Do("click Shop BuyDoubleJump");
        Assert.True(Data.EquipedSkill("None"));
        Assert.Equal(0, Data.CoinsCount);
        // With skin 1 selected the click is refused with a message, and the skill stays None.
        Data.SkinIndex = 1;
        Do("click Shop BuyDoubleJump");
        Assert.Equal("Current selected character cannot be assigned a skill.", Label(DIALOG));
        Assert.True(Data.EquipedSkill("None"));
    }

    [Fact]
    public void TheOlderShopsPowerUpButtonsBuyWithCoinsAndDoubleJumpIsGranted()
    {
        string shop = OLD + "UIShoppingScreen/";
        Do("click UIScreenTransitionManager GoToShoppingScreen");
        // The older shop prices the heart at 500; with no coins the purchase shows an error.
        Assert.Equal("500", Label(shop + "HeartButton/powerUpLabel"));
        Do("click HeartButton Purchase");
        Assert.Equal("You don't have enough coins!", Label(OLD + "UIErrorMessage/label"));
        // 50500 is the 500 heart plus the 50000 double jump, so both purchases end at 0 coins.
        Data.AddCoins(50500);
        Do("click HeartButton Purchase", "click UIShoppingScreen PurchaseDoubleJump");
        Assert.Equal("YOU HAVE: 1", Label(shop + "heartLabel"));
        Assert.Equal("PURCHASED", Label(shop + "doubleJumpLabel"));
        Assert.True(Data.HasDoubleJump());
        Assert.Equal(0, Data.CoinsCount);
    }

    [Fact]
    public void SettingsKeepTheVolumesAndOfferGlobeOnlyOnline()
    {
        Do("click UIScreenManager Show Settings");
        // The slider is set directly because the click only calls ChangeMusicVolume; the handler
        // must store the value under music_volume and apply it to the music source.
        Get<UISlider>("UIScreenManager/Settings/musicSlider").value = 0.25f;
        Do("click Settings ChangeMusicVolume");
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("music_volume"));
        Assert.Equal(0.25f, Get<AudioSource>("SoundManager/musicSource").volume);
        // Offline, the Globe sub-screen stays closed and a dialog shows instead.
        Do("net off", "click Settings ShowGlobeSubScreen");
        Assert.Equal("You have no internet connection", Label(DIALOG));
        Assert.False(Up("UIScreenManager/Settings/globeSubScreen"));
        // Back closes the dialog; online the Globe sub-screen opens, and back returns to the main
        // sub-screen, then a second back returns to MainMenu.
        Do("back", "net on", "click Settings ShowGlobeSubScreen", "back");
        Assert.True(Up("UIScreenManager/Settings/mainSubScreen"));
        Do("back");
        Assert.True(Up("UIScreenManager/MainMenu"));
    }

    [Fact]
    public void TheOlderSettingsCloseBackToTheMainMenuOrToThePauseMenu()
    {
        // Settings opened from the main menu return to UIMainMenu on back.
        Do("click UIScreenTransitionManager GoToMainMenu", "click UIMainMenu GoToSettings", "back");
        Assert.False(Up(OLD + "UISettingsScreen"));
        Assert.True(Up(OLD + "UIMainMenu"));
        StartRun();
        // During a run, back brings up UIPausedScreen; settings opened from it hide it, and
        // CloseSettings shows it again.
        Do("back", "click UIPausedScreen BringUpSettings");
        Assert.False(Up(OLD + "UIPausedScreen"));
        Do("click UISettingsScreen CloseSettings");
        Assert.True(Up(OLD + "UIPausedScreen"));
        // Offline, Globe sign-in shows the error and no payment pop-up.
        Do("net off", "click UISettingsScreen AuthenticateWithGlobe");
        Assert.Equal("You have no internet connection", Label(OLD + "UIErrorMessage/label"));
        Assert.False(Up(OLD + "UIGlobePaymentPopUp"));
    }

    [Fact]
    public void CreditsCloseWithTheBackKey()
    {
        // The older credits close on back, and the newer credits sub-screen returns to the main
        // sub-screen.
        Do("click UISettingsScreen GoToCredits", "back");
        Assert.False(Up(OLD + "UICreditsScreen"));
        Do("click UIScreenManager Show Settings", "click Settings ShowCreditsSubScreen");
        Assert.True(Up("UIScreenManager/Settings/creditsSubScreen"));
        Do("back");
        Assert.True(Up("UIScreenManager/Settings/mainSubScreen"));
    }

    [Fact]
    public void TheSkinToggleSelectsOnlyUnlockedSkins()
    {
        // With no other skin unlocked, the toggle stays on skin 0 and shows the prompt and the
        // lock icon.
        Do("click ToggleSkinButton Toggle");
        Assert.True(Up("ToggleSkinButton/prompt"));
        Assert.True(Get<UISprite>("ToggleSkinButton/lockIcon").enabled);
        Assert.Equal(0, Data.SkinIndex);
        // Once skin 2 is unlocked, one toggle goes from 0 straight to 2, passing over skin 1, sets
        // the Supreme material and hides the prompt.
        Data.AddUnlockedSkin(2);
        Do("click ToggleSkinButton Toggle");
        Assert.Equal(2, Data.SkinIndex);
        Assert.Equal("Supreme", Get<Renderer>("ToggleSkinButton/skinRenderer").material.name);
        Assert.False(Up("ToggleSkinButton/prompt"));
    }

    [Fact]
    public void TheBackgroundToggleShowsOnlyUnlockedBackgrounds()
    {
        // With only the first background unlocked, the toggle shows the prompt and keeps the city
        // background.
        Do("click ToggleBackgroundButton Toggle");
        Assert.True(Up("ToggleBackgroundButton/prompt"));
        Assert.True(Up("ToggleBackgroundButton/CityBackground"));
        Data.AddUnlockedBackground(1);
        // After two toggles with background 1 unlocked, index 1 and NightBackground show in place
        // of the city.
        Do("click ToggleBackgroundButton Toggle", "click ToggleBackgroundButton Toggle");
        Assert.Equal(1, Data.BackgroundIndex);
        Assert.True(Up("ToggleBackgroundButton/NightBackground"));
        Assert.False(Up("ToggleBackgroundButton/CityBackground"));
    }

    [Fact]
    public void TheSlideControlFollowsTheRightMouseButton()
    {
        // Button 0 leaves the slider at zero; only button 1 moves it to the mouse position 40, 50.
        Do("mouse 0 40 50");
        Assert.Equal(Vector3.zero, At("SlideControl/sliderTransform").transform.localPosition);
        Do("mouse 1 40 50");
        Assert.Equal(new Vector3(40, 50, 0), At("SlideControl/sliderTransform").transform.localPosition);
    }

    [Fact]
    public void TheSessionTimeGrowsWhileTheGameRuns()
    {
        float before = Data.SessionTime;
        // A two-second wait adds 2 seconds of session time, compared to two decimal places.
        Do("wait 2");
        Assert.Equal(2f, Data.SessionTime - before, 2);
    }

    [Fact]
    public void TheMessageDialogRunsItsActionOnlyOnYes()
    {
        // The dialog is driven directly: No and back each close it without running the action, and
        // only Yes runs it, once.
        MessageDialogScreen dialog = UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog");
        int yes = 0;
        // A yes/no dialog hides the ok button.
        dialog.SetYesNo("Sure?", () => yes++);
        Assert.False(Up("UIScreenManager/MessageDialog/okButton"));
        Do("click MessageDialog No");
        dialog.SetYesNo("Sure?", () => yes++);
        Do("back");
        Assert.Equal(0, yes);
        Assert.False(Up("UIScreenManager/MessageDialog"));
        dialog.SetYesNo("Sure?", () => yes++);
        Do("click MessageDialog Yes");
        Assert.Equal(1, yes);
        // SetOk hides the yes button; Ok closes the dialog and leaves the main menu showing.
        dialog.SetOk("Done");
        Assert.False(Up("UIScreenManager/MessageDialog/yesButton"));
        Do("click MessageDialog Ok");
        Assert.False(Up("UIScreenManager/MessageDialog"));
        Assert.True(Up("UIScreenManager/MainMenu"));
    }

    [Fact]
    public void TheScreenBlockerStandsOverTheScreenAndTakesNoBackKey()
    {
        // While ScreenBlocker is up, back changes nothing, so both it and the shop stay active;
        // once it is hidden, back leaves the shop for MainMenu.
        Do("click UIScreenManager Show Shop", "click UIScreenManager Show ScreenBlocker", "back");
        Assert.True(Up("UIScreenManager/ScreenBlocker"));
        Assert.True(Up("UIScreenManager/Shop"));
        Do("click UIScreenManager Hide ScreenBlocker", "back");
        Assert.True(Up("UIScreenManager/MainMenu"));
    }

    [Fact]
    public void TheBackKeyTakesEachNewerScreenWhereItShould()
    {
        // Back on the main menu leaves it showing.
        Do("back");
        Assert.True(Up("UIScreenManager/MainMenu"));
        // Back from PurchaseCoins returns to the Shop that opened it.
        Do("click UIScreenManager Show Shop", "click UIScreenManager Show PurchaseCoins", "back");
        Assert.True(Up("UIScreenManager/Shop"));
        StartRun();
        // The first back after StopGame still leaves Result showing; the next back goes to
        // MainMenu and ends the run, so GameplayManager.Instance becomes null.
        Do("click GameManager StopGame", "back");
        Assert.True(Up("UIScreenManager/Result"));
        Do("back");
        Assert.True(Up("UIScreenManager/MainMenu"));
        Assert.Null(GameplayManager.Instance);
    }

    [Fact]
    public void TheBackKeyTakesEachOlderScreenWhereItShould()
    {
        // Back from the older shop hides it and shows UIMainMenu.
        Do("click UIScreenTransitionManager GoToShoppingScreen", "back");
        Assert.True(Up(OLD + "UIMainMenu"));
        Assert.False(Up(OLD + "UIShoppingScreen"));
        StartRun();
        // Back on the revive screen moves on to UIResultsScreen; a further back, with a short
        // wait, returns to UIMainMenu.
        Do("click UIReviveScreen SetActive True", "back");
        Assert.False(Up(OLD + "UIReviveScreen"));
        Assert.True(Up(OLD + "UIResultsScreen"));
        Do("back", "wait 0.1");
        Assert.False(Up(OLD + "UIResultsScreen"));
        Assert.True(Up(OLD + "UIMainMenu"));
    }
}
