// Stand-in for the Facebook SDK for Unity's result types (Facebook.Unity.IResult, IGraphResult,
// ILoginResult, AccessToken): a plain stand-in written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>Null when the request succeeded.</summary>
        string Error { get; }

        /// <summary>The parsed JSON answer: objects are Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long.</summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>The answer as JSON text (empty for a picture).</summary>
        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        /// <summary>The "data" array of a list answer (for example /me/friends), else null.</summary>
        IList<object> ResultList { get; }

        /// <summary>The picture of a /{id}/picture request, else null.</summary>
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
        /// <summary>The new token after a successful login, else null.</summary>
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        /// <summary>The token of the logged-in user, null when not logged in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        internal AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions;
            LastRefresh = DateTime.Now;
        }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public DateTime ExpirationTime { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }

        public DateTime? LastRefresh { get; private set; }
    }

    internal class FacebookResult : IGraphResult, ILoginResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public IList<object> ResultList { get; set; }
        public Texture2D Texture { get; set; }
        public AccessToken AccessToken { get; set; }
    }
}
