using UnityEngine;

/// <summary>
/// The older screens' manager: brings each of its screens up or down. The main menu, the shop and the in-game HUD
/// take turns on view; the other screens come up over them.
/// </summary>
public class UIScreenTransitionManager : MonoBehaviour
{
    public GameObject mainMenu;
    public GameObject shoppingScreen;
    public GameObject inGameHUD;
    public GameObject purchaseCoinsScreen;
    public GameObject coinOpportunitiesScreen;
    public GameObject globePopUp;
    public GameObject settingsScreen;
    public GameObject creditsScreen;
    public GameObject tutorialScreen;
    public GameObject pauseMenu;
    public GameObject reviveScreen;
    public GameObject resultsScreen;
    public GameObject errorMessage;

    private void ShowPage(GameObject page)
    {
        foreach (GameObject screen in new[] { mainMenu, shoppingScreen, inGameHUD })
        {
            screen.SetActive(screen == page);
        }
    }

    public void GoToMainMenu()
    {
        ShowPage(mainMenu);
    }

    public void GoToShoppingScreen()
    {
        ShowPage(shoppingScreen);
    }

    public void StartGameSession()
    {
        new GameObject("UIAssembler").AddComponent<UIAssembler>();
    }

    /// <summary>The HUD is the newer manager's "InGame" screen, so it is put on view there.</summary>
    public void TellMeBabyThatImDoneLoading()
    {
        ShowPage(inGameHUD);
        UIScreenManager.Instance.Show("InGame");
    }

    public void BringUpPurchaseCoinsScreen()
    {
        purchaseCoinsScreen.SetActive(true);
    }

    public void HidePurchaseCoinsScreen()
    {
        purchaseCoinsScreen.SetActive(false);
    }

    public void BringUpCoinOpportunitiesScreen()
    {
        coinOpportunitiesScreen.SetActive(true);
    }

    public void HideCoinOpportunitiesScreen()
    {
        coinOpportunitiesScreen.SetActive(false);
    }

    public void BringUpGlobePopUp()
    {
        globePopUp.SetActive(true);
    }

    public void HideGlobePopUp()
    {
        globePopUp.SetActive(false);
    }

    /// <summary>Settings come up in place of the pause menu; closing them brings it back (UISettingsScreen.OnDisable).</summary>
    public void BringUpSettings()
    {
        pauseMenu.SetActive(false);
        settingsScreen.SetActive(true);
    }

    public void CloseSettings()
    {
        settingsScreen.SetActive(false);
    }

    public void BringUpCreditsScreen()
    {
        creditsScreen.SetActive(true);
    }

    public void HideCreditsScreen()
    {
        creditsScreen.SetActive(false);
    }

    public void BringUpTutorialScreen(bool fromTutorialButton)
    {
        tutorialScreen.GetComponent<UITutorial>().OpenTutorial(fromTutorialButton);
    }

    /// <summary>A tutorial opened by the Play button is the first play: it is not shown again, and the game starts.</summary>
    public void HideTutorialScreen()
    {
        tutorialScreen.SetActive(false);
        if (!tutorialScreen.GetComponent<UITutorial>().isFromTutorialButton)
        {
            PlayerPrefs.SetInt("hasplayedtutorial", 1);
            StartGameSession();
        }
    }

    public void BringUpPauseMenu()
    {
        pauseMenu.SetActive(true);
    }

    public void ClosePauseMenu()
    {
        pauseMenu.SetActive(false);
    }

    public void CloseReviveScreen()
    {
        reviveScreen.SetActive(false);
    }

    public void BringUpResultsScreen()
    {
        reviveScreen.SetActive(false);
        resultsScreen.SetActive(true);
    }

    public void CloseResultsScreen()
    {
        resultsScreen.SetActive(false);
    }
}
