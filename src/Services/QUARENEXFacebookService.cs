/*
 * Wraps the Facebook SDK for the settings, what's-new and HUD screens. IsLoggedIn is the SDK's
 * session; IsFBHadLogined is the login the player made and has not logged out of, kept in
 * PlayerPrefs. Login, Logout and SharePost report back through their callbacks.
 */
using System;
using Facebook.Unity;
using UnityEngine;

namespace QUARENEX.Services
{
    public class QUARENEXFacebookService
    {
        private const string HadLoginedKey = "facebook_had_logined";
        private static readonly string[] ReadPermissions = { "public_profile" };

        public QUARENEXFacebookService()
        {
            FB.Init(null);
        }

        public bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        public bool IsFBHadLogined
        {
            get { return PlayerPrefs.GetInt(HadLoginedKey) == 1; }
        }

        public void Login(Action<bool> loggedIn)
        {
            FB.LogInWithReadPermissions(ReadPermissions, result =>
            {
                bool success = !result.Cancelled && string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn;
                if (success)
                {
                    PlayerPrefs.SetInt(HadLoginedKey, 1);
                }
                loggedIn(success);
            });
        }

        public void Logout(Action<bool> loggedOut)
        {
            FB.LogOut();
            PlayerPrefs.DeleteKey(HadLoginedKey);
            loggedOut(true);
        }

        public void SharePost(string url, Action<bool> posted)
        {
            FB.ShareLink(new Uri(url), result =>
            {
                posted(!result.Cancelled && string.IsNullOrEmpty(result.Error));
            });
        }
    }
}
