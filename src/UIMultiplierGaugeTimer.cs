using UnityEngine;

/// <summary>
/// Only holds inspector references to a gauge sprite and a multiplier label.
/// </summary>
public class UIMultiplierGaugeTimer : MonoBehaviour {

	[SerializeField]
	private UISprite gauge;
	[SerializeField]
	private UILabel multiplierLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
