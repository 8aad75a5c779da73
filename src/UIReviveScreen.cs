/*
 * Revive prompt: on enable it hides its display and waits COUNTDOWN_TIME seconds. It then shows
 * the display and starts a ten-second pie timer whose expiry goes to results. Revive spends one
 * heart and continues the game. Opening the coin screen pauses the pie timer until that screen
 * resumes it.
 */
using UnityEngine;


public class UIReviveScreen : UIScreen
{
	private const int COUNTDOWN_TIME = 2;
	[SerializeField] private PieTimer pieTimer;
	[SerializeField] private GameObject display;
	[SerializeField] private UILabel heartsLabel;
	[SerializeField] private UILabel goldCoinsLabel;
    [SerializeField] private UILabel heartsPriceLabel;
    private bool shown;
	/// <summary>
	/// -1 means no delay is pending, because Update counts down only while this is positive.
	/// </summary>
	private float countdown = -1f;

	void Start()
	{
		
	}

	void Update()
	{
		if (countdown > 0f)
		{
			countdown -= Time.deltaTime;
			// shown prevents a second Show. With countdown at 2, Show fires on the first frame
			// that total elapsed time reaches 2 seconds.
			if (countdown <= 0f && !shown)
			{
				Show();
			}
		}
	}

	public void Pause(){
		pieTimer.Pause();
	}

	public void Resume(){
		pieTimer.Resume();
	}

	public void GoToResultsScreen()
	{
		StMan.BringUpResultsScreen();
	}

	public void Revive()
	{
		GameData gameData = GameData.Instance;
		// With no hearts the call returns early, and the screen and pie timer carry on.
		if (gameData.HeartCount <= 0)
		{
			return;
		}
		gameData.UseHeartPowerUp(1);
		StMan.CloseReviveScreen();
		GameplayManager.Instance.StateMachine.ContinueGame();
	}

	private void BeginCountdown()
	{
		shown = false;
		countdown = COUNTDOWN_TIME;
	}

	private void Show()
	{
		shown = true;
		display.SetActive(true);
		pieTimer.BeginCountdown(10);
		UpdateDisplay();
	}
	
	private void Hide()
	{
		display.SetActive(false);
		shown = false;
		countdown = -1f;
	}

	public void OnEnable()
	{	
		Hide();
		BeginCountdown();
		BackButtonActionManager.Instance.RegisterBackAction(GoToResultsScreen);
	}

	public void OnDisable()
	{
		if (BackButtonActionManager.Instance != null)
			BackButtonActionManager.Instance.PopAction(GoToResultsScreen);
	}

	public void PurchaseHeart()
	{
		UIShoppingScreen uiShoppingScreen = StMan.shoppingScreen.GetComponent<UIShoppingScreen>();
		uiShoppingScreen.PurchasePowerUp(PowerUpPriceDirectory.PreGamePowerUpType.Heart);
		UpdateDisplay();
	}

	public void BringUpCoinOpportunitiesScreen()
	{
		Pause();
		StMan.BringUpCoinOpportunitiesScreen();
	}

	public void UpdateDisplay()
	{
		heartsPriceLabel.text = PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.Heart).ToString();
		heartsLabel.text = GameData.Instance.HeartCount.ToString();
		goldCoinsLabel.text = GameData.Instance.CoinsCount.ToString();
	}
}
