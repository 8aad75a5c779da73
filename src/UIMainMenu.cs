/*
 * Drives the main menu: on enable it refreshes the high score and coin labels and makes the back
 * button quit the application. Its button handlers hand navigation to StMan. StartGame first
 * destroys any leftover GameManager object, then opens the tutorial or starts a session depending
 * on a saved preference.
 */
using UnityEngine;

public class UIMainMenu : UIScreen {
	[SerializeField]
    private UILabel careerHighScore;
    [SerializeField]
    private UILabel goldCoins;
	[SerializeField]
	private GameObject postHighScoreButton;
	[SerializeField]
	private UIErrorMessage errorMessage;
	
	private static bool onFirstVisit = true;
	
	void OnEnable () {
		UpdateTextDisplay();
		
		postHighScoreButton.SetActive(true);
		
		BackButtonActionManager.Instance.RegisterBackAction(Application.Quit);
	}
	
	void OnDisable() {
		if (BackButtonActionManager.Instance != null) {
			BackButtonActionManager.Instance.PopAction(Application.Quit);
		}
	}
	
	
  
    public void UpdateTextDisplay() {
        this.careerHighScore.text = GameData.Instance.HighScore.ToString();
        this.goldCoins.text = GameData.Instance.CoinsCount.ToString();
    }

    // Use this for initialization
    void Start () {
        SoundManager.GetInstance().PlayLoopingMusic();
    }

    public void DeleteGameSession() {
        GameObject gameSessionObject = GameObject.Find("GameManager");
        if (gameSessionObject != null) {
            // DestroyImmediate removes the old object at once rather than at the end of the frame,
            // before StartGame goes on to open a new session.
            DestroyImmediate(gameSessionObject);            
        }
    }

    public void StartGame() {
        DeleteGameSession();
  		
        // GetInt returns the default 0 when the key was never saved, so a first launch goes to the
        // tutorial.
        if (PlayerPrefs.GetInt ("hasplayedtutorial", 0) == 0) {
	        StMan.BringUpTutorialScreen (false);
		}
		else {
			StMan.StartGameSession ();
		}
    }

    public void GoToShop() {
        StMan.GoToShoppingScreen();
    }
	
	public void GoToSettings() {
		StMan.BringUpSettings();
	}
	
	public void GoToPurchaseCoinsScreen() {
		Debug.Log("GoToPurchaseCoins");
		StMan.BringUpPurchaseCoinsScreen();
	}
	
	public void GoToCoinOpportunitiesScreen() {
		// Only a fully missing connection is rejected; any reachable network type opens the
		// screen.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			errorMessage.SetLabel("You have no internet connection.");
			errorMessage.gameObject.SetActive(true);
			return;
		}
		
		StMan.BringUpCoinOpportunitiesScreen();
	}
}
