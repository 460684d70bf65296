// Stand-in for the Facebook Unity SDK: a plain local sign-in with a configurable user, no network.
// Every call answers at once (synchronously) from the settings below and is written to Calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>How a login or share dialog of the stand-in ends.</summary>
    public enum FBOutcome { Success, Cancelled, Error }

    public static class FB
    {
        public class Friend
        {
            public string id, first_name, last_name;
            public Friend(string id, string firstName, string lastName) { this.id = id; first_name = firstName; last_name = lastName; }
        }

        // Stand-in settings (not SDK API): the user who signs in, the friends, how dialogs end.
        public static string UserId, FirstName, LastName, Name, Email, AppLink;
        public static List<Friend> Friends;
        public static FBOutcome LoginOutcome, ShareOutcome;
        // Stand-in records: each call in order, e.g. "Init", "API GET /me?fields=name", "API POST me/scores score=57".
        public static List<string> Calls;
        public static List<string> GrantedPermissions;

        public static bool IsInitialized { get; private set; }
        /// <summary>A test may set it before Init to stand for a session kept from an earlier run.</summary>
        public static bool IsLoggedIn { get; set; }

        static int callbackId;
        static HideUnityDelegate onHide;

        static FB() { Reset(); }

        /// <summary>Back to the default user and outcomes, not initialized, logged out, no records.</summary>
        public static void Reset()
        {
            UserId = "1000000000000001"; FirstName = "Test"; LastName = "User"; Name = "Test User"; Email = "test.user@example.com"; AppLink = "https://example.com/app";
            Friends = new List<Friend> { new Friend("1000000000000002", "Ann", "Lee"), new Friend("1000000000000003", "Ravi", "Shah") };
            LoginOutcome = FBOutcome.Success; ShareOutcome = FBOutcome.Success;
            Calls = new List<string>(); GrantedPermissions = new List<string>();
            IsInitialized = false; IsLoggedIn = false; callbackId = 0; onHide = null;
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Calls.Add("Init");
            IsInitialized = true;
            // The hide callback is only stored: login and share here never call it, unlike the
            // SDK, whose dialogs call it as they cover and uncover the game. Only DeliverHideUnity
            // calls it.
            onHide = onHideUnity;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>Test entry: an SDK dialog covers the game (false) or closes and shows it again (true).</summary>
        public static void DeliverHideUnity(bool isUnityShown) { if (onHide != null) onHide(isUnityShown); }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            Calls.Add("GetAppLink");
            // The answer is always the configured AppLink. The SDK gives the link the app was
            // opened from, and no URL when it was not opened from one.
            callback(new FBResult(new Dictionary<string, object> { { "url", AppLink } }) { Url = AppLink });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            List<string> asked = permissions == null ? new List<string>() : permissions.ToList();
            Calls.Add("LogInWithReadPermissions " + string.Join(",", asked));
            FBResult result;
            if (LoginOutcome == FBOutcome.Success)
            {
                IsLoggedIn = true;
                // Every permission asked for is granted and declined_permissions stays empty. On
                // the real service the person may decline some, and those are left out of the
                // granted list.
                GrantedPermissions = asked;
                result = new FBResult(new Dictionary<string, object> {
                    { "permissions", string.Join(",", asked) },
                    { "expiration_timestamp", DateTimeOffset.UtcNow.AddDays(60).ToUnixTimeSeconds().ToString() },
                    { "access_token", "stand-in-token-" + UserId },
                    { "user_id", UserId },
                    { "last_refresh", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() },
                    { "granted_permissions", asked.Cast<object>().ToList() },
                    { "declined_permissions", new List<object>() },
                    { "callback_id", NextCallbackId() } });
            }
            else
            {
                result = Outcome(LoginOutcome, "Login failed");
            }
            if (callback != null) callback(result);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback = null)
        {
            Calls.Add("FeedShare " + link + " " + linkName);
            FBResult result = ShareOutcome == FBOutcome.Success
                ? new FBResult(new Dictionary<string, object> { { "postId", UserId + "_" + Calls.Count }, { "callback_id", NextCallbackId() } })
                : Outcome(ShareOutcome, "Share failed");
            if (callback != null) callback(result);
        }

        public static void LogOut()
        {
            Calls.Add("LogOut");
            IsLoggedIn = false;
            GrantedPermissions = new List<string>();
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
        {
            Calls.Add("API " + method + " " + query + (formData == null ? "" : " " + Encoding.UTF8.GetString(formData.data)));
            FBResult result = Graph(query, method);
            if (callback != null) callback(result);
        }

        static FBResult Outcome(FBOutcome outcome, string error)
        {
            return outcome == FBOutcome.Cancelled
                ? new FBResult(new Dictionary<string, object> { { "cancelled", true }, { "callback_id", NextCallbackId() } })
                : FBResult.Failed(error);
        }

        static string NextCallbackId() { return (++callbackId).ToString(); }

        /// <summary>Answers the Graph paths the game asks for from the settings; anything else is an error.</summary>
        static FBResult Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn) return FBResult.Failed("An active access token must be used to query information about the current user.");
            string[] parts = query.TrimStart('/').Split('?');
            var args = new Dictionary<string, string>();
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] kv = pair.Split('=');
                    args[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                }
            string[] path = parts[0].Split('/');
            string[] fields = args.ContainsKey("fields") ? args["fields"].Split(',') : new[] { "id", "name" };
            Dictionary<string, object> who = Profile(path[0] == "me" ? UserId : path[0]);
            if (who == null) return FBResult.Failed("Unsupported " + method + " request: no object " + path[0]);

            if (method == HttpMethod.GET && path.Length == 1) return new FBResult(Select(who, fields));
            if (method == HttpMethod.GET && path.Length == 2 && path[1] == "picture")
            {
                int width, height;
                if (!args.ContainsKey("width") || !int.TryParse(args["width"], out width)) width = 50;
                if (!args.ContainsKey("height") || !int.TryParse(args["height"], out height)) height = 50;
                // The texture has only the asked size and holds no picture. The SDK gives the
                // downloaded profile image here.
                return new FBResult(new Dictionary<string, object>(), new Texture2D(width, height));
            }
            if (method == HttpMethod.GET && path.Length == 2 && path[0] == "me" && path[1] == "friends")
            {
                // Every configured friend is listed, whether or not user_friends was granted. The
                // Graph API needs that permission and lists only friends who also use the app.
                List<object> data = Friends.Select(f => (object)Select(Profile(f.id), fields)).ToList();
                return new FBResult(new Dictionary<string, object> {
                    { "data", data }, { "summary", new Dictionary<string, object> { { "total_count", Friends.Count } } } });
            }
            if (method == HttpMethod.POST && path.Length == 2 && path[0] == "me" && path[1] == "scores")
                return new FBResult(new Dictionary<string, object> { { "success", true } });
            return FBResult.Failed("Unsupported " + method + " request: " + parts[0]);
        }

        static Dictionary<string, object> Profile(string id)
        {
            if (id == UserId)
            {
                var me = new Dictionary<string, object> { { "id", UserId }, { "first_name", FirstName }, { "last_name", LastName }, { "name", Name } };
                // As on the real service, the email comes only with the email permission.
                if (Email != null && GrantedPermissions.Contains("email")) me["email"] = Email;
                return me;
            }
            Friend f = Friends.FirstOrDefault(x => x.id == id);
            return f == null ? null : new Dictionary<string, object> {
                { "id", f.id }, { "first_name", f.first_name }, { "last_name", f.last_name }, { "name", f.first_name + " " + f.last_name } };
        }

        static Dictionary<string, object> Select(Dictionary<string, object> who, string[] fields)
        {
            var result = new Dictionary<string, object> { { "id", who["id"] } };
            foreach (string field in fields)
                if (who.ContainsKey(field)) result[field] = who[field];
            return result;
        }
    }
}
