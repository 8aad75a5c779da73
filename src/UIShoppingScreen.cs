/*
 * Spends coins on shop items and keeps the labels in step with GameData. Power-up buttons call
 * PurchasePowerUp, which prices the type through PowerUpPriceDirectory, deducts the coins and
 * grants one item. PurchaseDoubleJump handles the one-time double jump unlock. Both paths end in
 * UpdateLabels, and a shortfall shows a message through ErrorMessage.
 */
using UnityEngine;
using Facebook;

public class UIShoppingScreen : UIScreen {

	[SerializeField]
    private UILabel coinsLabel;

    [SerializeField]
    private UILabel distanceBoostLabel;

    [SerializeField]
    private UILabel multiplierBoostLabel;

	[SerializeField]
	private UILabel heartLabel;
	
	[SerializeField]
	private UIErrorMessage errorMessage;
	
	[SerializeField]
	private UILabel doubleJumpLabel;
	
	[SerializeField]
	private UISprite doubleJumpCoinSprite;
	
    /// <summary>
    /// Falls back to the error message object held by StMan when no UIErrorMessage was assigned in
    /// the inspector, and caches it in the field for later calls.
    /// </summary>
    private UIErrorMessage ErrorMessage {
        get {
            if (this.errorMessage == null) {
                this.errorMessage = 
                    StMan.errorMessage.GetComponent<UIErrorMessage>();
            }
            return this.errorMessage;
        }
    }

	void OnEnable () {
		UpdateLabels(); 
		
		BackButtonActionManager.Instance.RegisterBackAction(GoBackToMainMenu);
	}
	
	void OnDisable() {
		if (BackButtonActionManager.Instance != null) {
			BackButtonActionManager.Instance.PopAction(GoBackToMainMenu);
		}
	}
	
	public void GoBackToMainMenu() {
		Debug.Log("GoBackToMainMenu()");
		StMan.GoToMainMenu();
	}

	public void GoToCoinOpportunitiesScreen() {
		StMan.BringUpCoinOpportunitiesScreen();
	}

    public void PurchasePowerUp(PowerUpPriceDirectory.PreGamePowerUpType powerUpType) {
		GameData gameData = GameData.Instance;
		
		// A price equal to the balance is allowed. For example, 1200 coins buying a 1000-coin
		// DistanceBoost leaves 200 and adds one start boost, while 400 coins cannot buy a 500-coin
		// Heart. An unrecognised type is priced 0, so it passes the check, deducts nothing and
		// matches no case.
		int purchaseAmount = PowerUpPriceDirectory.GetPriceForPowerUp(
			powerUpType);
		// First we check if we can afford the power ups.
		if (purchaseAmount <= gameData.CoinsCount) {
			Debug.Log("Purchase!");
			// We then subtract the coins from the players stash.
            gameData.SubCoins(purchaseAmount);
			
            switch (powerUpType) {
                case PowerUpPriceDirectory.PreGamePowerUpType.Heart:
                    Debug.Log("Heart!");
                    gameData.AddHeartPowerUp();
					TSPlugin.Instance.LogEvent ("purchase-heart", false);
                    break;
                case PowerUpPriceDirectory.PreGamePowerUpType.DistanceBoost:
                    Debug.Log("DistanceBoost!");
                    gameData.AddStartBoostPowerUp();
					TSPlugin.Instance.LogEvent ("purchase-headstart", false);
                    break;
                case PowerUpPriceDirectory.PreGamePowerUpType.MultiplierBoost:
                    Debug.Log("MultiplierBoost!");
                    gameData.AddScoreBoostPowerUp();
					TSPlugin.Instance.LogEvent ("purchase-multiplier-boost", false);
                    break;
                default:
                    break;
            }

		}
		else {
			NotEnoughCoins();
		}

        // The labels are refreshed whether or not the purchase went through.
        UpdateLabels();
	}
	
	void NotEnoughCoins() {
		Debug.Log("Not enough cash!");
		this.ErrorMessage.SetLabel("You don't have enough coins!");        
		this.ErrorMessage.gameObject.SetActive(true);
	}

    void UpdateLabels() {
        GameData gameData = GameData.Instance;
        coinsLabel.text = gameData.CoinsCount.ToString();
        this.distanceBoostLabel.text = "YOU HAVE: " + gameData.StartBoostCount;
        this.multiplierBoostLabel.text = "YOU HAVE: " + gameData.ScoreBoostCount;
		this.heartLabel.text = "YOU HAVE: " + gameData.HeartCount;
		
		// Once the double jump is owned, the label reads PURCHASED, moves to its parent's origin
		// and hides the coin icon. Otherwise it shows DoubleJumpPrice and the icon follows this
		// component's enabled flag.
		if(GameData.Instance.HasDoubleJump()) {
			this.doubleJumpLabel.text = "PURCHASED";
			this.doubleJumpLabel.gameObject.transform.localPosition = Vector3.zero;
			this.doubleJumpCoinSprite.enabled = false;
		} else {
			this.doubleJumpLabel.text = PowerUpPriceDirectory.DoubleJumpPrice.ToString();
			this.doubleJumpCoinSprite.enabled = this.enabled;
		}
    }
	
	public void PurchaseDoubleJump() {
		Debug.Log("PurchaseDoubleJump()");
		GameData gameData = GameData.Instance;
		// Rejects the purchase when the unlock is already owned or the balance is below
		// DoubleJumpPrice (50000). Only after passing this check are coins deducted and the flag
		// set.
		if(gameData.HasDoubleJump() || gameData.CoinsCount < PowerUpPriceDirectory.DoubleJumpPrice) {
			NotEnoughCoins();
			return;
		}
		
		gameData.SubCoins(PowerUpPriceDirectory.DoubleJumpPrice);
		gameData.SetDoubleJump();
		TSPlugin.Instance.LogEvent ("purchase-double-jump", false);
		
		UpdateLabels();
	}
}
