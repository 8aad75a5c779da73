/*
 * End-of-run results. On enable it checks the run's score against the high score, credits the
 * session coins, fills the labels and logs analytics events. While shown it keeps the in-game HUD
 * hidden and the coin label current. It leaves to home after an interstitial, to the shop, or into
 * a restart under the same restart-count rule as the pause menu.
 */
using UnityEngine;
using System;
using Source.EventLogger;

public class UIResultsScreen : UIScreen
{
	[SerializeField]
	private UILabel totalCareerScore;
	[SerializeField] 
	private UILabel coins;
	[SerializeField]
	private UILabel coinsCollected;
	[SerializeField]
	private UILabel distanceTravelled;
	[SerializeField]
	private UILabel totalScore;
	[SerializeField]
	private GameObject newHighScoreDisplay;
	[SerializeField]
	private GameObject postHighScoreButton;


	UIInGame ingameScreen;
	private UIInGame InGameScreen
	{
		get {
			if (ingameScreen == null) {
				ingameScreen = (UIInGame) GameObject.FindObjectOfType(typeof(UIInGame));
			}
			return ingameScreen;
		}
	}

	void Update()
	{
		// Checked every frame, so the HUD stays hidden even if something turns it back on while
		// results are showing.
		if(this.InGameScreen != null && this.InGameScreen.gameObject.active)
		{
			this.InGameScreen.gameObject.SetActive(false);
		}
		
		coins.text = GameData.Instance.CoinsCount.ToString();
	}

	void OnEnable()
	{
		// Any exception here, for example a missing GameplayManager, skips the remaining steps in
		// this block, but the back action is still registered after the catch.
		try{
			GameData gameData = GameData.Instance;
			int totalScoreForRun = GameplayManager.Instance.SessionTotalScore;
			// Only a strictly higher score counts: it is flagged for posting, the display and post
			// button are shown, and it is stored. An equal score shows neither.
			if(totalScoreForRun > gameData.HighScore){
				gameData.SetYesHighScoreToPost();//UPLOAD NEW HIGH SCORE TO LEADERBOARD
	            newHighScoreDisplay.SetActive(true);
	            postHighScoreButton.SetActive(true);
				gameData.HighScore = totalScoreForRun;
	        }else{
	            newHighScoreDisplay.SetActive(false);
	            postHighScoreButton.SetActive(false);
	        }
			gameData.AddCoins(GameplayManager.Instance.SessionCoins);
			UpdateDisplay();
			UpdateAnalytics();
		} catch (Exception e){
			Debug.Log("Error updating results on enable.");
		}
		BackButtonActionManager.Instance.RegisterBackAction(GoToHomeScreen);
	}

	void OnDisable()
	{
		if (BackButtonActionManager.Instance != null)
			BackButtonActionManager.Instance.PopAction(GoToHomeScreen);
	}

    void UpdateAnalytics()
    {
        GameplayManager gameplayManager = GameplayManager.Instance;
        int coinsCollected = gameplayManager.SessionCoins;
        int distanceCount = gameplayManager.SessionDistance;

        // Three event computers each log one run figure: TSManilaRush.runTimer truncated to an
        // int, the session distance, and the session coins.
        IResultEventComputer computer = new TimeEventComputer();
        computer.LogEvent((int)TSManilaRush.runTimer);

        computer = new DistanceEventComputer();
        computer.LogEvent(distanceCount);

        computer = new CoinEventComputer();
        computer.LogEvent(coinsCollected);

		

		Debug.Log ("Total Run Time: " + (int)TSManilaRush.runTimer);
		// Zeroing runTimer after logging makes the next run's time start from zero.
		TSManilaRush.runTimer = 0f;


		Debug.Log ("UpdateAnalytics()");
    }
	
	public void GoToHomeScreen()
	{
		StMan.CloseResultsScreen();
		ChartboostHandler.showInterstitial(()=>{
		    StMan.GoToMainMenu();
		});
	}
	
	public void GoToShop()
	{
		StMan.CloseResultsScreen();
		StMan.GoToShoppingScreen();
	}

	public void GoToPurchaseCoins()
	{
		StMan.BringUpPurchaseCoinsScreen();
	}

	public void RestartGame()
	{
		StMan.CloseResultsScreen();

        // The HUD is reactivated before RestartGame. When restartCount is 5 this happens inside
        // the interstitial callback and the count returns to 1; otherwise it runs at once and the
        // count increments.
        if (GameplayManager.Instance.restartCount == 5)
        {
            ChartboostHandler.showInterstitial(() =>
            {
				this.InGameScreen.gameObject.SetActive(true);
				
				GameplayManager.Instance.StateMachine.RestartGame();
			});
            GameplayManager.Instance.restartCount = 1;
        }
        else
        {
			this.InGameScreen.gameObject.SetActive(true);
				
			GameplayManager.Instance.StateMachine.RestartGame();
	        GameplayManager.Instance.restartCount++;
        }
	}

	public void UpdateDisplay()
	{
		GameData gameData = GameData.Instance;
		totalCareerScore.text = gameData.HighScore.ToString();
        coins.text = gameData.CoinsCount.ToString();
        GameplayManager gameplayManager = GameplayManager.Instance;
        coinsCollected.text = gameplayManager.SessionCoins.ToString();
        distanceTravelled.text = gameplayManager.SessionDistance.ToString() + "m";
		totalScore.text = gameplayManager.SessionTotalScore.ToString();
	}
}
