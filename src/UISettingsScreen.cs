/*
 * Keeps the music and sound effect sliders in step with SoundManager and routes to other screens
 * through StMan. When the screen closes, OnDisable chooses where to return: the pause menu if
 * gameplay is paused, otherwise the main menu.
 */
using UnityEngine;

public class UISettingsScreen : UIScreen {
    [SerializeField]
    private UISlider sfxSlider;

    [SerializeField]
    private UISlider musicSlider;
	
	[SerializeField]
	private GameObject globeButton;
	
	[SerializeField]
	private UIErrorMessage errorMessage;
	
	void Start () {
        // Start copies the current volumes into the sliders once; after that, changes flow only
        // from slider to SoundManager through the Change handlers.
        musicSlider.value = SoundManager.GetInstance().GetMusicVolume();
        sfxSlider.value = SoundManager.GetInstance().GetSfxVolume();
	}
	
	public void CloseSettings() {
		StMan.CloseSettings();
	}
	
	public void ChangeMusicVolume() {
		SoundManager.GetInstance().MusicVolumeChange(musicSlider.value);
	}
	
	public void ChangeSfxVolume() {
		SoundManager.GetInstance().SfxVolumeChange(sfxSlider.value);
	}
	
	void OnEnable() {
		BackButtonActionManager.Instance.RegisterBackAction(CloseSettings);
	}
	
	void OnDisable() {
		
		if (BackButtonActionManager.Instance != null) {
			BackButtonActionManager.Instance.PopAction(CloseSettings);
		}
		
		try {//hacks to get around disabling Gameplay Manager before disabling SettingsScreen
			// An exception while reading the gameplay state, such as GameplayManager.Instance not
			// existing yet, lands in the catch and falls back to the main menu.
			if(GameplayManager.Instance.StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.Pause)) {
				StMan.BringUpPauseMenu();
			}
			else {
				StMan.GoToMainMenu();
			}
		} catch(System.Exception) { 
			Debug.Log("GameplayManager is not yet available.");
			StMan.GoToMainMenu();
		}
	}
	
	public void AuthenticateWithGlobe() {
		// Without a network connection, only the error message is shown and the popup stays
		// closed.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			errorMessage.SetLabel("You have no internet connection");
			errorMessage.gameObject.SetActive(true);
			return;
		}
		
		Debug.Log("Authenticate with Globe!");
		StMan.BringUpGlobePopUp();
	}
	
	public void GoToCredits() {
		StMan.BringUpCreditsScreen();
	}
	
	public void GoToTutorial() {
		StMan.BringUpTutorialScreen(true);
	}
}
