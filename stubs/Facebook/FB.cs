// Stand-in for the Facebook SDK's sign-in and Graph API (Facebook.Unity.FB): signs in the account named by GAME_FB_USER.
using System;
using System.Collections.Generic;
using System.Text;

namespace Facebook.Unity
{
    public static class FB
    {
        private static readonly Dictionary<string, FacebookAccount> _tokens = new Dictionary<string, FacebookAccount>();
        private static FacebookAccount _account;

        static FB()
        {
            UnityEngine.Engine.SceneReset += () =>
            {
                IsInitialized = false;
                _account = null;
                _tokens.Clear();
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            // The callback runs synchronously inside Init; in the Facebook SDK on mobile, it
            // arrives later.
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// Does nothing here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>Signs in GAME_FB_USER ("First Last"); unset or empty, the player cancels.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null)
        {
            string name = (Environment.GetEnvironmentVariable("GAME_FB_USER") ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                LogOut();
                if (callback != null) callback(new Result { Cancelled = true });
                return;
            }

            // The last space splits first from last name: "Ann Lee Park" gives "Ann Lee" and
            // "Park", and a single word becomes the first name with an empty last name.
            int split = name.LastIndexOf(' ');
            _account = new FacebookAccount(IdForName(name),
                split < 0 ? name : name.Substring(0, split).Trim(),
                split < 0 ? string.Empty : name.Substring(split + 1));
            // Every sign-in issues a fresh token, and earlier tokens stay in _tokens until a scene
            // reset, so AccountForToken still resolves them.
            string token = "fbtoken-" + Guid.NewGuid().ToString("N");
            _tokens[token] = _account;
            AccessToken.CurrentAccessToken = new AccessToken(token, _account.Id, new List<string>(permissions ?? new string[0]));
            if (callback != null) callback(new Result());
        }

        public static void LogOut()
        {
            _account = null;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "/me?..." and "/&lt;signed-in id&gt;?..." with id, first_name and last_name (no
        /// picture); any other id with just its id; with no one signed in, an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            Result result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "Not signed in";
            }
            else
            {
                string id = query.TrimStart('/');
                int end = id.IndexOfAny(new[] { '?', '/' });
                if (end >= 0) id = id.Substring(0, end);

                if (id == "me" || id == _account.Id)
                {
                    result.ResultDictionary["id"] = _account.Id;
                    result.ResultDictionary["first_name"] = _account.FirstName;
                    result.ResultDictionary["last_name"] = _account.LastName;
                }
                else
                {
                    result.ResultDictionary["id"] = id;
                }
            }
            if (callback != null) callback(result);
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            // The SDK opens a share dialog; this stub only logs and reports success with PostId
            // null.
            UnityEngine.Debug.Log("Facebook share link: " + contentURL + " title \"" + contentTitle + "\" description \"" + contentDescription + "\" photo " + photoURL);
            if (callback != null) callback(new Result());
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                // No token is refreshed here; the current token stays as it is, and only its
                // absence gives an error.
                if (callback != null) callback(new Result { Error = IsLoggedIn ? null : "Not signed in" });
            }

            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                // Only logs here and reports success, with no invite dialog.
                UnityEngine.Debug.Log("Facebook app invite: " + appLinkUrl + " preview " + previewImageUrl);
                if (callback != null) callback(new Result());
            }
        }

        /// <summary>For the backend stand-in: the account behind a token this stand-in issued, or null.</summary>
        internal static FacebookAccount AccountForToken(string token)
        {
            FacebookAccount account;
            return token != null && _tokens.TryGetValue(token, out account) ? account : null;
        }

        /// <summary>A stable 15-digit id from the name (FNV-1a over its UTF-8 bytes).</summary>
        private static string IdForName(string name)
        {
            ulong hash = 14695981039346656037UL;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                hash = (hash ^ b) * 1099511628211UL;
            }
            return "1000" + (hash % 100000000000UL).ToString("D11");
        }
    }

    internal sealed class FacebookAccount
    {
        public readonly string Id;
        public readonly string FirstName;
        public readonly string LastName;

        public FacebookAccount(string id, string firstName, string lastName)
        {
            Id = id;
            FirstName = firstName;
            LastName = lastName;
        }

        public string FullName { get { return (FirstName + " " + LastName).Trim(); } }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }
    }
}
