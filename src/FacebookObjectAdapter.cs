/*
 * Wraps the Facebook SDK for init, login, wall posts and friend invites, and exposes it as a
 * singleton set in Awake. Each request sets IsProcessing to true and its SDK callback sets it back
 * to false, so callers can poll it while a request is pending. When init finds an existing
 * session, or after login, it builds a FacebookUser that fires the public login, picture and like
 * delegates as its data arrives. If init finds no session, onInitLoginFailedEvent is raised
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Facebook;
using Facebook.MiniJSON;
using PluginObject.FacebookHelper;

public class FacebookObjectAdapter : MonoBehaviour {

    /// <summary>
    /// Requested at login, joined into one string such as "email,publish_actions,user_likes".
    /// </summary>
    [SerializeField]
    private string[] permissions = { "email", "publish_actions", "user_likes"};
    [SerializeField]
    private string postToWallTitle = string.Empty;
    [SerializeField]
    private string postToWallPic = string.Empty;
    [SerializeField]
    private string postToWallLinkName = string.Empty;
    [SerializeField]
    private string inviteTitle = string.Empty;
    [SerializeField]
    private string inviteMessage = string.Empty;
    
    
    private bool hasInit;
    public bool HasInit { 
        get { return hasInit; } 
    }
    public bool IsLoggedIn {
        get { return FB.IsLoggedIn;  }
    }
	public bool IsProcessing {
		get { return isProcessing; }
		set { isProcessing = value; }
	}
	
	private bool isProcessing;

    private FacebookUser currentUser;
    
    public void InitializeFB() {
		isProcessing = true;
        FB.Init(OnFBInitialized, null);
    }

    public void LoginFB() {
		isProcessing = true;

        StringBuilder permission = new StringBuilder();
        for (int i = 0; i < permissions.Length; i++)
        {
            permission.Append(permissions[i]);
            // The comma is skipped after the last entry so the list has no trailing separator.
            if (i < permissions.Length - 1)
            {
                permission.Append(",");
            }
        }

        FB.Login(permission.ToString(), OnFBLogin);
    }

    /// <summary>
    /// Must be run with StartCoroutine; it finishes two seconds after the logout call.
    /// </summary>
    public System.Collections.IEnumerator LogoutFB()
    {
		isProcessing = true;
        FB.Logout();
        yield return new WaitForSeconds(2);
    }
    
    
    public void PostToWall() {
		isProcessing = true;

        // Posts to the current user's feed with a link that carries the app id and either the
        // user's id or "guest" when not logged in; errors are only logged.
        FB.Feed(
            toId: FB.UserId,
            link: "https://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest"),
            linkName: postToWallLinkName,
            linkCaption: postToWallTitle,
            picture: postToWallPic
            , callback: FBResult => {
				isProcessing = false;
                if (FBResult.Error != null)
                {
                    Debug.Log(FBResult.Error);
                }
            }
        ); 
    }

    public void InviteFriends() {

		isProcessing = true;

        FB.AppRequest(message: inviteMessage,
            to: null,
            filters: "",
            excludeIds: null,
            maxRecipients: null,
            data: "",
            title: inviteTitle,
            callback: OnAppRequestCallback
        );



    }

    private void OnFBInitialized() {
		isProcessing = false;
        // Set only in the init callback, so HasInit stays false until the SDK has finished
        // initializing.
        hasInit = true;
        if (FB.IsLoggedIn)
        {
            Debug.Log("User " + FB.UserId + " is already logged in!");
            initializeFacebookUser();
        }
        else if (onInitLoginFailedEvent != null)
        {
            onInitLoginFailedEvent();
        }
    }

    private void OnFBLogin(FBResult fbResult) {
		isProcessing = false;
        Debug.Log("User " + FB.UserId + " has logged in!");
        initializeFacebookUser();
    }

    public void OnAppRequestCallback(FBResult result) {
		isProcessing = false;
        
        // The response text is parsed as a JSON object: a "cancelled" key logs the dialog as
        // cancelled and a "request" key logs that the invites were sent.
        Dictionary<string, object> responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;

        object obj;

        if (responseObject.TryGetValue("cancelled", out obj))
        {
            Debug.Log("Request Cancelled");
        }
        else if (responseObject.TryGetValue("request", out obj))
        {
            Debug.Log("Request Sent");
        } 
        
    }

    public delegate void OnLoginCallback(FacebookUser fbUser);
    public OnLoginCallback onLoginCallbackEvent;

    public delegate void OnPictureCallback(FacebookUser fbUser);
    public OnPictureCallback onPictureCallbackEvent;

    public delegate void OnLikeCallback(FacebookUser fbUser);
    public OnLikeCallback onLikeCallbackEvent;

    public delegate void OnInitLoginFailed();
    public OnInitLoginFailed onInitLoginFailedEvent;

#region Singleton
    private static FacebookObjectAdapter instance;
    public static FacebookObjectAdapter Instance {
        get {
            return instance;
        }
    }

    private void Awake() {
        instance = GetComponent<FacebookObjectAdapter>();
    }

#endregion

    private void initializeFacebookUser()
    {
        currentUser = new FacebookUser();
        FacebookUser.PicDetails details = new FacebookUser.PicDetails();
        // The profile picture is requested at 128 by 128.
        details.width = 128;
        details.height = 128;
        // The delegates are passed as they stand now, so handlers added to these events later are
        // not called for this user.
        currentUser.API_GetInitialUserDetails(FB.UserId, details, onLoginCallbackEvent, onPictureCallbackEvent, onLikeCallbackEvent);
    }
   
}
