using UnityEngine;
using System;
using System.Collections;
using PluginObject.FacebookHelper;

namespace TSFacebookUnity
{
    /// <summary>The game's side of Facebook, over FacebookObjectAdapter on the same object: signs the player in and out.</summary>
    public class FacebookGameHandler : MonoBehaviour
    {
        private FacebookObjectAdapter adapter;

        public static FacebookGameHandler Instance { get; private set; }

        public event Action OnLogin;
        public event Action OnLogout;

        public FacebookUser FBUser { get; private set; }

        public bool IsLoggedIn
        {
            get { return FBUser != null && adapter.IsLoggedIn; }
        }

        private void Awake()
        {
            Instance = this;
            adapter = GetComponent<FacebookObjectAdapter>();
            adapter.onLoginCallbackEvent += LoggedIn;
        }

        private void Start()
        {
            adapter.InitializeFB();
        }

        /// <summary>Signs in, or signs out when signed in.</summary>
        public void Login()
        {
            if (IsLoggedIn)
            {
                StartCoroutine(Logout());
            }
            else
            {
                adapter.LoginFB();
            }
        }

        private void LoggedIn(FacebookUser user)
        {
            FBUser = user;
            if (OnLogin != null)
            {
                OnLogin();
            }
        }

        private IEnumerator Logout()
        {
            yield return adapter.LogoutFB();
            adapter.IsProcessing = false;
            FBUser = null;
            if (OnLogout != null)
            {
                OnLogout();
            }
        }
    }
}
