using UnityEngine;

/// <summary>
/// Lets the player pick a payment path. Each choice only switches the purchase coins screen's price
/// labels and provider flag, and Back returns to the shopping screen.
/// </summary>
public class UISelectPaymentMethod : UIScreen {
	[SerializeField]
	private UIPurchaseCoins purchaseCoinsScreen;
	
	public void BlockInput() {}
	
	public void PayWithGooglePlay() {
		Debug.Log("PayWithGooglePlay");
		purchaseCoinsScreen.UseGooglePlay();
	}
	
	public void PayWithGlobe() {
		Debug.Log("PayWithGlobe");
		purchaseCoinsScreen.UseGlobe();
	}
	
	public void Back() {
		Debug.Log("Back");	
		StMan.GoToShoppingScreen();
	}
}
