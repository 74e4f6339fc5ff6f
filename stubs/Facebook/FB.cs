// Stand-in for the Facebook SDK's sign-in (namespace Facebook.Unity), written for this project:
// a plain stand-in that logs a local user in on a later frame, with no network.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult { }

    public static class FB
    {
        class LoginResult : ILoginResult { }

        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { onInitComplete(); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Host.Out("facebook login");
            Host.Later(() =>
            {
                IsLoggedIn = true;
                callback(new LoginResult());
            });
        }
    }
}
