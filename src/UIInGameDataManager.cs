using System;

/// <summary>The run's figures as the HUD shows them.</summary>
public class UIInGameDataManager
{
    private static UIInGameDataManager instance;

    public static UIInGameDataManager GetInstance()
    {
        if (instance == null)
        {
            instance = new UIInGameDataManager();
        }
        return instance;
    }

    /// <summary>Raised when the power-up on the HUD's timer runs out, for the run's power-ups to end.</summary>
    public event Action OnPowerUpExpired;

    public int DistanceTravelled { get { return GameplayManager.Instance.SessionDistance; } }
    public int GoldCollected { get { return GameplayManager.Instance.SessionCoins; } }
    public int Multiplier { get { return GameplayManager.Instance.Multiplier; } }
    public float MultiplierPercent { get { return GameplayManager.Instance.MultiplierPercent; } }

    public void PowerUpHasExpired()
    {
        if (OnPowerUpExpired != null)
        {
            OnPowerUpExpired();
        }
    }
}
