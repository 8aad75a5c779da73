/*
 * Every figure is read from and written to PlayerPrefs on each access, and nothing is cached in
 * the object, which is made the first time Instance is read. Counters go through Change, which
 * saves at once; the plain property setters and the flag setters write without saving. Unlocked
 * skins and backgrounds are each kept as a comma-separated list in one string.
 */
using UnityEngine;
using System.Linq;

/// <summary>The player's progress, kept in PlayerPrefs.</summary>
public class GameData
{
    /// <summary>
    /// Upgrade levels stop at 3, so each one runs from 0 to 3.
    /// </summary>
    private const int MAX_UPGRADE = 3;

    private static GameData instance;

    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    /// <summary>Seconds the game has been running.</summary>
    public float SessionTime { get; set; }

    /// <summary>
    /// A key never written reads 0, so a new player starts with no coins, hearts or boosts.
    /// </summary>
    public int CoinsCount { get { return PlayerPrefs.GetInt("coins"); } }
    public int HeartCount { get { return PlayerPrefs.GetInt("hearts"); } }
    public int StartBoostCount { get { return PlayerPrefs.GetInt("start_boosts"); } }
    public int ScoreBoostCount { get { return PlayerPrefs.GetInt("score_boosts"); } }
    public int Milage { get { return PlayerPrefs.GetInt("milage"); } }

    public int HighScore
    {
        get { return PlayerPrefs.GetInt("high_score"); }
        set { PlayerPrefs.SetInt("high_score", value); }
    }

    public int SkinIndex
    {
        get { return PlayerPrefs.GetInt("skin_index"); }
        set { PlayerPrefs.SetInt("skin_index", value); }
    }

    public int BackgroundIndex
    {
        get { return PlayerPrefs.GetInt("background_index"); }
        set { PlayerPrefs.SetInt("background_index", value); }
    }

    public void AddCoins(int amount) { Change("coins", amount); }
    public void SubCoins(int amount) { Change("coins", -amount); }
    public void AddHeartPowerUp() { Change("hearts", 1); }
    /// <summary>
    /// Subtracts the whole count in one write.
    /// </summary>
    public void UseHeartPowerUp(int count) { Change("hearts", -count); }
    public void AddStartBoostPowerUp() { Change("start_boosts", 1); }
    public void UseStartBoostPowerUp() { Change("start_boosts", -1); }
    public void AddScoreBoostPowerUp() { Change("score_boosts", 1); }
    public void UseScoreBoostPowerUp() { Change("score_boosts", -1); }
    /// <summary>
    /// Adds runs to the stored milage; ResetMilage below sets it to 0 without saving.
    /// </summary>
    public void AppendMilage(int runs) { Change("milage", runs); }
    public void ResetMilage() { PlayerPrefs.SetInt("milage", 0); }

    /// <summary>A new high score waits to be posted to the leaderboard.</summary>
    public void SetYesHighScoreToPost() { PlayerPrefs.SetInt("high_score_to_post", 1); }

    public int ItemSpawnRateUpgrade { get { return PlayerPrefs.GetInt("item_spawn_rate_upgrade"); } }
    public int AgilaDurationUpgrade { get { return PlayerPrefs.GetInt("agila_duration_upgrade"); } }
    public int PiggyBankDurationUpgrade { get { return PlayerPrefs.GetInt("piggy_bank_duration_upgrade"); } }
    public int DoubleScoreDurationUpgrade { get { return PlayerPrefs.GetInt("double_score_duration_upgrade"); } }
    public int GravityShoesDurationUpgrade { get { return PlayerPrefs.GetInt("gravity_shoes_duration_upgrade"); } }
    public void UpgradeItemSpawnRate() { Upgrade("item_spawn_rate_upgrade"); }
    public void UpgradeAgilaDuration() { Upgrade("agila_duration_upgrade"); }
    public void UpgradePiggyBankDuration() { Upgrade("piggy_bank_duration_upgrade"); }
    public void UpgradeDoubleScoreDuration() { Upgrade("double_score_duration_upgrade"); }
    public void UpgradeGravityShoesDuration() { Upgrade("gravity_shoes_duration_upgrade"); }

    /// <summary>
    /// A perk counts as owned only when its key holds exactly 1.
    /// </summary>
    public bool HasDoubleJump() { return PlayerPrefs.GetInt("DoubleJump") == 1; }
    public bool HasSlowTime() { return PlayerPrefs.GetInt("SlowTime") == 1; }
    public bool HasPowerUpExtender() { return PlayerPrefs.GetInt("PowerUpExtender") == 1; }
    public bool HasScoringMachine() { return PlayerPrefs.GetInt("ScoringMachine") == 1; }
    public void SetDoubleJump() { PlayerPrefs.SetInt("DoubleJump", 1); }
    public void SetSlowTime() { PlayerPrefs.SetInt("SlowTime", 1); }
    public void SetPowerUpExtender() { PlayerPrefs.SetInt("PowerUpExtender", 1); }
    public void SetScoringMachine() { PlayerPrefs.SetInt("ScoringMachine", 1); }

    /// <summary>The equipped skill, "None" at first.</summary>
    public void SetSkill(string skill) { PlayerPrefs.SetString("skill", skill); }
    /// <summary>
    /// A skill never set reads as None, so EquipedSkill("None") is true for a new player.
    /// </summary>
    public bool EquipedSkill(string skill) { return PlayerPrefs.GetString("skill", "None") == skill; }

    /// <summary>The characters that a package unlocks (skins 1 and 2) take no skill.</summary>
    public bool IsLockedSkill() { return SkinIndex == 1 || SkinIndex == 2; }

    public int[] UnlockedSkins { get { return List("unlocked_skins"); } }
    public int[] UnlockedBackgrounds { get { return List("unlocked_backgrounds"); } }
    public bool IsSkinUnlocked(int skin) { return UnlockedSkins.Contains(skin); }
    public void AddUnlockedSkin(int skin) { AddToList("unlocked_skins", skin); }
    public void AddUnlockedBackground(int background) { AddToList("unlocked_backgrounds", background); }

    /// <summary>
    /// Reads, adds and writes back, then saves: AddCoins(50) on a stored 120 leaves 170.
    /// </summary>
    private static void Change(string key, int amount)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
        PlayerPrefs.Save();
    }

    private static void Upgrade(string key)
    {
        // At level 3 nothing changes and nothing is saved; below 3 the level goes up by one and is
        // saved.
        if (PlayerPrefs.GetInt(key) < MAX_UPGRADE)
        {
            Change(key, 1);
        }
    }

    /// <summary>Skin 0 and background 0 are unlocked from the start.</summary>
    private static int[] List(string key)
    {
        // An unset key reads as "0", and AddToList appends to that string, so index 0 stays in the
        // list. A stored "0,2" gives 0 and 2; an entry that is not a number makes int.Parse throw.
        return PlayerPrefs.GetString(key, "0").Split(',').Select(int.Parse).ToArray();
    }

    private static void AddToList(string key, int value)
    {
        // A value already listed is skipped; otherwise it is appended after a comma.
        // AddUnlockedSkin(2) turns the default into "0,2", and a second call leaves it unchanged.
        if (!List(key).Contains(value))
        {
            PlayerPrefs.SetString(key, PlayerPrefs.GetString(key, "0") + "," + value);
            PlayerPrefs.Save();
        }
    }
}
