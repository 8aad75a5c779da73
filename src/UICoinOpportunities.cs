/*
 * A coin screen that refreshes the coin count every frame and opens the purchase-coins screen in
 * one of two modes. While enabled it maps the back button to hiding itself. When disabled while
 * the game state is Stopped, it resumes the revive screen's pie timer, which that screen pauses
 * before opening this one.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class UICoinOpportunities : UIScreen
{
    [SerializeField]
    private UILabel coinsText;
    [SerializeField]
    private GameObject globeButton;

	private UIReviveScreen reviveScreenRef;
	private UIReviveScreen ReviveScreenRef
	{
		get {
			if (reviveScreenRef == null) {
				reviveScreenRef = StMan.reviveScreen.GetComponent<UIReviveScreen>();
			}
			return reviveScreenRef;
		}
	}

	private void OnEnable()
	{
		BackButtonActionManager.Instance.RegisterBackAction(GoBackToHome);
	}

    private void Start()
    {
        UpdateDisplay();
    }

    private void Update()
    {
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        coinsText.text = GameData.Instance.CoinsCount.ToString();
    }

    public void GoToPurchaseCoinsScreenGlobeMode()
    {
		// That mode needs a non-empty access token; without one the authentication pop-up is
		// raised instead of the purchase screen.
		if(VelrivexGlobe.Instance.AccessToken != string.Empty){
			UIPurchaseCoins purchaseCoins = StMan.purchaseCoinsScreen.GetComponent<UIPurchaseCoins>();
	        purchaseCoins.UseGlobe();
	        StMan.BringUpPurchaseCoinsScreen();
		}
		else{
			StMan.BringUpGlobePopUp();
		}
    }

    public void GoToPurchaseCoinsScreenGoogleMode()
    {
		UIPurchaseCoins purchaseCoins = StMan.purchaseCoinsScreen.GetComponent<UIPurchaseCoins>();
        purchaseCoins.UseGooglePlay();
        StMan.BringUpPurchaseCoinsScreen();
    }
    public void GoBackToHome()
	{
		StMan.HideCoinOpportunitiesScreen();
	}

	private void OnDisable()
	{
		if(BackButtonActionManager.Instance != null)
			BackButtonActionManager.Instance.PopAction(GoBackToHome);

        // GameplayManager.Instance may not exist yet, so any exception from the state lookup is
        // caught and only logged. The back action has already been removed by then.
        try
        {
            if (GameplayManager.Instance.StateMachine.CurrentState.Equals(GameplayStateMachine.GameState.Stopped))
            {
				ReviveScreenRef.Resume();
            }
        }
        catch (Exception)
        {
            Debug.Log("GameplayManager is not yet available.");
        }
	}
}
