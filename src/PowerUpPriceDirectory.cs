/*
 * Holds coin prices for shop items as static values. The three pre-game power-up prices are
 * private and are read only through GetPriceForPowerUp. The one-time item prices and the
 * three-entry upgrade price arrays are public static fields that callers read directly.
 */
using UnityEngine;

public class PowerUpPriceDirectory {
    private static int heartPrice = 500; 
    private static int distanceBoostPrice = 1000;
    private static int multiplierBoostPrice = 2500;
	public static int DoubleJumpPrice = 50000;
	public static int SlowTimePrice = 80000;
	public static int PowerUpExtenderPrice = 30000;
	public static int ScoringMachinePrice = 30000;
	
	/// <summary>
	/// Each upgrade price array has exactly three entries, so valid indexes are 0 to 2.
	/// </summary>
	public static int[] itemSpawnRateUpgradePrice = new int[3] {10000, 20000, 40000};
	public static int[] agilaDurationUpgradePrice = new int[3] {5000, 10000, 20000};
	public static int[] piggyBankUpgradePrice = new int[3] {5000, 10000, 20000};
	public static int[] doubleScoreUpgradePrice = new int[3] {5000, 10000, 20000};
	public static int[] gravityShoesUpgradePrice = new int[3] {5000, 10000, 20000};

    public enum PreGamePowerUpType {
        Heart,
        DistanceBoost,
        MultiplierBoost
    }

    /// <summary>
    /// Maps a pre-game type to its coin price, so Heart gives 500. Any value outside the three enum
    /// members falls through to 0.
    /// </summary>
    public static int GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType powUpType) {
        switch (powUpType) {
            case PowerUpPriceDirectory.PreGamePowerUpType.Heart:
                return heartPrice;
            case PowerUpPriceDirectory.PreGamePowerUpType.DistanceBoost:
                return distanceBoostPrice;
            case PowerUpPriceDirectory.PreGamePowerUpType.MultiplierBoost:
                return multiplierBoostPrice;
            default:
                return 0;
        }

    }
}
