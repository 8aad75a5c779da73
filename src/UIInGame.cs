/*
 * In-run HUD that shows distance, gold, multiplier and hearts, and lets the player spend a
 * distance boost and a score boost once per run while the state is not GameStart. It also runs a
 * power-up countdown on the segmented bar. BeginPowerUpCountDown starts that countdown, Update
 * ticks it during GameStart, and PowerUpHasExpired ends it only for the power-up being tracked.
 * OnEnable and RestartUI clear the once-per-run flags.
 */
using UnityEngine;
using System;


public class UIInGame : UIScreen
{
	[SerializeField]
	private UILabel distanceLabel;
    [SerializeField]
    private UILabel goldLabel;
	[SerializeField]
	private UILabel multiplierLabel;
	[SerializeField]
	private UISprite multiplierPercentFill;
	[SerializeField] SegmentedBarTimer segmentedBarTimer;
	[SerializeField] private UILabel distanceBoosterAmount;
	[SerializeField] private UILabel scoreBoosterAmount;
    [SerializeField] private TextOverlayUIHelper textOverlayUI;
    [SerializeField] private GameObject heartPrompt;
    [SerializeField] private UILabel heartLabel;
    [SerializeField] private Animator multiplierAnimator;
	[SerializeField] private UISprite pregameDistanceBoostButton;
	[SerializeField] private UISprite pregameScoreBoostButton;
	[SerializeField] private UISprite pregameDistanceBoostIcon;
	[SerializeField] private UISprite pregameScoreBoostIcon;
	private bool activatedTsinelas = false;
	private bool activatedMulti = false;

	float remainingTime;
	private float duration;
	bool countingDown = false;
	private string activePowerUp;

	public void StartUI()
	{
		// If no transition manager is found, StMan is null and the call throws. The bar-hide is
		// then skipped as well, but RestartUI still runs.
		try
		{
			StMan.TellMeBabyThatImDoneLoading();
			segmentedBarTimer.gameObject.SetActive(false);
		}

		catch(Exception e)
		{
			Debug.Log("Not played via main menu");
		}

		RestartUI();
	}

	private void OnEnable()
	{
		// Clearing the flags on each enable allows one distance boost and one score boost per run.
		activatedTsinelas = false;
		activatedMulti = false;

		distanceBoosterAmount.text = GameData.Instance.StartBoostCount.ToString();
		scoreBoosterAmount.text = GameData.Instance.ScoreBoostCount.ToString();

        heartPrompt.SetActive(true);

		// The buttons and icons are greyed when the stock is zero or less. The same stock test
		// gates ActivateTsinelas and ActivatePregameMultiplier.
		if (GameData.Instance.StartBoostCount <= 0) {
			pregameDistanceBoostButton.color = Color.grey;
			pregameDistanceBoostIcon.color = Color.grey;
		} else {
			pregameDistanceBoostButton.color = Color.white;
			pregameDistanceBoostIcon.color = Color.white;
		}

		if (GameData.Instance.ScoreBoostCount <= 0) {
			pregameScoreBoostButton.color = Color.grey;
			pregameScoreBoostIcon.color = Color.grey;
		} else {
			pregameScoreBoostButton.color = Color.white;
			pregameScoreBoostIcon.color = Color.white;
		}

		SoundManager.GetInstance().PlayLoopingAmbientSfx();
		BackButtonActionManager.Instance.RegisterBackAction(BringUpPauseMenu);
	}

	private void OnDisable()
	{
		SoundManager.GetInstance().StopLoopingAmbientSfx();
		if(BackButtonActionManager.Instance != null)
							BackButtonActionManager.Instance.PopAction(BringUpPauseMenu);		
	}

	public void RestartUI()
	{
		UpdateUI();
		distanceBoosterAmount.text = GameData.Instance.StartBoostCount.ToString();
		scoreBoosterAmount.text = GameData.Instance.ScoreBoostCount.ToString();
		activatedTsinelas = false;
		activatedMulti = false;
	}
	
