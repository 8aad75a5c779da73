// Stand-in for the Facebook SDK (not the real SDK, and no sign-in service behind it): FB answers from FBStandIn,
// a user who signs in on this machine, and Facebook.MiniJSON reads JSON with System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);

    public enum HttpMethod
    {
        GET,
        POST
    }

    public class FBResult
    {
        public FBResult(string text, string error = null, Texture2D texture = null)
        {
            Text = text;
            Error = error;
            Texture = texture;
        }

        public string Text { get; private set; }
        public string Error { get; private set; }
        public Texture2D Texture { get; private set; }
    }

    /// <summary>The user who signs in, and whether they cancel app requests; settable.</summary>
    public static class FBStandIn
    {
        public static string Id;
        public static string FirstName;
        public static string LastName;
        public static List<string> LikedPageIds;
        public static List<string> FriendIds;
        public static bool CancelRequests;
        public static readonly List<string> Posts = new List<string>();

        internal static void Reset()
        {
            Id = "100000001";
            FirstName = "Juan";
            LastName = "Dela Cruz";
            LikedPageIds = new List<string> { "200000002" };
            FriendIds = new List<string> { "100000002", "100000003" };
            CancelRequests = false;
            Posts.Clear();
        }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }
        public static string AppId { get; set; }

        public static string UserId
        {
            get { return IsLoggedIn ? FBStandIn.Id : string.Empty; }
        }

        internal static void Reset()
        {
            IsLoggedIn = false;
            AppId = "200000001";
            FBStandIn.Reset();
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            // onHideUnity is never called, and onInitComplete runs at once, before Init returns;
            // the SDK calls onHideUnity when a dialog hides or shows the game.
            onInitComplete();
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            // Signs in at once with no dialog and grants whatever scope is asked for, so here a
            // sign-in can never be declined or cancelled.
            IsLoggedIn = true;
            callback(new FBResult("{\"user_id\":\"" + FBStandIn.Id + "\",\"granted_scopes\":\"" + scope + "\"}"));
        }

        public static void Logout()
        {
            IsLoggedIn = false;
        }

        /// <summary>Answers the Graph paths for the signed-in user: fields, picture, likes and friends; fails offline.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate callback)
        {
            string[] parts = query.Split(new[] { '?' }, 2);
            string path = parts[0].Trim('/');
            Dictionary<string, string> args = (parts.Length > 1 ? parts[1] : string.Empty).Split('&')
                .Select(a => a.Split(new[] { '=' }, 2)).Where(a => a.Length == 2).ToDictionary(a => a[0], a => a[1]);
            string id = path.Split('/')[0];
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                callback(new FBResult(string.Empty, "Network is unreachable"));
            }
            else if (!IsLoggedIn || (id != "me" && id != FBStandIn.Id))
            {
                callback(new FBResult(string.Empty, "(#803) Some of the aliases you requested do not exist: " + id));
            }
            else if (path.EndsWith("/picture"))
            {
                callback(new FBResult(string.Empty, null, new Texture2D(int.Parse(args["width"]), int.Parse(args["height"]))));
            }
            else if (args["fields"].StartsWith("likes"))
            {
                callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "likes", List(FBStandIn.LikedPageIds) } })));
            }
            else if (args["fields"] == "friends")
            {
                callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "friends", List(FBStandIn.FriendIds) } })));
            }
            else
            {
                Dictionary<string, object> user = new Dictionary<string, object> { { "id", FBStandIn.Id }, { "first_name", FBStandIn.FirstName }, { "last_name", FBStandIn.LastName } };
                callback(new FBResult(Json.Serialize(args["fields"].Split(',').Where(user.ContainsKey).ToDictionary(f => f, f => user[f]))));
            }
        }

        private static Dictionary<string, object> List(IEnumerable<string> ids)
        {
            return new Dictionary<string, object> { { "data", ids.Select(i => new Dictionary<string, object> { { "id", i } }).ToList() } };
        }

        public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string picture = "", FacebookDelegate callback = null)
        {
            if (!IsLoggedIn)
            {
                callback(new FBResult(string.Empty, "The user is not logged in."));
                return;
            }
            FBStandIn.Posts.Add(link);
            callback(new FBResult("{\"id\":\"" + toId + "_" + FBStandIn.Posts.Count + "\"}"));
        }

        public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
        {
            if (FBStandIn.CancelRequests)
            {
                callback(new FBResult("{\"cancelled\":true}"));
                return;
            }
            List<object> recipients = (to ?? FBStandIn.FriendIds.ToArray()).Cast<object>().ToList();
            // The request id is a fixed value here, unlike Facebook, which issues a separate id
            // for each request.
            callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "request", "300000001" }, { "to", recipients } })));
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double; null on bad text.</summary>
        public static object Deserialize(string json)
        {
            try
            {
                // Only JsonException is caught, so a null string throws here, whereas MiniJSON
                // returns null for null input.
                return Convert(JsonDocument.Parse(json).RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Internal in this stub, while MiniJSON's Serialize is public.
        /// </summary>
        internal static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
