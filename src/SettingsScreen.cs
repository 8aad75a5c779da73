/*
 * Drives the settings menu. It has volume sliders backed by SoundManager, a Facebook login entry
 * whose labels follow login and logout events, and three sub-panels of which the Show methods
 * leave one active. Start loads the slider values and subscribes to the Facebook handler's events.
 * OnEnable returns to the main panel and refreshes the login labels from the current state. OnBack
 * first closes any open sub-panel, then plays an interstitial if a login was started here, and
 * otherwise uses the default back behaviour.
 */
using UnityEngine;
using TSFacebookUnity;

public class SettingsScreen : UIScreenManager.UIScreen
{
    [SerializeField] UISlider musicSlider;
    [SerializeField] UISlider sfxSlider;
    [SerializeField] UILabel loginText;
    [SerializeField] UILabel userNameText;
    [SerializeField] GameObject cheatButton;
    [SerializeField] GameObject globeButton;

    [SerializeField] GameObject mainSubScreen;
    [SerializeField] GameObject globeSubScreen;
    [SerializeField] GameObject creditsSubScreen;
    [SerializeField] GameObject loginFacebookButton;

    protected override void Start()
    {
        base.Start();
        musicSlider.value = SoundManager.GetInstance().GetMusicVolume();
        sfxSlider.value = SoundManager.GetInstance().GetSfxVolume();
        // The handlers update the labels when login state changes. OnEnable also syncs the labels
        // from IsLoggedIn, so they are correct before any event fires.
        FacebookGameHandler.Instance.OnLogin += OnLogin;
        FacebookGameHandler.Instance.OnLogout += OnLogout;

        // The Globe entry button is hidden in Start.
        globeButton.SetActive(false);
    }

    private void OnEnable()
    {
        if (ApplicationMain.Instance != null)
        {
            ApplicationMain.Instance.hasAction = false;
        }

        // Every visit opens on the main panel, whichever sub-panel was open when the screen was
        // left.
        ShowMainSubScreen();

        if (FacebookGameHandler.Instance.IsLoggedIn) OnLogin();
        else OnLogout();

        // The login button is offered only outside gameplay, when no GameplayManager exists.
        loginFacebookButton.SetActive(GameplayManager.Instance == null);
        cheatButton.SetActive(false);
    }

    private void OnLogin()
    {
        loginText.text = "Logout from Facebook";
        // Shows "User: " followed by the first and last name from FBUser.
        userNameText.text = "User: " + FacebookGameHandler.Instance.FBUser.FirstName + " " + FacebookGameHandler.Instance.FBUser.LastName;
    }

    private void OnLogout()
    {
        loginText.text = "Login to Facebook";
        userNameText.text = string.Empty;
    }

    public void ShowMainSubScreen()
    {
        globeSubScreen.SetActive(false);
        creditsSubScreen.SetActive(false);
        mainSubScreen.SetActive(true);
    }

    public void ShowGlobeSubScreen()
    {
        // The Globe panel needs a network connection. When it is unreachable, a dialog is shown
        // and the current panel stays.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetOk("You have no internet connection");
            return;
        }
        globeSubScreen.SetActive(true);
        creditsSubScreen.SetActive(false);
        mainSubScreen.SetActive(false);
    }

    public void ShowCreditsSubScreen()
    {
        globeSubScreen.SetActive(false);
        creditsSubScreen.SetActive(true);
        mainSubScreen.SetActive(false);
    }

    public void LoginToFacebook()
    {
        FacebookGameHandler.Instance.Login();

        if (ApplicationMain.Instance != null)
        {
            // Starting a login counts as an action, so leaving through back plays an interstitial.
            ApplicationMain.Instance.hasAction = true;
        }
    }

    public void ChangeMusicVolume()
    {
        SoundManager.GetInstance().MusicVolumeChange(musicSlider.value);
    }

    public void ChangeSfxVolume()
    {
        SoundManager.GetInstance().SfxVolumeChange(sfxSlider.value);
    }

    public void AddCoins()
    {
        // Grants a fixed 5000 coins with no price check. Its button is hidden in OnEnable.
        GameData.Instance.AddCoins(5000);
    }

    public override void OnBack()
    {
        // Back steps out of a sub-panel first, and leaves the screen only from the main panel.
        if (globeSubScreen.activeInHierarchy || creditsSubScreen.activeInHierarchy)
            ShowMainSubScreen();
        else if (ApplicationMain.Instance.hasAction)
            ChartboostHandler.showInterstitial(delegate ()
            {
                ApplicationMain.Instance.hasAction = false;
                UIScreenManager.Instance.Show("MainMenu");
            });

        else
            base.OnBack();
    }
}
