/*
 * Handles subscriber login, subscription lookup and in-app charging against a remote service and
 * the game's own web server. Login goes LoginUrl, then GetAccessToken to exchange the returned
 * code, then PostSubscriptionToDB, which saves the token and subscriber number in PlayerPrefs for
 * later Charge calls. Charging goes through an Android Java object fetched in Awake, and its
 * result comes back as a string to PaymentFinish. PaymentFinish notifies the queued callbacks and,
 * on success, posts the transaction to the web server. The coroutine methods must be run with
 * StartCoroutine and report raw response text.
 */
using UnityEngine;
using System;
using System.Collections;
using SimpleJSON;

public class VelrivexGlobe : MonoBehaviour {
	public delegate void GlobeResult (string parameter);
	public delegate void PaymentResult(bool pass);
	
	[SerializeField]
	private string appId;
	[SerializeField]
	private string appSecret;
	[SerializeField]
	private string webServer;
	[SerializeField]
	private string shortstring;
	
	/// <summary>
	/// Removed from shortstring when a reference number is built.
	/// </summary>
	private static readonly string SHORT_STRING = "2158";
	private static readonly string LOGIN_URL = "http://{0}/dialog/oauth";
	private static readonly string AUTH_URL = "http://{0}/oauth/access_token";
	
	private static readonly string API_ENDPOINT = "devapi.globelabs.com.ph";
	private static readonly string AUTH_POINT = "developer.globelabs.com.ph";
	
	private static readonly string PAYMENT_URL = "http://{0}/payment/{1}/transactions/amount";
	
	public string LoginUrl{
		get{
			return string.Format(LOGIN_URL,AUTH_POINT)+"?app_id="+appId;
		}
	}
	
	/// <summary>
	/// Kept in PlayerPrefs and saved at once, so the value survives restarts; it is empty when
	/// never set.
	/// </summary>
	public string AccessToken{
		get{
			return PlayerPrefs.GetString("access_token_globe",string.Empty);
		}
		set{
			PlayerPrefs.SetString("access_token_globe",value);
			PlayerPrefs.Save();
		}
	}
	
	public string SubscriberNumber{
		get{
			return PlayerPrefs.GetString("subscriber_number_globe",string.Empty);
		}
		set{
			PlayerPrefs.SetString("subscriber_number_globe",value);
			PlayerPrefs.Save();
		}
	}
	
	public string Password{
		get{
			return PlayerPrefs.GetString("password_globe",string.Empty);
		}
		set{
			PlayerPrefs.SetString("password_globe",value);
			PlayerPrefs.Save();
		}
	}
	
	public string WebServer {
		get { return webServer; }
	}
	
	public IEnumerator GetAccessToken(string code,GlobeResult callback){
		
		// An empty code reports an error string through the callback and sends nothing.
		if(code == string.Empty){
			
			if(callback != null) callback("Error: missing code parameter");
			yield break;
		}
		string key = WWW.EscapeURL(appId);
		string secret = WWW.EscapeURL(appSecret);
		// Strips the web server redirect prefix, so the same code value is sent whether the caller
		// passes the whole redirect URL or the bare code.
		string encode = WWW.EscapeURL(code.Replace(webServer + "redirect/?code=", string.Empty));
		string url = string.Format(AUTH_URL,AUTH_POINT);
		
		WWWForm form = new WWWForm();
		form.AddField("app_id",key);
		form.AddField("app_secret",secret);
		form.AddField("code",encode);
		
		WWW www = new WWW(url,form);
		
		yield return www;
		
		if(callback != null) callback(www.text);
	}
	
	public IEnumerator PostSubscriptionToDB(string accessToken, string subscriberNumber, string password, GlobeResult callback) {
		
		AccessToken = accessToken;
		SubscriberNumber = subscriberNumber;
		password = WWW.EscapeURL (password);
		
		Debug.Log (subscriberNumber);
		// Sends the token, number and escaped password as GET query parameters to the web server's
		// redirect endpoint.
		WWW www = new WWW(webServer + "redirect/" + "?access_token=" + accessToken + "&subscriber_number=" + subscriberNumber + "&password=" + password);
	
		yield return www;
		
		Debug.Log (www.text);
		
		if(callback != null) callback(www.text);
		
		
	}
	
