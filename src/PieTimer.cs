/*
 * Drains a radial fill sprite from full to empty over the duration given to BeginCountdown. Pause
 * stops the drain, and reaching zero tells the revive screen to go to the results screen.
 */
using UnityEngine;

public class PieTimer : MonoBehaviour {
	[SerializeField]
	private UIReviveScreen reviveScreen;
	[SerializeField]
	private UISprite fillSprite;
	private bool countingDown = false;
	private bool paused = false;
	private float duration;
	private float remainingTime;

	void Update() {
		if(countingDown && !paused) {
			remainingTime = remainingTime - Time.deltaTime;
			// Clamping to zero keeps the fill from going negative. For example, 0.05 left and a
			// 0.1 frame gives 0, so the sprite shows empty before EndCountdownTimer runs.
			if(remainingTime <= 0f){
				remainingTime = 0f;
				countingDown = false;
			}
			fillSprite.fillAmount = remainingTime/duration;
			if(!countingDown){
				EndCountdownTimer();
			}
		}
	}

	public void BeginCountdown(float pDuration){
		countingDown = true;
		remainingTime = pDuration;
		duration = pDuration;
	}
	public void EndCountdownTimer(){
		reviveScreen.GoToResultsScreen();	
	}

	public void Pause (){
		paused = true;
	}

	public void Resume(){
		paused = false;
	}

}