	public void UpdateUI()
	{
		UIInGameDataManager data = UIInGameDataManager.GetInstance();
		distanceLabel.text = data.DistanceTravelled.ToString() + "m";
		goldLabel.text = data.GoldCollected.ToString();
		multiplierLabel.text = "x" + data.Multiplier.ToString();
		multiplierPercentFill.fillAmount = data.MultiplierPercent;
        heartLabel.text = GameData.Instance.HeartCount.ToString();
	}

	public void ActivateTsinelas()
	{
		GameData gameData = GameData.Instance;
		// The boost is spent only if stock remains, it is unused this run, and the state is not
		// GameStart. The label is then reread from GameData.
		if (gameData.StartBoostCount > 0 && !activatedTsinelas
		    && !GameplayManager.Instance.StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.GameStart)) {
			SoundManager.GetInstance().PlayPregameDistanceBoost();
			gameData.UseStartBoostPowerUp();
			GameplayManager.Instance.SetPrestartDash();
			activatedTsinelas = true;
			distanceBoosterAmount.text = GameData.Instance.StartBoostCount.ToString();
		}
	}

	public void ActivatePregameMultiplier()
	{
		GameData gameData = GameData.Instance;
		if (gameData.ScoreBoostCount > 0 && !activatedMulti
		    && !GameplayManager.Instance.StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.GameStart)) {
			SoundManager.GetInstance().PlayPregameMultiplierBoost();
			gameData.UseScoreBoostPowerUp();
			GameplayManager.Instance.SetPrestartMultiplier();
			activatedMulti = true;
			scoreBoosterAmount.text = GameData.Instance.ScoreBoostCount.ToString();
		}
	}

	public void AnimateMultiplier()
	{
		multiplierAnimator.Play("scale_emphasis");
	}

    public void BringUpHeartsPrompt()
    {
        heartPrompt.SetActive(true);
    }

	public void BringUpPauseMenu()
	{
		if(GameplayManager.Instance.StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.GameStart)){
			StMan.BringUpPauseMenu();
		}
	}
	
	void Update()
	{
		// Ticks only during GameStart, so the bar freezes in other states. The remainingTime check
		// stops ticking once time has gone negative, so expiry fires on the frame time first drops
		// to zero or below.
		if(GameplayManager.Instance.StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.GameStart) && countingDown && remainingTime>=0)
		{
			remainingTime -= Time.deltaTime;
			if(remainingTime <= 0f){
				PowerUpHasExpired(activePowerUp);
			}
			UpdateTimerUI();
		}
	}

	public void UpdateTimerUI()
	{
		segmentedBarTimer.UpdateValue(remainingTime, duration);
	}

	public void PowerUpHasExpired( string pExpiringPowerUp )
	{
		// Only the tracked power-up can end the countdown. An expiry for a power-up that a newer
		// BeginPowerUpCountDown replaced is ignored.
		if ( this.activePowerUp == pExpiringPowerUp )
		{
			this.countingDown = false;
			UIInGameDataManager.GetInstance().PowerUpHasExpired();
			segmentedBarTimer.gameObject.SetActive( false );
		}
	}

	public SegmentedBarTimer GetSegmentBarTimer()
	{
		return segmentedBarTimer;
	}

	public void BeginPowerUpCountDown(float pDuration, string pActivePowerup)
	{
		this.activePowerUp = pActivePowerup;
		segmentedBarTimer.gameObject.SetActive(true);
		// UpdateValue only hides segments and never shows them again, so Reset turns every segment
		// back on, green, before the new countdown.
		this.segmentedBarTimer.Reset();
		this.countingDown = true;
		this.duration = pDuration;
		this.remainingTime = this.duration;
	}

    public void SetOverlayText(string text)
    {
        // Null or empty text hides the overlay. Otherwise ShowText runs first, so the OnEnable
        // reset from activation happens before SetText's numeric check.
        if (text == null || text.Length == 0)
        {
            textOverlayUI.HideText();
        }
        else
        {
            textOverlayUI.ShowText();
            textOverlayUI.SetText(text);
        }
    }
}
