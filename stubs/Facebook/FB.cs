// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB and its delegates): a plain stand-in
// written for this project. Nothing goes over the network. Login and the Graph calls are answered
// from the profile that FacebookHost keeps in memory; the callback runs on the next frame, as the
// SDK's web requests answer later.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public static class FB
    {
        static bool initialized;

        /// <summary>True once Init has been called.</summary>
        public static bool IsInitialized
        {
            get { return initialized; }
        }

        /// <summary>True while there is an access token: after a successful login, until LogOut.</summary>
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>Marks the SDK initialized and calls onInitComplete at once.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            initialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>Logs the app activation for analytics; does nothing here.</summary>
        public static void ActivateApp()
        {
            RequireInit("ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit("LogInWithReadPermissions");
            ILoginResult result = FacebookHost.LogIn(permissions);
            if (callback != null)
                EngineHost.NextFrame(() => callback(result));
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit("LogInWithPublishPermissions");
            ILoginResult result = FacebookHost.LogIn(permissions);
            if (callback != null)
                EngineHost.NextFrame(() => callback(result));
        }

        /// <summary>Drops the access token.</summary>
        public static void LogOut()
        {
            RequireInit("LogOut");
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// A Graph API request, answered from FacebookHost's profile: "/me" or "/{id}" (with an optional
        /// ?fields=id,name,first_name,location), "/me/friends" and "/{id}/picture" (a 128x128 texture).
        /// Without a login every request answers an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            RequireInit("API");
            IGraphResult result = FacebookHost.AnswerGraph(query, method);
            if (callback != null)
                EngineHost.NextFrame(() => callback(result));
        }

        static void RequireInit(string call)
        {
            // As the real SDK, everything but IsLoggedIn/IsInitialized needs FB.Init first.
            if (!initialized)
                throw new System.InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()? (FB." + call + ")");
        }

        internal static void ResetInit()
        {
            initialized = false;
        }
    }
}
