using UnityEngine;

/// <summary>Starts and stops runs for the newer screens.</summary>
public class ApplicationMain : MonoBehaviour
{
    /// <summary>The player did something in a menu, so leaving it shows an interstitial first.</summary>
    public bool hasAction;

    public static ApplicationMain Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void StartGame()
    {
        UIScreenManager.Instance.Show("InGame");
        if (GameplayManager.Instance == null)
        {
            new GameObject("UIAssembler").AddComponent<UIAssembler>();
        }
    }

    public void StopGame()
    {
        if (GameplayManager.Instance != null)
        {
            Destroy(GameplayManager.Instance.gameObject);
        }
        UIScreenManager.Instance.Show("MainMenu");
    }
}