	public void QueryReferenceNumber(GlobeResult callback){
		
		// Appends seven time-derived digits: minute plus day (two), second plus month (two) and
		// milliseconds (three). Minute 30 on day 15, second 10 in March and 7 ms give "4513007";
		// both sums stay under 100, so each pair is two digits.
		string referenceNumber = shortstring;
		
		referenceNumber = referenceNumber.Replace(SHORT_STRING, string.Empty);
		
		string hour, secS, milli;
		hour = (DateTime.Now.Minute + DateTime.Now.Day).ToString("00");
		secS = (DateTime.Now.Second + DateTime.Now.Month).ToString("00");
		milli = (DateTime.Now.Millisecond).ToString("000");
		referenceNumber += hour+string.Empty+secS+string.Empty+milli;
		
		if(callback != null) callback(referenceNumber);
	}
	
	
	public IEnumerator CheckSubscribtion(string subscriberNumber, GlobeResult callback) {
		
		WWW www = new WWW(webServer + "dbauth/" + "?subscriber_number=" + subscriberNumber);
		
		yield return www;
		
		if(callback != null) {
			callback(www.text);
		} 
	}
	
	
#region Charging Section
	
	#region Android Implementation
	
	private AndroidJavaObject globeCharger;
	
	#endregion
	
	public static VelrivexGlobe Instance {
		get {
			return instance;
		}
	}
	
	// singleton design pattern
	private static VelrivexGlobe instance;
	
	void Awake () {
		
		instance = GetComponent<VelrivexGlobe>();
		
		
		// Gets the charging object from the current Android activity through its getGlobeCharger
		// method; Charge relies on this call having succeeded.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		globeCharger = currentActivity.Call<AndroidJavaObject>("getGlobeCharger");
		
		
	}
	
	public void Charge (float amount,string referenceNumber,PaymentResult callback) {
		
		// Callbacks build up until PaymentFinish runs, and then all of them receive the same
		// result.
		onPaymentFinish += callback;
		
		// Uses the token and subscriber number saved by PostSubscriptionToDB.
		globeCharger.Call("charge",new object[]{AccessToken,SubscriberNumber,amount,referenceNumber});
		
	}
	
	void PaymentFinish (string message) {
		
		Debug.Log(message);
		// With no callback registered, the message is only logged and nothing is posted.
		if(onPaymentFinish != null)
		{
			// Calls the coroutine to store the payment information in the DB 
			
			// Invokes the PaymentResult Delegate 
			// If the Payment passes- The delegate is instantiated with an argument of TRUE, false otherwise
			bool pass = !message.Contains("error");
			onPaymentFinish(pass);
			
			if(pass) {
				// A success message is read for amountTransaction.referenceCode and
				// paymentAmount.totalAmountCharged, which are posted with success set to 1.
				var returnData = SimpleJSON.JSON.Parse(message);
				JSONNode amountTransaction = returnData["amountTransaction"];
				string refNumber = amountTransaction["referenceCode"].Value;
				JSONNode paymentAmount = amountTransaction["paymentAmount"];
				float amount = paymentAmount["totalAmountCharged"].AsFloat;
				
				Debug.Log ("refNumber: " + refNumber + " amount: " + amount); 
				StartCoroutine(PostPaymentDetails(refNumber, amount, 1));
			}
			
		}
		
		// Cleared so each registered callback fires for one payment only.
		onPaymentFinish = null;
		
	}
	
	IEnumerator PostPaymentDetails(string referenceNumber, float amount, int progress) {
		
		
		string url = webServer + "transaction/" + "?reference_number=" + referenceNumber + "&amount=" + amount + "&success=" + progress;
		
		Debug.Log (url);
		WWW web = new WWW(url);
		yield return web;
			
		Debug.Log ("Posting finished!");
		
	}
	
	private PaymentResult onPaymentFinish;
	
#endregion
}
