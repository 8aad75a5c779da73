/*
 * Guides linking a payment account through three panels: auth, then wait while a web view logs in,
 * then registration. The URL the web view reports is exchanged for an access token, the subscriber
 * number from that reply is checked, and the result sets the password instructions. Register posts
 * the subscription, and AuthFinish shows a timed prompt. accessToken and mobiledevice carry the
 * values from VerifySubsriber to Register.
 */
using UnityEngine;
using SimpleJSON;

public class UIGlobePaymentPopUp : UIScreen {
	[SerializeField]
	private GameObject authProcess;
	[SerializeField]
	private GameObject regProcess;
	[SerializeField]
	private GameObject waitProcess;
	[SerializeField]
	private UILabel password;
	[SerializeField]
	private UIGlobeSuccessTimedPrompt authCompPrompt;
	[SerializeField]
	private UILabel passwordInstruction;
	private string accessToken;
	private string mobiledevice;

	/// <summary>
	/// Every enable resets the panels, so reopening the pop-up starts again at the authentication
	/// step.
	/// </summary>
	void OnEnable()
	{
		authProcess.SetActive(true);
		regProcess.SetActive(false);
		waitProcess.SetActive(false);
	}

	void Start () 
	{
		authCompPrompt.gameObject.SetActive(false);	
	}

	public void GoBack()
	{
		StMan.HideGlobePopUp();
	}
	public void BlockInput()
	{
		Debug.Log("BlockInput");	
	}
	
	public void Authenticate ()
	{
		WebViewPlugin.Instance.onReceiveUrl += OnReceiveUrl;
		WebViewPlugin.Instance.ShowWebView(VelrivexGlobe.Instance.LoginUrl, VelrivexGlobe.Instance.WebServer);
		authProcess.SetActive(false);
		waitProcess.SetActive(true);
	}

	void OnReceiveUrl(string param) {
		authProcess.SetActive(false);
		StartCoroutine(VelrivexGlobe.Instance.GetAccessToken(param, VerifySubsriber));
	}

	void VerifySubsriber(string param){
		JSONNode resultList = JSON.Parse(param);
		accessToken = resultList["access_token"].Value;
		mobiledevice = resultList["subscriber_number"].Value;
		StartCoroutine(VelrivexGlobe.Instance.CheckSubscribtion(mobiledevice, HandleVerification));
	}

	void HandleVerification(string param){
		waitProcess.SetActive(false);
		regProcess.SetActive(true);
		// A non-empty reply is stored as the existing password, and Register then requires the
		// typed password to match it. An empty reply means a new registration with whatever the
		// user types.
		if(param != string.Empty)
		{
			passwordInstruction.text = "Subscriber number existing. Please enter your given password.";
			VelrivexGlobe.Instance.Password = param;
		}
		else{
			passwordInstruction.text = "Please enter a password to complete registration.";
		}
	}

	public void Register ()
	{
		if( VelrivexGlobe.Instance.Password != string.Empty)
		{
			if(VelrivexGlobe.Instance.Password != password.text){
				authCompPrompt.SetLabel("Password mismatch!");
				authCompPrompt.gameObject.SetActive(true);
			}
			else{
				StartCoroutine(VelrivexGlobe.Instance.PostSubscriptionToDB(accessToken, mobiledevice, password.text, AuthFinish));
			}
		}
		else{
			StartCoroutine(VelrivexGlobe.Instance.PostSubscriptionToDB(accessToken, mobiledevice, password.text, AuthFinish));
		}
	}

	public void AuthFinish(string param){
		authCompPrompt.SetLabel("You can now make purchases using your Globe load!");
		authCompPrompt.gameObject.SetActive(true);
	}

}
