/*
 * A shop button for one pre-game power-up: on Start it shows that type's price in its label, and
 * when pressed it passes the type to the shopping screen, which checks coins and grants the item.
 */
using UnityEngine;

public class PowerUpPurchaseButton : MonoBehaviour {
	[SerializeField]
	private UIShoppingScreen shoppingScreen;

    [SerializeField]
    private UILabel powerUpLabel;

    [SerializeField]
    private PowerUpPriceDirectory.PreGamePowerUpType powerUpType;

	// Use this for initialization
	void Start () {
        powerUpLabel.text = PowerUpPriceDirectory.GetPriceForPowerUp(powerUpType).ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Purchase() {
        shoppingScreen.PurchasePowerUp(powerUpType);
    }
}
