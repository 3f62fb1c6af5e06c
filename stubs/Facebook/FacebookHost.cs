// Host side of the Facebook SDK stand-in (no counterpart in the real SDK): a plain stand-in written
// for this project. The example and the tests set the Facebook account here (user id, first name,
// location, friends) and make a login fail; FB's login and Graph calls answer from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FacebookHost
    {
        public const string DefaultUserId = "100000000000001";
        public const string DefaultFirstName = "Player";

        static readonly List<(string Id, string Name)> friends = new List<(string Id, string Name)>();
        static readonly Dictionary<string, string> otherUsers = new Dictionary<string, string>();
        static readonly Dictionary<string, Texture2D> pictures = new Dictionary<string, Texture2D>();
        static string nextLoginError;
        static bool cancelNextLogin;
        static int tokenCount;

        static FacebookHost()
        {
            // Only the default account: FB's own state (Init, the token) is not touched here, as this
            // runs on the host's first use, which may come after FB.Init.
            SetProfile(DefaultUserId, DefaultFirstName, null);
        }

        /// <summary>The account's user id (what "/me" is).</summary>
        public static string UserId { get; private set; }

        public static string FirstName { get; private set; }

        /// <summary>The location's name, e.g. "Lahore, Pakistan"; null leaves it out of the answers.</summary>
        public static string Location { get; private set; }

        /// <summary>The account's friends who play the game, in the order "/me/friends" lists them.</summary>
        public static IReadOnlyList<(string Id, string Name)> Friends
        {
            get { return friends; }
        }

        /// <summary>Every Graph query asked through FB.API, in order.</summary>
        public static List<string> GraphRequests { get; } = new List<string>();

        /// <summary>How many logins were asked (successful or not).</summary>
        public static int LoginCount { get; private set; }

        /// <summary>The permissions the last login asked for.</summary>
        public static List<string> LastLoginPermissions { get; } = new List<string>();

        /// <summary>Replaces the account: its id, first name, location and friends (id, name).</summary>
        public static void SetProfile(string userId, string firstName, string location, params (string Id, string Name)[] friendList)
        {
            UserId = userId;
            FirstName = firstName;
            Location = location;
            friends.Clear();
            if (friendList != null)
                friends.AddRange(friendList);
        }

        /// <summary>Adds a friend to the account.</summary>
        public static void AddFriend(string id, string name)
        {
            friends.Add((id, name));
        }

        /// <summary>
        /// Makes a Facebook user who is not a friend known to the Graph (e.g. a random opponent), so
        /// "/{id}" and "/{id}/picture" answer for them.
        /// </summary>
        public static void AddUser(string id, string name)
        {
            otherUsers[id] = name;
        }

        /// <summary>The next login answers this error and leaves the login state as it was.</summary>
        public static void FailNextLogin(string error = "Login failed: the Facebook app could not be reached")
        {
            nextLoginError = error ?? "Login failed";
            cancelNextLogin = false;
        }

        /// <summary>The next login is cancelled by the player (Cancelled true, no error, no token).</summary>
        public static void CancelNextLogin()
        {
            cancelNextLogin = true;
            nextLoginError = null;
        }

        /// <summary>The 128x128 picture Graph answers for this user (the same texture each time); "me" is the account.</summary>
        public static Texture2D PictureOf(string userId)
        {
            if (userId == "me")
                userId = UserId;
            Texture2D texture;
            if (!pictures.TryGetValue(userId, out texture))
            {
                texture = new Texture2D(128, 128);
                pictures[userId] = texture;
            }
            return texture;
        }

        /// <summary>
        /// Back to a fresh install: not initialized, not logged in, the default account (id
        /// DefaultUserId, first name DefaultFirstName, no location, no friends), no failures armed,
        /// records cleared.
        /// </summary>
        public static void Reset()
        {
            FB.ResetInit();
            AccessToken.CurrentAccessToken = null;
            SetProfile(DefaultUserId, DefaultFirstName, null);
            otherUsers.Clear();
            pictures.Clear();
            nextLoginError = null;
            cancelNextLogin = false;
            GraphRequests.Clear();
            LoginCount = 0;
            LastLoginPermissions.Clear();
        }

        internal static ILoginResult LogIn(IEnumerable<string> permissions)
        {
            LoginCount++;
            LastLoginPermissions.Clear();
            if (permissions != null)
                LastLoginPermissions.AddRange(permissions);

            if (cancelNextLogin)
            {
                cancelNextLogin = false;
                var cancelled = new Dictionary<string, object> { { "cancelled", true } };
                return new FacebookResult { Cancelled = true, ResultDictionary = cancelled, RawResult = ToJson(cancelled) };
            }
            if (nextLoginError != null)
            {
                string error = nextLoginError;
                nextLoginError = null;
                return ErrorResult(error, 190);
            }

            tokenCount++;
            var token = new AccessToken("stand-in-token-" + tokenCount, UserId, DateTime.Now.AddDays(60), LastLoginPermissions.ToList());
            AccessToken.CurrentAccessToken = token;
            var answer = new Dictionary<string, object>
            {
                { "user_id", UserId },
                { "access_token", token.TokenString },
                { "granted_permissions", string.Join(",", LastLoginPermissions) },
            };
            return new FacebookResult { AccessToken = token, ResultDictionary = answer, RawResult = ToJson(answer) };
        }

        internal static IGraphResult AnswerGraph(string query, HttpMethod method)
        {
            GraphRequests.Add(query);
            if (!FB.IsLoggedIn)
                return ErrorResult("An active access token must be used to query information about the current user.", 2500);
            if (method != HttpMethod.GET)
                return ErrorResult("(#3) Only GET requests are answered here.", 3);

            string path = query ?? "";
            var parameters = new Dictionary<string, string>();
            int question = path.IndexOf('?');
            if (question >= 0)
            {
                foreach (string pair in path.Substring(question + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
                    parameters[key] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : "";
                }
                path = path.Substring(0, question);
            }
            List<string> segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
            // A version prefix such as "v2.10" is allowed and skipped.
            if (segments.Count > 0 && segments[0].Length > 1 && segments[0][0] == 'v' && char.IsDigit(segments[0][1]))
                segments.RemoveAt(0);
            if (segments.Count == 0)
                return ErrorResult("(#100) Unsupported get request.", 100);

            string node = segments[0] == "me" ? UserId : segments[0];
            string name = NameOf(node);
            if (name == null)
                return ErrorResult("(#803) Some of the aliases you requested do not exist: " + segments[0], 803);

            string fieldList;
            parameters.TryGetValue("fields", out fieldList);

            if (segments.Count == 1)
            {
                var user = UserObject(node, name, fieldList, "id,name");
                return new FacebookResult { ResultDictionary = user, RawResult = ToJson(user) };
            }
            if (segments.Count == 2 && segments[1] == "picture")
            {
                return new FacebookResult { Texture = PictureOf(node), ResultDictionary = new Dictionary<string, object>(), RawResult = "" };
            }
            if (segments.Count == 2 && segments[1] == "friends")
            {
                if (node != UserId)
                    return ErrorResult("(#100) The friends of another user can not be read.", 100);
                var data = new List<object>();
                foreach (var friend in friends)
                    data.Add(UserObject(friend.Id, friend.Name, fieldList, "name,id"));
                var answer = new Dictionary<string, object>
                {
                    { "data", data },
                    { "summary", new Dictionary<string, object> { { "total_count", (long)friends.Count } } },
                };
                return new FacebookResult { ResultDictionary = answer, ResultList = data, RawResult = ToJson(answer) };
            }
            return ErrorResult("(#100) Unknown path components: /" + string.Join("/", segments.Skip(1)), 2500);
        }

        static string NameOf(string id)
        {
            if (id == UserId)
                return FirstName;
            foreach (var friend in friends)
                if (friend.Id == id)
                    return friend.Name;
            string name;
            return otherUsers.TryGetValue(id, out name) ? name : null;
        }

        static Dictionary<string, object> UserObject(string id, string name, string fieldList, string defaultFields)
        {
            var user = new Dictionary<string, object>();
            foreach (string raw in (fieldList ?? defaultFields).Split(','))
            {
                string field = raw.Trim();
                switch (field)
                {
                    case "id":
                        user["id"] = id;
                        break;
                    case "name":
                        user["name"] = name;
                        break;
                    case "first_name":
                        user["first_name"] = id == UserId ? FirstName : (name ?? "").Split(' ')[0];
                        break;
                    case "location":
                        // Only the account's own location is known; left out when unset.
                        if (id == UserId && !string.IsNullOrEmpty(Location))
                            user["location"] = new Dictionary<string, object> { { "id", "108000000000001" }, { "name", Location } };
                        break;
                }
            }
            // Graph always answers the id of the object asked for.
            if (!user.ContainsKey("id"))
                user["id"] = id;
            return user;
        }

        static FacebookResult ErrorResult(string message, int code)
        {
            var answer = new Dictionary<string, object>
            {
                { "error", new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", (long)code } } },
            };
            return new FacebookResult { Error = message, ResultDictionary = answer, RawResult = ToJson(answer) };
        }

        static string ToJson(Dictionary<string, object> value)
        {
            return JsonSerializer.Serialize(value);
        }
    }
}
