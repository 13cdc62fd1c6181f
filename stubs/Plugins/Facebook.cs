// Stand-in for the Facebook SDK: its Facebook.MiniJSON namespace, which the game imports without calling anything from it, and its sign-in (below).
namespace Facebook.MiniJSON
{
    static class Json
    {
    }
}

// Stand-in for the Facebook SDK's sign-in (Facebook.Unity): the login gives a local user of this device, named after the
// machine's user, with a token made here; it is kept in PlayerPrefs until LogOut. No network.
namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class AccessToken
    {
        const string UserKey = "FacebookStandIn.UserId";

        public string UserId { get; private set; }
        public string TokenString { get; private set; }

        public static AccessToken CurrentAccessToken
        {
            get { return PlayerPrefs.HasKey(UserKey) ? new AccessToken { UserId = PlayerPrefs.GetString(UserKey), TokenString = "stand-in-token-" + PlayerPrefs.GetString(UserKey) } : null; }
            internal set
            {
                if (value == null)
                    PlayerPrefs.DeleteKey(UserKey);
                else
                    PlayerPrefs.SetString(UserKey, value.UserId);
                PlayerPrefs.Save();
            }
        }

        internal static AccessToken ForLocalUser()
        {
            return new AccessToken { UserId = "fb-" + (uint)Environment.UserName.GetHashCode() };
        }
    }

    public interface ILoginResult
    {
        AccessToken AccessToken { get; }
        string Error { get; }
    }

    public static class FB
    {
        class LoginResult : ILoginResult
        {
            public AccessToken AccessToken { get; set; }
            public string Error { get; set; }
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        // Stand-in-only: the name of the local user.
        public static string UserName
        {
            get { return Environment.UserName; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = AccessToken.ForLocalUser();
            callback(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }
}
