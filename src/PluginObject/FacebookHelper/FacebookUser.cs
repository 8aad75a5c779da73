/*
 * Holds one Facebook user's id, names, profile picture, page-like flag and friend ids, each filled
 * in by its own Graph API request. API_GetInitialUserDetails stores the id and callbacks, then
 * fires the name, picture, likes and friends requests together. Each reply lands in its own
 * handler, which fills its fields and invokes the matching callback, so callbacks can arrive in
 * any order and the getters return defaults until then. FacebookUtils builds the picture path from
 * an optional size and type.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using SimpleJSON;

namespace PluginObject.FacebookHelper {
	public class FacebookUser{

		public string Id {
			get {
				return id;
			}
		}

		public string FirstName {
			get {
				return firstName;
			}
		}

		public string LastName {
			get {
				return lastName;
			}
		}

		public Texture2D ProfilePic {
			get {
				return profilePic;
			}
		}

		public bool HasLikedPage {
			get {
				return hasLikedPage;
			}
		}

		/// <summary>
		/// Null fields are left out of the picture request.
		/// </summary>
		public struct PicDetails {
			public int? width;
			public int? height;
			public string type;
		}

        /// <summary>
        /// Lists friend ids in brackets with the current user's id last: friends a and b give
        /// "[a,b,me]". friendIds is only set after the friends reply has been handled.
        /// </summary>
        public string FriendIDsString {
            get {
                string concat = "[";
                foreach (string s in friendIds) {
                    concat += s + ",";
                }
                concat += FB.UserId;
                concat += "]";
                
                return concat;
            }
        }

        public List<string> FBFriendIds {
            get { return friendIds; }
        }

		private FacebookObjectAdapter.OnLoginCallback loginCallback;
		private FacebookObjectAdapter.OnPictureCallback pictureCallback;
        private FacebookObjectAdapter.OnLikeCallback likeCallback;

        private string id;
		private string firstName;
		private string lastName;
		private Texture2D profilePic;
		private bool hasLikedPage;

        private List<string> friendIds;

		public void API_GetInitialUserDetails(string id, PicDetails details, FacebookObjectAdapter.OnLoginCallback loginCallback, FacebookObjectAdapter.OnPictureCallback pictureCallback, FacebookObjectAdapter.OnLikeCallback likeCallback){

			this.id = id;
			this.loginCallback = loginCallback;
			this.pictureCallback = pictureCallback;
            this.likeCallback = likeCallback;

			System.Text.StringBuilder loginAPI = new System.Text.StringBuilder();
			// Requests only id, first_name and last_name for the given user.
			loginAPI.Append ("/").Append(id).Append("?fields=id,first_name,last_name");

            string picURL = FacebookUtils.GetPictureURL(id, details.width, details.height, details.type); 

            FB.API(loginAPI.ToString(), HttpMethod.GET, InitialUserDetails);
			FB.API(picURL, HttpMethod.GET, ProfilePicUserDetails);
            CheckForLikes();
            // Friends are read for "/me", the logged-in user, not for the id passed in.
            FB.API("/me?fields=friends", HttpMethod.GET, FriendResults);
		}

        public void CheckForLikes() {
            if (FB.IsLoggedIn) {
                // The root node has no name, so the query renders as "likes.fields(name,id)".
                APIField checkLike = new APIField();
                APIField likes = checkLike.addAPIField("likes");
                likes.addAPIField("name");
                likes.addAPIField("id");

                FB.API("/me?fields=" + checkLike.ToString(), HttpMethod.GET, LikeResults);
            }
        }

        private void FriendResults(FBResult result) {
            this.friendIds = new List<string>();
            JSONNode node = JSON.Parse(result.Text);
            JSONNode friendsNode = node["friends"]["data"];

            for (int i = 0; i < friendsNode.Count; i++) {
                this.friendIds.Add(friendsNode[i]["id"]);
            }

            Debug.Log(FriendIDsString);
        }

        private void LikeResults(FBResult result) {
            // On error the like flag is not set and likeCallback is not invoked.
            if (result.Error != null) {
                Debug.Log(result.Error);
                return; 
            } else {
                var responseData = Json.Deserialize(result.Text) as Dictionary<string, object>;
                object obj;
                if (responseData.TryGetValue("likes", out obj)) {
                    var data = obj as Dictionary<string, object>;
                    if (data.TryGetValue("data", out obj)) {
                        var objArr = obj as List<object>;

                        for (int i = 0; i < objArr.Count; i++) {
                            var item = objArr[i] as Dictionary<string, object>;
                            if (item.TryGetValue("id", out obj)) {
                                var id = obj as string;
                                // The first entry whose id equals the app id sets hasLikedPage and
                                // ends the scan.
                                if (id == FB.AppId) {
                                    hasLikedPage = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Invoked whether or not a match was found, so handlers must read HasLikedPage to
                // get the result.
                if (likeCallback != null)
                    likeCallback(this);
            }
        }

		private void InitialUserDetails(FBResult fbResult){
			Debug.Log (fbResult.Text);
			var responseData = Json.Deserialize(fbResult.Text) as Dictionary<string, object>;
			object obj;
			
			// A missing key or an unparsable body leaves the names unchanged, and loginCallback
			// still runs.
			if (responseData != null && responseData.TryGetValue ("first_name", out obj)){
				firstName = (string)obj;
			}
			
			if (responseData != null && responseData.TryGetValue ("last_name", out obj)) {
				lastName = (string)obj;
			}
			
			if (loginCallback != null)
				loginCallback(this);
		}

		private void ProfilePicUserDetails(FBResult fbResult){
			// The texture comes straight from the response, and pictureCallback fires after it is
			// set.
			profilePic = fbResult.Texture;
			
			if (pictureCallback != null)
				pictureCallback(this);
		}

		public override string ToString(){
			return string.Format ("[FacebookUser] id: {0}, name: {1} {2}.", id, firstName, lastName);
		}
		
		public delegate void FacebookFriendQuery(FacebookUser fbUser);
	}
	
	
	internal static class FacebookUtils {
        /// <summary>
        /// Each non-null argument adds a query pair: id 42 with width and height 128 and no type
        /// gives "/42/picture?g&amp;width=128&amp;height=128", and with all three null the bare
        /// path is returned.
        /// </summary>
        public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null) {
			string url = string.Format("/{0}/picture", facebookID);
			string query = width != null ? "&width=" + width.ToString() : "";
			query += height != null ? "&height=" + height.ToString() : "";
			query += type != null ? "&type=" + type : "";
			if (query != "")
            	url = url + "?g" + query;
          
            return url;
		}
	}
}
