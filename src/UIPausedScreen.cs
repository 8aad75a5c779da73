/*
 * Pause menu: enabling it pauses the game state machine and maps the back button to ReturnToGame.
 * Its buttons resume, go to the main menu after an interstitial, restart, or open settings. A
 * restart toggles the in-game screen off and on, resumes, then restarts the state machine. When
 * restartCount is 5 it waits for an interstitial and sets the count back to 1.
 */
using UnityEngine;
using System;

public class UIPausedScreen : UIScreen
{
	void Start()
	{
		
	}

	void Update()
	{
	
	}

	public void ReturnToGame()
	{
		Debug.Log("ReturnToGame()!");
		try
		{
			// Resumes only from Pause. The catch covers having no GameplayManager, and the menu
			// closes in either case.
			if(GameplayManager.Instance.StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.Pause)){
				GameplayManager.Instance.StateMachine.ResumeGame();
			}
		}
		catch(Exception e)
		{
			Debug.Log("No game in session.");
		}
		StMan.ClosePauseMenu();
	}

	public void ReturnToMainMenu()
	{
		Debug.Log("ReturnToMainMenu()!");
		StMan.ClosePauseMenu();
		ChartboostHandler.showInterstitial(()=>{
		    StMan.GoToMainMenu();
		});
	}

	public void RestartGame()
	{
		Debug.Log("RestartGame()");
		StMan.ClosePauseMenu();

		if (GameplayManager.Instance.restartCount == 5)
        {
            ChartboostHandler.showInterstitial(() =>
            {
    			// Turning the object off and on reruns UIInGame's OnDisable and OnEnable. That
    			// clears the per-run boost flags and rereads the counts before the restart.
    			InGameScreen.gameObject.SetActive(false);
    			InGameScreen.gameObject.SetActive(true);

    			ReturnToGame();
    			GameplayManager.Instance.StateMachine.RestartGame();
			});
            GameplayManager.Instance.restartCount = 1;
        }
        else
		{
			InGameScreen.gameObject.SetActive(false);
			InGameScreen.gameObject.SetActive(true);

			ReturnToGame();
			GameplayManager.Instance.StateMachine.RestartGame();
	        GameplayManager.Instance.restartCount++;
		}
	}

	void OnEnable()
	{
		BackButtonActionManager.Instance.RegisterBackAction(ReturnToGame);
		try
		{
			GameplayManager.Instance.StateMachine.PauseGame();
		}
		catch(Exception e)
		{
			Debug.Log("No game in session.");
		}
	}
	
	void OnDisable()
	{
		if(BackButtonActionManager.Instance != null)
							BackButtonActionManager.Instance.PopAction(ReturnToGame);		
	}

	public void BringUpSettings()
	{
		StMan.BringUpSettings();
	}
	
	private UIInGame ingameScreen;
	private UIInGame InGameScreen
	{
		get {
			if (ingameScreen == null) {
				ingameScreen = (UIInGame) GameObject.FindObjectOfType(typeof(UIInGame));
			}
			return ingameScreen;
		}
	}
}
