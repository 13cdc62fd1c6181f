// Stand-in for UnityEngine.WWW: the scripts only name the type and escape URLs with it.
using System.Net;

namespace UnityEngine
{
    public class WWW
    {
        WWW()
        {
        }

        // Form-style escaping as Unity does it (a space becomes '+').
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
