/*
 * A yes/no popup. The caller stores an action in proceed and activates the object. Confirm runs
 * that action, then Cancel hides the popup and clears proceed, so each confirmation fires at most
 * once. While the popup is active, the back button maps to Cancel.
 */
using UnityEngine;

public class UIConfirmationScreen : MonoBehaviour {
	public delegate void Proceed();

	public Proceed proceed;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable() {
		BackButtonActionManager.Instance.RegisterBackAction(Cancel);
	}
	
	void OnDisable() {
		// OnDisable also runs when the object is destroyed, so the manager may already be null
		// here.
		if (BackButtonActionManager.Instance != null) {
			BackButtonActionManager.Instance.PopAction(Cancel);
		}
	}
	
	public void Confirm() {
		proceed();
		Cancel();
	}
	
	public void Cancel() {
		gameObject.SetActive(false);
		proceed = null;
	}
}
