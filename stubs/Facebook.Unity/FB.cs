/*
 * Stand-in for the Facebook SDK's FB class. Nothing leaves the machine: initialising, logging in,
 * logging out and sharing a link succeed at once. The login is kept in PlayerPrefs, as the SDK
 * keeps its access token in the app's data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string SessionKey = "facebook_sdk_session";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return IsInitialized && PlayerPrefs.GetInt(SessionKey) == 1; }
        }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            PlayerPrefs.SetInt(SessionKey, 1);
            callback?.Invoke(new FBResult());
        }

        public static void LogOut()
        {
            PlayerPrefs.DeleteKey(SessionKey);
        }

        public static void ShareLink(Uri contentURL, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook stand-in shared " + contentURL);
            callback?.Invoke(new FBResult());
        }
    }
}
