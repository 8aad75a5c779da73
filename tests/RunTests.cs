/*
 * Checks a run from start to finish: loading and unloading the in-game scene, the 3-2-1-GO
 * countdown, the runner moving along pooled track segments, the power-up bar, pregame boosts,
 * pause, restart, revive and both result screens. Each test drives the game with scripted steps
 * and timed waits, then reads the GameplayManager singleton, its state machine and saved player
 * data. Most tests start with StartRun from the shared base. The countdown test shows that a fresh
 * start stays in Stopped for three seconds before switching to GameStart, and the timed assertions
 * are measured from that point.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    private const string OVERLAY = "UIScreenManager/InGame/TextOverlay";
    private const string BAR = "UIScreenManager/InGame/SegmentedBarTimer";

    /// <summary>
    /// Read anew on each access because StopGame clears GameplayManager.Instance, so a held
    /// reference would go stale.
    /// </summary>
    private static GameplayStateMachine.GameState State { get { return GameplayManager.Instance.StateMachine.CurrentState; } }

    [Fact]
    public void StartingAGameLoadsTheInGameSceneAndStoppingItDestroysIt()
    {
        // StartGame creates the manager and shows InGame; StopGame removes the GameManager object
        // and returns to the main menu.
        Do("click ApplicationMain StartGame");
        Assert.NotNull(GameplayManager.Instance);
        Assert.True(Up("UIScreenManager/InGame"));
        Do("click ApplicationMain StopGame");
        Assert.Null(GameplayManager.Instance);
        Assert.Null(Engine.Find("GameManager"));
        Assert.True(Up("UIScreenManager/MainMenu"));
    }

    [Fact]
    public void TheOverlayCountsDownToGoThenTheRunStartsAndTheOverlayGoes()
    {
        Do("click ApplicationMain StartGame");
        // The overlay counts down one per second. At 3 s it reads GO! and the state has moved from
        // Stopped to GameStart, and about 3 s later the overlay is gone.
        Assert.Equal("3", Label(OVERLAY + "/textOverlay"));
        Assert.Equal(GameplayStateMachine.GameState.Stopped, State);
        Do("wait 1");
        Assert.Equal("2", Label(OVERLAY + "/textOverlay"));
        Do("wait 2");
        Assert.Equal("GO!", Label(OVERLAY + "/textOverlay"));
        Assert.Equal(GameplayStateMachine.GameState.GameStart, State);
        Do("wait 3.1");
        Assert.False(Up(OVERLAY));
    }

    [Fact]
    public void TheRunnerFollowsTheTrackIntoTheNextPathWhileTheRunGoesOn()
    {
        StartRun();
        LineRunner runner = Get<LineRunner>("GameManager/Runner");
        Do("wait 1");
        // The runner moves roughly 10 units a second: z is between 9 and 13 at 1 s, and at 2.5 s
        // it has passed one segment with SessionDistance at 25 ± 1.5.
        Assert.InRange(runner.transform.position.z, 9f, 13f);
        Assert.Equal(0, runner.GetPassedSegments());
        Do("wait 1.5");
        Assert.Equal(1, runner.GetPassedSegments());
        Assert.Equal(25, GameplayManager.Instance.SessionDistance, 1.5);
        // After StopGame the runner's position must not change over a further second.
        Do("click GameManager StopGame");
        Vector3 stopped = runner.transform.position;
        Do("wait 1");
        Assert.Equal(stopped, runner.transform.position);
    }

    [Fact]
    public void SegmentsAreJoinedEndToStartAheadOfTheRunner()
    {
        StartRun();
        Do("wait 5");
        // Collects the TrackSegment of every active object after 5 s. Four are live, and three
        // have a start within 0.01 of another's end, so every segment but the first is joined to
        // the one before it.
        TrackSegment[] track = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<TrackSegment>()).Where(s => s != null).ToArray();
        Assert.Equal(4, track.Length);
        Assert.Equal(3, track.Count(s => track.Any(o => Vector3.Distance(o.GetTransformedEndOffset(), s.GetTransformedStartOffset()) < 0.01f)));
    }

    [Fact]
    public void TheSegmentsARunPassesGoBackToThePoolAndAreTakenAgain()
    {
        StartRun();
        Do("wait 12");
        int passed = Get<LineRunner>("GameManager/Runner").GetPassedSegments();
        // Counts every segment under GameManager, live or stored. With at least 5 passed, fewer
        // than 4 + passed means stored segments were handed out again instead of one new segment
        // per passed one.
        int made = Engine.Objects.Count(o => o.GetComponent<TrackSegment>() != null && o.transform.parent.gameObject.name == "GameManager");
        Assert.True(passed >= 5);
        Assert.True(made < 4 + passed, made + " segments made for " + passed + " passed");
    }

    [Fact]
    public void ThePoolHandsBackAStoredObjectBeforeMakingANewOne()
    {
        Do("click ApplicationMain StartGame");
        SegmentPool pool = Get<SegmentPool>("GameManager");
        // Storing deactivates the object. The next request for the same name hands that object
        // back active and unparented. The request after that makes a new one because the store is
        // empty, and an unknown name gives null.
        GameObject first = pool.GetObject("segment", "Straight");
        pool.StoreObject("segment", first, 0);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.GetObject("segment", "Straight"));
        Assert.True(first.activeSelf);
        Assert.Null(first.transform.parent);
        Assert.NotSame(first, pool.GetObject("segment", "Straight"));
        Assert.Null(pool.GetObject("segment", "Loop"));
    }

    [Fact]
    public void SegmentNamesAreKeptOncePerIdAndTheNextIsOneOfThem()
    {
        // The duplicate Straight is kept once, so with only one name under ground all ten picks
        // return it.
        SegmentSelectionManager selection = new SegmentSelectionManager();
        selection.AddSegmentNames("ground", "Straight");
        selection.AddSegmentNames("ground", "Straight");
        selection.AddSegmentNames("water", "Bridge");
        Assert.All(Enumerable.Range(0, 10), i => Assert.Equal("Straight", selection.GetNextSegment("ground")));
        Assert.Equal("Bridge", selection.GetNextSegment("water"));
    }

    [Fact]
    public void APowerUpCountsDownOnTheBarWhichTurnsRedThenGoes()
    {
        StartRun();
        // A 10 s power-up fills ten bar segments. After 5 s five remain in orange, at 9 s they
        // turn red, and at 10 s the bar is gone.
        Do("click InGame BeginPowerUpCountDown 10 magnet", "wait 5");
        Assert.Equal(5, Enumerable.Range(0, 10).Count(i => Up(BAR + "/Segment" + i)));
        Assert.Equal("powerup_orange_meter", Get<UISprite>(BAR + "/Segment0").spriteName);
        Do("wait 4");
        Assert.Equal("powerup_red_meter", Get<UISprite>(BAR + "/Segment0").spriteName);
        Do("wait 1");
        Assert.False(Up(BAR));
    }

    [Fact]
    public void PregameBoostsWorkOnceAndOnlyBeforeGoAndTheBackKeyPausesTheRun()
    {
        // Stocks two start boosts and one score boost. Tsinelas clicked twice before GO spends
        // only one, leaves 1 on the label and puts SessionDistance at 250. The multiplier clicked
        // after GO is refused, so the score boost stays.
        Data.AddStartBoostPowerUp();
        Data.AddStartBoostPowerUp();
        Data.AddScoreBoostPowerUp();
        Do("click ApplicationMain StartGame", "click InGame ActivateTsinelas", "click InGame ActivateTsinelas");
        Assert.Equal(1, Data.StartBoostCount);
        Assert.Equal("1", Label("UIScreenManager/InGame/distanceBoosterAmount"));
        Assert.Equal(250, GameplayManager.Instance.SessionDistance);
        Do("wait 3.1", "click InGame ActivatePregameMultiplier");
        Assert.Equal(1, Data.ScoreBoostCount);
        // Back pauses the run and freezes the distance for a second; a second back resumes into
        // GameStart and hides the pause screen.
        Do("back");
        Assert.True(Up("UIScreenTransitionManager/UIPausedScreen"));
        Assert.Equal(GameplayStateMachine.GameState.Pause, State);
        int distance = GameplayManager.Instance.SessionDistance;
        Do("wait 1");
        Assert.Equal(distance, GameplayManager.Instance.SessionDistance);
        Do("back");
        Assert.Equal(GameplayStateMachine.GameState.GameStart, State);
        Assert.False(Up("UIScreenTransitionManager/UIPausedScreen"));
    }

    [Fact]
    public void ThePauseMenuRestartsTheRunAndEveryFifthRestartShowsAnInterstitialFirst()
    {
        StartRun();
        // StartRun counts as restart 1, so each pass raises restartCount to i. It resets the
        // distance and shows the countdown again, and the 3.1 s wait lets it finish before the
        // next pause.
        for (int i = 2; i <= 5; i++)
        {
            Do("back", "click UIPausedScreen RestartGame");
            Assert.Equal(i, GameplayManager.Instance.restartCount);
            Assert.Equal(0, GameplayManager.Instance.SessionDistance);
            Assert.Equal("3", Label(OVERLAY + "/textOverlay"));
            Do("wait 3.1");
        }
        // With restartCount at 5, this restart shows the interstitial blocker first and resets the
        // count to 1. After 0.1 s the blocker is gone and the new run sits in Stopped for its
        // countdown.
        Get<UIPausedScreen>("UIScreenTransitionManager/UIPausedScreen").RestartGame();
        Assert.True(Up("UIScreenManager/ScreenBlocker"));
        Assert.Equal(1, GameplayManager.Instance.restartCount);
        Do("wait 0.1");
        Assert.False(Up("UIScreenManager/ScreenBlocker"));
        Assert.Equal(GameplayStateMachine.GameState.Stopped, State);
        Do("click UIPausedScreen ReturnToMainMenu");
        Assert.True(Up("UIScreenTransitionManager/UIMainMenu"));
        Assert.False(Up("UIScreenManager/InGame"));
    }

    [Fact]
    public void ACrashBringsUpReviveWhichContinuesTheRunWithAHeart()
    {
        // The Revive screen comes up at once but its container only after 2.1 s. The button is
        // enabled because a heart is held, and reviving spends it, logs revive and returns to
        // GameStart.
        Data.AddHeartPowerUp();
        StartRun();
        Do("click GameManager StopGame");
        Assert.True(Up("UIScreenManager/Revive"));
        Assert.False(Up("UIScreenManager/Revive/container"));
        Assert.True(Get<UIButton>("UIScreenManager/Revive/reviveButton").isEnabled);
        Do("wait 2.1");
        Assert.True(Up("UIScreenManager/Revive/container"));
        Do("click Revive Revive");
        Assert.True(Up("UIScreenManager/InGame"));
        Assert.Equal(GameplayStateMachine.GameState.GameStart, State);
        Assert.Contains("revive", Events);
        Assert.Equal(0, Data.HeartCount);
    }

    [Fact]
    public void WithoutHeartsTheReviveCountdownRunsOutOnTheResultScreen()
    {
        StartRun();
        // With no hearts the button is disabled. After the heart purchase dialog is backed out,
        // the countdown runs on to the Result screen within 5.1 s.
        Do("click GameManager StopGame", "click Revive Revive", "wait 2.1");
        Assert.False(Get<UIButton>("UIScreenManager/Revive/reviveButton").isEnabled);
        Assert.True(Up("UIScreenManager/Revive"));
        Do("click Revive PurchaseHeart", "click MessageDialog Yes", "back", "wait 5.1");
        Assert.True(Up("UIScreenManager/Result"));
    }

    [Fact]
    public void TheOlderReviveScreenUsesAHeartAndTheRunGoesOn()
    {
        Data.AddHeartPowerUp();
        StartRun();
        // The older revive screen shows the held heart count, and reviving spends it, hides the
        // screen and resumes the run.
        Do("click GameManager StopGame", "click UIReviveScreen SetActive True", "wait 2.1");
        Assert.Equal("1", Label("UIScreenTransitionManager/UIReviveScreen/heartsLabel"));
        Do("click UIReviveScreen Revive");
        Assert.Equal(0, Data.HeartCount);
        Assert.False(Up("UIScreenTransitionManager/UIReviveScreen"));
        Assert.Equal(GameplayStateMachine.GameState.GameStart, State);
    }

    [Fact]
    public void ThePieTimerPausesForCoinOpportunitiesAndEndsOnTheOlderResults()
    {
        StartRun();
        Do("click GameManager StopGame", "click UIReviveScreen SetActive True");
        // The pie fill is hidden until 2.1 s. While coin opportunities is up the fill stays near
        // full, so the timer is paused. After back it falls to about half in 5 s, and it ends on
        // UIResultsScreen after 5.1 s more.
        string pie = "UIScreenTransitionManager/UIReviveScreen/display/PieTimer/fillSprite";
        Assert.False(Up(pie));
        Do("wait 2.1", "click UIReviveScreen BringUpCoinOpportunitiesScreen", "wait 5");
        Assert.True(Get<UISprite>(pie).fillAmount > 0.95f);
        Do("back", "wait 5");
        Assert.Equal(0.5f, Get<UISprite>(pie).fillAmount, 1);
        Do("wait 5.1");
        Assert.False(Up("UIScreenTransitionManager/UIReviveScreen"));
        Assert.True(Up("UIScreenTransitionManager/UIResultsScreen"));
    }

    [Fact]
    public void TheResultScreenReportsANewHighScorePostsItAndLogsTheRun()
    {
        StartRun();
        // 7.1 s matches the 2.1 s reveal plus the 5 s countdown seen in the revive tests. With no
        // earlier score the run is a high score and is posted to the leaderboard, each run figure
        // logs its lowest range, and Milage counts this run.
        Do("wait 2", "click GameManager StopGame", "wait 7.1");
        Assert.True(Up("UIScreenManager/Result"));
        Assert.Equal("True", Value("AttainedHighScore"));
        Assert.True(Up("UIScreenManager/Result/facebookButton"));
        Assert.Equal(GameplayManager.Instance.SessionTotalScore, LeaderboardsHandler.Instance.PlayerScore);
        Assert.Equal(new[] { "run-time-0-30s", "run-distance-0-500m", "run-coins-0-100" }, Events);
        Assert.Equal(1, Data.Milage);
        Do("click Facebook LoginFB", "click Result PostToFacebook");
        Assert.Single(Facebook.FBStandIn.Posts);
    }

    [Fact]
    public void ALowerScoreIsNoHighScoreAndARestartAfterThreeRunsShowsAnInterstitial()
    {
        // The stored 100000 beats the run's score. Milage starts at 3 and the run adds one, so the
        // restart shows the interstitial blocker and resets Milage to 0 before the next countdown.
        PlayerPrefs.SetInt("leaderboard_score", 100000);
        Data.AppendMilage(3);
        StartRun();
        Do("click GameManager StopGame", "wait 7.1");
        Assert.Equal("False", Value("AttainedHighScore"));
        Assert.False(Up("UIScreenManager/Result/facebookButton"));
        Get<ResultScreen>("UIScreenManager/Result").Restart();
        Assert.True(Up("UIScreenManager/ScreenBlocker"));
        Do("wait 0.1");
        Assert.Equal(0, Data.Milage);
        Assert.True(Up("UIScreenManager/InGame"));
        Assert.Equal("3", Label(OVERLAY + "/textOverlay"));
    }

    [Fact]
    public void TheOlderResultsAddTheRunsCoinsKeepTheHighScoreAndRestart()
    {
        StartRun();
        // The run is paused with 120 session coins before the older results screen opens. That
        // screen adds the coins to the saved count and saves the session score as the high score.
        // Its restart raises restartCount to 2.
        Do("wait 1", "set GameManager SessionCoins 120", "click GameManager PauseGame", "click UIScreenTransitionManager BringUpResultsScreen");
        Assert.Equal(120, Data.CoinsCount);
        Assert.Equal(GameplayManager.Instance.SessionTotalScore, Data.HighScore);
        Assert.True(Up("UIScreenTransitionManager/UIResultsScreen/newHighScoreDisplay"));
        Assert.Equal("120", Label("UIScreenTransitionManager/UIResultsScreen/coinsCollected"));
        Assert.False(Up("UIScreenManager/InGame"));
        Do("click UIResultsScreen RestartGame");
        Assert.False(Up("UIScreenTransitionManager/UIResultsScreen"));
        Assert.True(Up("UIScreenManager/InGame"));
        Assert.Equal(2, GameplayManager.Instance.restartCount);
    }
}
