// Stand-in for the Facebook SDK's sign-in (namespace Facebook.Unity), written for this project:
// a plain stand-in that logs a local user in, shares a link and sends a game request to one local
// friend, each answering on a later frame, with no network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult { }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IShareResult : IResult { }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public static class FB
    {
        class LoginResult : ILoginResult { }

        class Result : IShareResult, IAppRequestResult
        {
            public string Error { get { return null; } }
            public bool Cancelled { get { return false; } }
            public IEnumerable<string> To { get; set; }
        }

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

        public static void ShareLink(Uri contentURL, FacebookDelegate<IShareResult> callback = null)
        {
            Host.Out("facebook share " + contentURL);
            Host.Later(() => callback(new Result()));
        }

        public static void AppRequest(string message, FacebookDelegate<IAppRequestResult> callback = null)
        {
            Host.Out("facebook invite");
            Host.Later(() => callback(new Result { To = new[] { "local-friend" } }));
        }
    }
}
