using UnityEngine;
using System.Collections;

/// <summary>The state of the run, beside GameplayManager on the GameManager object.</summary>
public class GameplayStateMachine : MonoBehaviour
{
    public enum GameState
    {
        Stopped,
        GameStart,
        Pause
    }

    private static readonly string[] COUNTDOWN = { "3", "2", "1" };

    private GameplayManager manager;

    public GameState CurrentState { get; private set; }

    private void Awake()
    {
        manager = GetComponent<GameplayManager>();
    }

    /// <summary>3, 2 and 1 on the HUD's overlay, a second each, then GO! and the run.</summary>
    private IEnumerator Countdown()
    {
        CurrentState = GameState.Stopped;
        manager.Runner.Pause();
        foreach (string text in COUNTDOWN)
        {
            manager.Hud.SetOverlayText(text);
            yield return new WaitForSeconds(1f);
        }
        manager.Hud.SetOverlayText("GO!");
        CurrentState = GameState.GameStart;
        manager.Runner.Resume();
    }

    public void PauseGame()
    {
        CurrentState = GameState.Pause;
        manager.Runner.Pause();
    }

    public void ResumeGame()
    {
        CurrentState = GameState.GameStart;
        manager.Runner.Resume();
    }

    /// <summary>A new run: figures and flags reset, then the countdown.</summary>
    public void RestartGame()
    {
        manager.ResetRun();
        manager.Hud.RestartUI();
        StopCoroutine("Countdown");
        StartCoroutine("Countdown");
    }

    /// <summary>After a revive the run goes on, and the next revive costs one heart more.</summary>
    public void ContinueGame()
    {
        manager.restartCount++;
        ResumeGame();
    }

    /// <summary>The runner has crashed: the run stops and the revive screen comes up.</summary>
    public void StopGame()
    {
        CurrentState = GameState.Stopped;
        manager.Runner.Pause();
        UIScreenManager.Instance.Show("Revive");
    }
}
