// A plain stand-in for the PlayFab SDK (in-memory server), written for this project.
// Not part of the real SDK: the server's state, and the host API that tests and the example use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// The in-memory PlayFab server: accounts (by custom id or Game Center id), each with its user
    /// data, statistics and display name, and the player the last successful login made current.
    /// PlayFabClientAPI answers from this state. The host can keep the accounts in a file between
    /// runs, as a server outlives the app.
    /// </summary>
    public static class PlayFabServer
    {
        internal class Account
        {
            public string PlayFabId;
            public LoginIdentityProvider Origination;
            public string DisplayName;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            // When each statistic was last posted; equal values rank the earlier post first.
            public Dictionary<string, long> StatisticPosted = new Dictionary<string, long>();
        }

        /// <summary>What the file holds: the accounts, and the login ids that lead to each.</summary>
        class Stored
        {
            public List<Account> Accounts;
            public Dictionary<string, string> CustomIds;
            public Dictionary<string, string> GameCenterIds;
            public long PostCount;
        }

        static readonly JsonSerializerOptions FileFormat = new JsonSerializerOptions { IncludeFields = true };

        static readonly List<Account> accounts = new List<Account>();
        static readonly Dictionary<string, Account> byCustomId = new Dictionary<string, Account>();
        static readonly Dictionary<string, Account> byGameCenterId = new Dictionary<string, Account>();
        static Account current;
        static string nextLoginFailure;
        static long postCount;

        // ---------------- host API ----------------

        /// <summary>Forgets every account and unsent answer, logs out and clears a pending login failure.</summary>
        public static void Reset()
        {
            accounts.Clear();
            byCustomId.Clear();
            byGameCenterId.Clear();
            current = null;
            nextLoginFailure = null;
            postCount = 0;
        }

        /// <summary>Forgets everything, then loads the accounts SaveToFile wrote (none when the file is missing).</summary>
        public static void LoadFromFile(string path)
        {
            Reset();
            if (!File.Exists(path)) return;
            Stored stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(path), FileFormat);
            accounts.AddRange(stored.Accounts);
            foreach (KeyValuePair<string, string> pair in stored.CustomIds) byCustomId[pair.Key] = Find(pair.Value);
            foreach (KeyValuePair<string, string> pair in stored.GameCenterIds) byGameCenterId[pair.Key] = Find(pair.Value);
            postCount = stored.PostCount;
        }

        /// <summary>Writes every account (ids, display names, user data, statistics) to a file.</summary>
        public static void SaveToFile(string path)
        {
            var stored = new Stored
            {
                Accounts = accounts,
                CustomIds = byCustomId.ToDictionary(pair => pair.Key, pair => pair.Value.PlayFabId),
                GameCenterIds = byGameCenterId.ToDictionary(pair => pair.Key, pair => pair.Value.PlayFabId),
                PostCount = postCount
            };
            File.WriteAllText(path, JsonSerializer.Serialize(stored, FileFormat));
        }

        /// <summary>The next login call (either kind) fails with this message; later ones work again.</summary>
        public static void FailNextLogin(string message = "The login failed (set by the host).")
        {
            nextLoginFailure = message;
        }

        /// <summary>The logged-in player's PlayFab id, or null before a successful login.</summary>
        public static string CurrentPlayFabId
        {
            get { return current == null ? null : current.PlayFabId; }
        }

        /// <summary>Ends the session: calls that need a login fail until the next login.</summary>
        public static void LogOut()
        {
            current = null;
        }

        /// <summary>Every account's PlayFab id, oldest first.</summary>
        public static List<string> PlayerIds
        {
            get { return accounts.ConvertAll(a => a.PlayFabId); }
        }

        /// <summary>The account of this custom id, made (as another device's first login would) if missing.
        /// The current player does not change.</summary>
        public static string AddPlayerWithCustomId(string customId, string displayName = null)
        {
            Account account = FindOrCreate(byCustomId, customId, LoginIdentityProvider.Custom, true, out _);
            if (displayName != null) account.DisplayName = displayName;
            return account.PlayFabId;
        }

        /// <summary>The account of this Game Center id, made if missing. The current player does not change.</summary>
        public static string AddPlayerWithGameCenterId(string gameCenterId, string displayName = null)
        {
            Account account = FindOrCreate(byGameCenterId, gameCenterId, LoginIdentityProvider.GameCenter, true, out _);
            if (displayName != null) account.DisplayName = displayName;
            return account.PlayFabId;
        }

        /// <summary>The PlayFab id of the account with this custom id, or null.</summary>
        public static string FindPlayerByCustomId(string customId)
        {
            Account account;
            return customId != null && byCustomId.TryGetValue(customId, out account) ? account.PlayFabId : null;
        }

        /// <summary>The PlayFab id of the account with this Game Center id, or null.</summary>
        public static string FindPlayerByGameCenterId(string gameCenterId)
        {
            Account account;
            return gameCenterId != null && byGameCenterId.TryGetValue(gameCenterId, out account) ? account.PlayFabId : null;
        }

        /// <summary>A copy of the player's stored user data (empty for an unknown id).</summary>
        public static Dictionary<string, string> GetUserData(string playFabId)
        {
            Account account = Find(playFabId);
            return account == null ? new Dictionary<string, string>() : new Dictionary<string, string>(account.Data);
        }

        /// <summary>One stored user data value, or null.</summary>
        public static string GetUserData(string playFabId, string key)
        {
            Account account = Find(playFabId);
            string value;
            return account != null && key != null && account.Data.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Stores a user data value for the player, as that player's own UpdateUserData would
        /// (null removes the key).</summary>
        public static void SetUserData(string playFabId, string key, string value)
        {
            WriteData(Require(playFabId), new Dictionary<string, string> { { key, value } });
        }

        /// <summary>The player's value of the statistic, or null when never posted.</summary>
        public static int? GetStatistic(string playFabId, string statisticName)
        {
            Account account = Find(playFabId);
            int value;
            return account != null && statisticName != null && account.Statistics.TryGetValue(statisticName, out value) ? value : (int?)null;
        }

        /// <summary>Posts a statistic as that player would (the new value replaces the old one).</summary>
        public static void SetStatistic(string playFabId, string statisticName, int value)
        {
            PostStatistic(Require(playFabId), statisticName, value);
        }

        /// <summary>The player's display name, or null.</summary>
        public static string GetDisplayName(string playFabId)
        {
            Account account = Find(playFabId);
            return account == null ? null : account.DisplayName;
        }

        /// <summary>Sets the player's display name, as that player would.</summary>
        public static void SetDisplayName(string playFabId, string displayName)
        {
            Require(playFabId).DisplayName = displayName;
        }

        // ---------------- used by PlayFabClientAPI ----------------

        internal static Account Current
        {
            get { return current; }
        }

        internal static Account Find(string playFabId)
        {
            return playFabId == null ? null : accounts.Find(a => a.PlayFabId == playFabId);
        }

        internal static List<Account> Accounts
        {
            get { return accounts; }
        }

        /// <summary>A login by custom id or Game Center id: error, or the result and the new current player.</summary>
        internal static PlayFabError Login(LoginIdentityProvider provider, string id, bool? createAccount, out LoginResult result)
        {
            result = null;
            if (nextLoginFailure != null)
            {
                string message = nextLoginFailure;
                nextLoginFailure = null;
                return new PlayFabError("LoginFailed", message);
            }
            if (string.IsNullOrEmpty(id))
            {
                return new PlayFabError("InvalidParams", provider == LoginIdentityProvider.Custom
                    ? "CustomId is required." : "PlayerId is required.");
            }
            Dictionary<string, Account> index = provider == LoginIdentityProvider.Custom ? byCustomId : byGameCenterId;
            bool created;
            Account account = FindOrCreate(index, id, provider, createAccount == true, out created);
            if (account == null)
            {
                return new PlayFabError("AccountNotFound", "No account has this id, and CreateAccount is not set.");
            }
            current = account;
            result = new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
            return null;
        }

        /// <summary>Runs the answer in the frame loop (EngineHost.FrameHooks), after the frame's Starts
        /// and Updates; an exception thrown by the game's callback is logged, as Unity does.</summary>
        internal static void Enqueue(Action answer)
        {
            EngineHost.NextFrame(answer);
        }

        internal static void PostStatistic(Account account, string statisticName, int value)
        {
            account.Statistics[statisticName] = value;
            account.StatisticPosted[statisticName] = ++postCount;
        }

        internal static void WriteData(Account account, Dictionary<string, string> data)
        {
            foreach (KeyValuePair<string, string> pair in data)
            {
                if (pair.Value == null) account.Data.Remove(pair.Key);
                else account.Data[pair.Key] = pair.Value;
            }
        }

        static Account FindOrCreate(Dictionary<string, Account> index, string id, LoginIdentityProvider provider, bool create, out bool created)
        {
            created = false;
            Account account;
            if (index.TryGetValue(id, out account)) return account;
            if (!create) return null;
            account = new Account
            {
                // 16 upper-case hex digits, as PlayFab ids are; numbered in order of creation.
                PlayFabId = (0x10000000A0000000L + accounts.Count + 1).ToString("X16"),
                Origination = provider
            };
            accounts.Add(account);
            index[id] = account;
            created = true;
            return account;
        }

        static Account Require(string playFabId)
        {
            Account account = Find(playFabId);
            if (account == null) throw new System.ArgumentException("No PlayFab account has the id " + playFabId);
            return account;
        }
    }
}
