/*
 * Logs each posted score and keeps the highest one in PlayerPrefs; the single instance is created
 * on first access to Instance.
 */
using UnityEngine;

/// <summary>Reports scores to the leaderboard; the player's best reported score is kept in PlayerPrefs.</summary>
public class LeaderboardsHandler
{
    private static LeaderboardsHandler instance;

    public static LeaderboardsHandler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LeaderboardsHandler();
            }
            return instance;
        }
    }

    public int PlayerScore
    {
        // A missing key reads as 0, so only a first score above 0 is stored.
        get { return PlayerPrefs.GetInt("leaderboard_score"); }
    }

    public void PostScore(int score)
    {
        Debug.Log("Leaderboard: score " + score + " posted");
        if (score > PlayerScore)
        {
            PlayerPrefs.SetInt("leaderboard_score", score);
        }
    }
}
