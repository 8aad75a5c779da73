/*
 * Shows the end-of-run result and records it once per run. On enable it compares the session score
 * with the leaderboard's player score, flags a new high score, toggles the Facebook share button,
 * advances the mileage counter, posts the score and logs time, distance and coin analytics. The
 * buttons then return to the main menu or restart the run, and a restart plays an interstitial
 * once mileage passes a threshold.
 */
using UnityEngine;
using TSFacebookUnity;

using Source.EventLogger;

public class ResultScreen : UIScreenManager.UIScreen
{
    [SerializeField] GameObject facebookButton;

    private void OnEnable()
    {
        // All steps share one try block, so an exception at any step skips the rest and is only
        // logged.
        try
        {
            // ShownResultFlag stops this work from repeating while it stays set. It is set before
            // any scoring, so a later failure still counts as shown.
            if (GameplayManager.Instance.ShownResultFlag)
            {
                return;
            }
            GameplayManager.Instance.ShownResultFlag = true;

            GameData gameData = GameData.Instance;
            int sessionScore = GameplayManager.Instance.SessionTotalScore;
            int highestScore = LeaderboardsHandler.Instance.PlayerScore;

            // The comparison is strictly greater, so tying the stored score is not a new high
            // score. Example: 1200 against 1200 takes the else branch and hides the share button.
            if (sessionScore > highestScore)
            {
                gameData.SetYesHighScoreToPost();
                UIDataManager.Instance.ChangeValue("AttainedHighScore", true.ToString());
                if (!facebookButton.activeInHierarchy)
                {
                    facebookButton.SetActive(true);
                }
            }
            else
            {
                UIDataManager.Instance.ChangeValue("AttainedHighScore", false.ToString());
                facebookButton.SetActive(false);
            }

            // Adds one per finished run. Restart compares this count against the interstitial
            // threshold.
            gameData.AppendMilage(1);

            LeaderboardsHandler.Instance.PostScore(sessionScore);

            UpdateAnalytics();
        }
        catch (System.Exception)
        {
            Debug.Log("Error updating results on enable.");
        }
    }

    private void UpdateAnalytics()
    {
        var gameplayManager = GameplayManager.Instance; //buffer reference so I don't need to call singleton often

        int sessionCoins    = gameplayManager.SessionCoins;
        int sessionDistance = gameplayManager.SessionDistance;
        // The int cast truncates the run time before it is logged and printed.
        int timeSpent       = (int)TSManilaRush.runTimer;

        //Refactored Logging
        IResultEventComputer computer;

        // Each metric gets its own IResultEventComputer implementation, called through the same
        // LogEvent method.
        computer 
            = new TimeEventComputer();
            computer.LogEvent(timeSpent);

        computer 
            = new DistanceEventComputer();
            computer.LogEvent(sessionDistance);

        computer
            = new CoinEventComputer();
            computer.LogEvent(sessionCoins);

        //Debug Logs
        Debug.Log("Total Run Time: " + timeSpent);

        //Reset Timer for next Gameplay Session
        TSManilaRush.runTimer = 0;

        Debug.Log("UpdateAnalytics()");
    }

    public void MainMenu()
    {
        ApplicationMain.Instance.StopGame();
    }

    public void Restart()
    {
        // Past the threshold, the restart waits for the interstitial callback, which also resets
        // mileage. Otherwise the game restarts at once and mileage keeps growing.
        if (GameData.Instance.Milage > ChartboostHandler.MILAGE_THRESHOLD)
        {
            ChartboostHandler.showInterstitial(delegate ()
            {
                UIScreenManager.Instance.Show("InGame");
                GameplayManager.Instance.StateMachine.RestartGame();
                GameData.Instance.ResetMilage();
            });
        }
        else
        {
            UIScreenManager.Instance.Show("InGame");
            GameplayManager.Instance.StateMachine.RestartGame();
        }
    }

    public void PostToFacebook()
    {
        FacebookObjectAdapter.Instance.PostToWall();
    }

    public override void OnBack()
    {
        // Back ends the game, the same as the MainMenu button.
        ApplicationMain.Instance.StopGame();
    }
}
