/*
 * Sells coin bundles through one of two payment paths, chosen by UseGooglePlay or UseGlobe. On the
 * in-app path, a tier's product key is bundleIdprefix plus coins_tierN, and the result arrives
 * through the plugin's purchase events. On the VelrivexGlobe path, a reference number is queried,
 * the tier's amount is charged, and PaymentFinish receives the result. tierUsed carries the chosen
 * tier across these asynchronous steps. Either path credits coins from COINS_IAP_KEY_TO_AMOUNT.
 * Tiers 3 and 4 also unlock skins or a background, which UpdateCoinsLabel reads to mark those
 * tiers as purchased.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Plugins.Implementations.InApp;

public class UIPurchaseCoins : UIScreen {
	[SerializeField]
	private UILabel coinsLabel;
	
	/// <summary>
	/// Set in Start to the bundle identifier plus a dot. It prefixes product keys when a purchase
	/// begins and is stripped from the keys reported back.
	/// </summary>
	private string bundleIdprefix;
	
	[SerializeField]
	private UILabel tier1Label;
	
	[SerializeField]
	private UILabel tier2Label;
	
	[SerializeField]
	private UILabel tier3Label;
	
	[SerializeField]
	private UILabel tier4Label;
	
	[SerializeField]
	private UILabel tier1RewardLabel;
	
	[SerializeField]
	private UILabel tier2RewardLabel;
	
	[SerializeField]
	private UILabel tier3RewardLabel;
	
	[SerializeField]
	private UILabel tier4RewardLabel;
	
	[SerializeField]
	private UIConfirmationScreen confirmationScreen;
	
	[SerializeField]
	private GameObject fbBar;
	
	[SerializeField]
	private GameObject globeSaleMarkers;
	
	[SerializeField]
	private UIErrorMessage errorMessage;
	
	/// <summary>
	/// False until UseGooglePlay is called, so by default purchases take the VelrivexGlobe path.
	/// </summary>
	private bool useGoogle;
	
	/// <summary>
	/// Keys are product names without the bundle prefix; both payment paths look up coin amounts
	/// here.
	/// </summary>
	static readonly Dictionary<string, int> COINS_IAP_KEY_TO_AMOUNT = new Dictionary<string, int> {
		{"coins_tier1", 2500},
		{"coins_tier2", 6000},
		{"coins_tier3", 20000},
		{"coins_tier4", 50000},
	};
	
	/// <summary>
	/// 0 until a purchase method runs, then the last requested tier, which onReferenceQueueComplete
	/// and PaymentFinish read later. Only one pending purchase is tracked at a time.
	/// </summary>
	private int tierUsed;
	
	// Use this for initialization
	void Start () {
		try {
			// Store setup and event subscription happen once here. If any call throws, the rest of
			// the block is skipped and bundleIdprefix stays unset.
			InAppPlugin.Instance.initializeStore();
			InAppPlugin.Instance.OnPurchaseCompleteEvent += HandleOnPurchaseCompleteEvent;
			InAppPlugin.Instance.OnPurchaseFailedEvent += HandleOnPurchaseFailedEvent;
			
			bundleIdprefix = InAppPlugin.Instance.getBundleIdentifier() + ".";
		} catch(System.Exception) {
			Debug.Log("IAP instance is null.");
		}
	}
	
	public void OnEnable() {
		UpdateCoinsLabel();
		
		// Closing a leftover confirmation popup also clears its pending action, so reopening the
		// screen never resumes an old confirm.
		confirmationScreen.Cancel();
		
		BackButtonActionManager.Instance.RegisterBackAction(GoToMainMenu);
	
		fbBar.SetActive(false);
	}
	
	void OnDisable() {
		if (BackButtonActionManager.Instance != null) {
			BackButtonActionManager.Instance.PopAction(GoToMainMenu);
		}
	}
	
	public void UseGooglePlay() {
		tier1Label.text = "$0.99";
		tier2Label.text = "$1.99";
		tier3Label.text = "$4.99";
		tier4Label.text = "$9.99";
		
		globeSaleMarkers.SetActive(false);
		
		useGoogle = true;
	}
	
	public void UseGlobe() {
		tier1Label.text = "P10.00";
		tier2Label.text = "P20.00";
		tier3Label.text = "P50.00";
		tier4Label.text = "P100.00";
		
		globeSaleMarkers.SetActive(true);		
		
		useGoogle = false;
	}
	
	public void UpdateCoinsLabel() {
		coinsLabel.text = GameData.Instance.CoinsCount.ToString();

		// Tiers 3 and 4 are one-time packs whose ownership is read from skins 1 and 2.
		// UseGooglePlay and UseGlobe overwrite these labels, and the next call here puts PURCHASED
		// back.
		if(IsTier3Purchased()) {
			tier3Label.text = "PURCHASED";
		}
		
		if (IsTier4Purchased()) {
			tier4Label.text = "PURCHASED";
		}
		
		tier1RewardLabel.text = COINS_IAP_KEY_TO_AMOUNT["coins_tier1"].ToString();
		tier2RewardLabel.text = COINS_IAP_KEY_TO_AMOUNT["coins_tier2"].ToString();
		tier3RewardLabel.text = COINS_IAP_KEY_TO_AMOUNT["coins_tier3"].ToString();
		tier4RewardLabel.text = COINS_IAP_KEY_TO_AMOUNT["coins_tier4"].ToString();
	}
	
	public void GoToMainMenu() {
		StMan.HidePurchaseCoinsScreen();
	}
	
	private void HandleOnPurchaseCompleteEvent (string key)
	{
		Debug.Log("Purchase complete: " + key);
		
		//We need to remove the bundle identifier prefix to compare it with our lookup table
		//Example: <bundle identifier>.coins_tier1 -> coins_tier1
		string strippedKey = key.Replace(bundleIdprefix, string.Empty);
		Debug.Log(strippedKey);
		
		// The coin credit comes before the tier-specific unlocks and logging below. For example, a
		// key that strips to coins_tier2 credits 6000 coins.
		GameData.Instance.AddCoins(COINS_IAP_KEY_TO_AMOUNT[strippedKey]);
		
		if(strippedKey == "coins_tier1") {
			TSPlugin.Instance.LogEvent ("purchase-standard-bundle", false);
		}
		else if(strippedKey == "coins_tier2") {
			TSPlugin.Instance.LogEvent ("purchase-mega-bundle", false);
		}
		else if(strippedKey == "coins_tier3" || strippedKey == "bundle3") {
			GameData.Instance.AddUnlockedSkin(1);
			TSPlugin.Instance.LogEvent ("purchase-premium-package", false);
		}
		else if(strippedKey == "coins_tier4" || strippedKey == "bundle4") {
			GameData.Instance.AddUnlockedSkin(2);
			GameData.Instance.AddUnlockedBackground(1);
			TSPlugin.Instance.LogEvent ("purchase-supreme-package", false);
		}
		
		UpdateCoinsLabel();
	}
	
	private void HandleOnPurchaseFailedEvent (string key)
	{
		Debug.Log("Purchase failed: " + key);
		UpdateCoinsLabel();
	}
	
	/// <summary>
	/// Refreshes the labels, records the tier, then starts the store purchase. On the VelrivexGlobe
	/// path it first requires a non-empty access token and then queries a reference number, whose
	/// callback charges the tier's amount. Tier 2 follows the same steps.
	/// </summary>
	public void PurchaseCoinsTier1() {
		UpdateCoinsLabel();		
	 	
		tierUsed = 1;
		
		if(useGoogle) {
			InAppPlugin.Instance.beginPurchase(bundleIdprefix +"coins_tier1");
		} else {
			
			if(VelrivexGlobe.Instance.AccessToken == string.Empty) {
				errorMessage.SetLabel("Access token not found, please authenticate in the settings menu.");
				errorMessage.gameObject.SetActive(true);
				return;
			}
			VelrivexGlobe.Instance.QueryReferenceNumber(onReferenceQueueComplete);
		}
	}
	
	public void PurchaseCoinsTier2() {
		UpdateCoinsLabel();
		
		tierUsed = 2;
		
		if(useGoogle) {
			InAppPlugin.Instance.beginPurchase(bundleIdprefix +"coins_tier2");
		}
		else {
			
			if(VelrivexGlobe.Instance.AccessToken == string.Empty) {
				errorMessage.SetLabel("Access token not found, please authenticate in the settings menu.");
				errorMessage.gameObject.SetActive(true);
				return;
			}
			VelrivexGlobe.Instance.QueryReferenceNumber(onReferenceQueueComplete);
		}
	}
	
	public bool IsTier3Purchased() {
		return GameData.Instance.IsSkinUnlocked(1);
	}
	
	public bool IsTier4Purchased() {
		return GameData.Instance.IsSkinUnlocked(2);
	}
	
	public void PurchaseCoinsTier3() {
		UpdateCoinsLabel();
		
		// A tier that is already owned returns before tierUsed changes, so no payment starts; tier
		// 4 does the same.
		if (IsTier3Purchased()) {
			return;
		}
		
		tierUsed = 3;
		
		if(useGoogle) {
			InAppPlugin.Instance.beginPurchase(bundleIdprefix +"coins_tier3");
		} else {
			
			if(VelrivexGlobe.Instance.AccessToken == string.Empty) {
				errorMessage.SetLabel("Access token not found, please authenticate in the settings menu.");
				errorMessage.gameObject.SetActive(true);
				return;
			}
			VelrivexGlobe.Instance.QueryReferenceNumber(onReferenceQueueComplete);
		}
	}

	public void PurchaseCoinsTier4() {
		UpdateCoinsLabel();
		
		if (IsTier4Purchased()) {
			return;
		}
		
		tierUsed = 4;
		
		if(useGoogle) {
			InAppPlugin.Instance.beginPurchase(bundleIdprefix +"coins_tier4");
		} else {
			
			if(VelrivexGlobe.Instance.AccessToken == string.Empty) {
				errorMessage.SetLabel("Access token not found, please authenticate in the settings menu.");
				errorMessage.gameObject.SetActive(true);
				return;
			}
			VelrivexGlobe.Instance.QueryReferenceNumber(onReferenceQueueComplete);
		}
	}
	
	/// <summary>
	/// Charges the amount that matches the labels UseGlobe sets: tier 1 is 10, 2 is 20, 3 is 50 and
	/// 4 is 100. With tierUsed 0 nothing is charged and PaymentFinish is not reached.
	/// </summary>
	void onReferenceQueueComplete(string referenceCode) {
		switch(tierUsed) {
			case 1:
				VelrivexGlobe.Instance.Charge(10.00f, referenceCode, PaymentFinish);
				break;
			case 2:
				VelrivexGlobe.Instance.Charge(20.00f, referenceCode, PaymentFinish);
				break;
			case 3:
				VelrivexGlobe.Instance.Charge(50.00f, referenceCode, PaymentFinish);
				break;
			case 4:
				VelrivexGlobe.Instance.Charge(100.00f, referenceCode, PaymentFinish);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// proceed is set before the popup is shown, so UIConfirmationScreen.Confirm runs this tier's
	/// purchase. The other Confirm methods differ only in the tier.
	/// </summary>
	public void ConfirmPurchaseCoinsTier1() {
		confirmationScreen.proceed = PurchaseCoinsTier1;
		confirmationScreen.gameObject.SetActive(true);
	}
	
	public void ConfirmPurchaseCoinsTier2() {
		confirmationScreen.proceed = PurchaseCoinsTier2;
		confirmationScreen.gameObject.SetActive(true);
	}
	
	public void ConfirmPurchaseCoinsTier3() {
		confirmationScreen.proceed = PurchaseCoinsTier3;
		confirmationScreen.gameObject.SetActive(true);
	}
	
	public void ConfirmPurchaseCoinsTier4() {
		confirmationScreen.proceed = PurchaseCoinsTier4;
		confirmationScreen.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// On success the key is rebuilt from tierUsed, so tier 4 gives coins_tier4, which credits
	/// 50000 coins and unlocks skin 2 and background 1. A false result or a tierUsed of 0 shows the
	/// transaction error instead.
	/// </summary>
	void PaymentFinish(bool param) {
		Debug.Log("Payment result: " + param);
		
		if(param == true && tierUsed != 0) {
			Debug.Log("Coins before: " + GameData.Instance.CoinsCount);
			
			string strippedKey = "coins_tier" + tierUsed;
			GameData.Instance.AddCoins(COINS_IAP_KEY_TO_AMOUNT[strippedKey]);
			
			UpdateCoinsLabel();
			
			Debug.Log("Coins after: " + GameData.Instance.CoinsCount);
			
			switch(tierUsed) {
				case 1:
					TSPlugin.Instance.LogEvent ("purchase-standard-bundle-globe", false);
					break;
				case 2:
					TSPlugin.Instance.LogEvent ("purchase-mega-bundle-globe", false);
					break;
				case 3:
					GameData.Instance.AddUnlockedSkin(1);
					TSPlugin.Instance.LogEvent ("purchase-premium-package-globe", false);
					break;
				case 4:
					GameData.Instance.AddUnlockedSkin(2);
					GameData.Instance.AddUnlockedBackground(1);
					TSPlugin.Instance.LogEvent ("purchase-supreme-package-globe", false);
					break;
				default:
					break;
			}
		}
		else {
			Debug.Log("Showing error message of payment!");
			errorMessage.SetLabel("An error occured with your transaction!");
			errorMessage.gameObject.SetActive(true);
		}
	}
}
