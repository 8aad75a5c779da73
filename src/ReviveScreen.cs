/*
 * Offers a revive after the player fails, with a countdown that sends the player to the Result
 * screen when it runs out. The first time per run, Show delays revealing the content by two
 * seconds. OnEnable resets the countdown and enables the revive button from the heart count.
 * Update drains the timer only while the content is visible. Revive continues the game and sets
 * isRevived, and OnDisable spends hearts only when that flag is set.
 */
using UnityEngine;

public class ReviveScreen : UIScreenManager.UIScreen
{
    /// <summary>
    /// Countdown length in seconds, also used as the divisor for the fill fraction.
    /// </summary>
    [SerializeField] float reviveDuration = 5;
    [SerializeField] GameObject container;
    [SerializeField] UISprite fillTimer;
    [SerializeField] UIButton reviveButton;

    float duration;
    bool endDuration;
    bool isRevived;

    public override void Show()
    {
        base.Show();
        // With no GameplayManager, or once the delay has been used, the content shows at once.
        // Otherwise the flag is set and DelayShow reveals the content, which also holds back the
        // countdown.
        if (GameplayManager.Instance == null || GameplayManager.Instance.ShownReviveFlag)
        {
            container.SetActive(true);
        }
        else
        {
            GameplayManager.Instance.ShownReviveFlag = true;
            container.SetActive(false);
            StartCoroutine(DelayShow());
        }
    }
    System.Collections.IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(2.0f);
        container.SetActive(true);
    }

    private void OnEnable()
    {
        if (GameplayManager.Instance != null)
        {
            // The button is enabled while hearts are at least the restart count. Example: 2 hearts
            // with restartCount 2 gives 0, which enables it, while restartCount 3 disables it.
            reviveButton.isEnabled = GameData.Instance.HeartCount - GameplayManager.Instance.restartCount >= 0;
            UIDataManager.Instance.ChangeValue("RestartCount", GameplayManager.Instance.restartCount.ToString());
        }

        duration = reviveDuration;
        // True while the countdown runs. Update sets it false when time runs out, so Result is
        // shown only once.
        endDuration = true;
        isRevived = false;
    }

    private void Update()
    {
        // The activeInHierarchy check freezes the timer during the delayed reveal.
        if (endDuration && container.activeInHierarchy)
        {
            duration -= Time.deltaTime;
            if (duration < 0)
            {
                duration = 0;
                endDuration = false;
                UIScreenManager.Instance.Show("Result");
            }
            // Example: with 5 seconds total and 1.5 left, the fill is 0.3.
            fillTimer.fillAmount = duration / reviveDuration;
        }
    }

    public void PurchaseHeart()
    {
        // Buying a heart here does not re-evaluate the revive button, which is set only in
        // OnEnable.
        if (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.Heart))
        {
            GameData.Instance.AddHeartPowerUp();
            GameData.Instance.SubCoins(PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.Heart));
        }
        else
        {
            UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetYesNo("Not enough coins. Do you want to go to purchase more coins?", delegate ()
            {
                UIScreenManager.Instance.Show("PurchaseCoins");
            });
        }
    }

    public void Revive()
    {
        // This only checks that a heart exists. The heart is spent later in OnDisable, when InGame
        // replaces this screen.
        if (GameData.Instance.HeartCount > 0)
        {
            TSPlugin.Instance.LogEvent("revive", false);
            GameplayManager.Instance.StateMachine.ContinueGame();
            isRevived = true;
            UIScreenManager.Instance.Show("InGame");
        }
    }

    private void OnDisable()
    {
        if (isRevived)
        {
            // Passes restartCount minus one to UseHeartPowerUp; GameData defines what that
            // argument means.
            GameData.Instance.UseHeartPowerUp(GameplayManager.Instance.restartCount - 1);
        }
    }

    public override void OnBack()
    {
        // Back skips the revive and goes straight to Result.
        UIScreenManager.Instance.Show("Result");
    }
}
