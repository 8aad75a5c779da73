/*
 * A timed prompt with a settable label. When its Hide runs, it closes the payment pop-up and
 * deactivates itself.
 */
using UnityEngine;

public class UIGlobeSuccessTimedPrompt : TimedPrompt {

	[SerializeField]
	private UIGlobePaymentPopUp globePaymentPop;
	[SerializeField]
	private UILabel label;

	protected override void Hide()
	{
		globePaymentPop.GoBack();
		this.gameObject.SetActive(false);
	}

	public void BlockInput()
	{
	}

	public void SetLabel(string text){
		label.text = text;
	}
}
