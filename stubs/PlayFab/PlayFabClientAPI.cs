// A plain stand-in for the PlayFab SDK (in-memory server), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// The client calls the game makes. The server does the work at the call and logs a line; the
    /// answer comes in the frame loop (the end of the current frame, or the next one), as the SDK's
    /// web requests answer: the result callback with what the in-memory server (PlayFabServer)
    /// holds, or the error callback when the call is invalid (not logged in, a required field
    /// missing, an unknown account).
    /// </summary>
    public static class PlayFabClientAPI
    {
        /// <summary>Logs in by custom id; with CreateAccount the first login makes the account
        /// (NewlyCreated true), later logins find it (NewlyCreated false).</summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            LoginResult result = null;
            PlayFabError error = request == null ? NoRequest()
                : PlayFabServer.Login(LoginIdentityProvider.Custom, request.CustomId, request.CreateAccount, out result);
            Log("LoginWithCustomID", error, () => request.CustomId + " -> " + LoginText(result));
            Answer(result, error, resultCallback, errorCallback);
        }

        /// <summary>Logs in by Game Center player id, as LoginWithCustomID does by custom id.</summary>
        public static void LoginWithGameCenter(LoginWithGameCenterRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            LoginResult result = null;
            PlayFabError error = request == null ? NoRequest()
                : PlayFabServer.Login(LoginIdentityProvider.GameCenter, request.PlayerId, request.CreateAccount, out result);
            Log("LoginWithGameCenter", error, () => request.PlayerId + " -> " + LoginText(result));
            Answer(result, error, resultCallback, errorCallback);
        }

        /// <summary>A token made from the logged-in player's id and the Photon application id.</summary>
        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = Check(request);
            if (error == null && string.IsNullOrEmpty(request.PhotonApplicationId))
                error = new PlayFabError("InvalidParams", "PhotonApplicationId is required.");
            GetPhotonAuthenticationTokenResult result = error != null ? null : new GetPhotonAuthenticationTokenResult
            {
                PhotonCustomAuthenticationToken = PlayFabServer.Current.PlayFabId + ":" + request.PhotonApplicationId
            };
            Log("GetPhotonAuthenticationToken", error, () => result.PhotonCustomAuthenticationToken);
            Answer(result, error, resultCallback, errorCallback);
        }

        /// <summary>Stores the logged-in player's statistics; a new value replaces the old one.</summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = Check(request);
            if (error == null && (request.Statistics == null || request.Statistics.Count == 0))
                error = new PlayFabError("InvalidParams", "Statistics is required.");
            if (error == null && request.Statistics.Exists(s => s == null || string.IsNullOrEmpty(s.StatisticName)))
                error = new PlayFabError("InvalidParams", "Every statistic needs a StatisticName.");
            if (error == null)
            {
                foreach (StatisticUpdate update in request.Statistics)
                    PlayFabServer.PostStatistic(PlayFabServer.Current, update.StatisticName, update.Value);
            }
            Log("UpdatePlayerStatistics", error, () => PlayFabServer.Current.PlayFabId + " "
                + string.Join(", ", request.Statistics.ConvertAll(u => u.StatisticName + "=" + u.Value)));
            Answer(error == null ? new UpdatePlayerStatisticsResult() : null, error, resultCallback, errorCallback);
        }

        /// <summary>The players who have the statistic, highest value first (equal values: earlier
        /// post first), from StartPosition, at most MaxResultsCount (default 10, 1 to 100).
        /// Position counts from 0. An unknown statistic gives an empty list.</summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = Check(request);
            int max = request != null && request.MaxResultsCount.HasValue ? request.MaxResultsCount.Value : 10;
            if (error == null && string.IsNullOrEmpty(request.StatisticName))
                error = new PlayFabError("InvalidParams", "StatisticName is required.");
            if (error == null && (max < 1 || max > 100))
                error = new PlayFabError("InvalidParams", "MaxResultsCount must be from 1 to 100.");
            if (error == null && request.StartPosition < 0)
                error = new PlayFabError("InvalidParams", "StartPosition must not be negative.");
            GetLeaderboardResult result = null;
            if (error == null)
            {
                string stat = request.StatisticName;
                List<PlayFabServer.Account> ranked = PlayFabServer.Accounts.FindAll(a => a.Statistics.ContainsKey(stat));
                ranked.Sort((a, b) => a.Statistics[stat] != b.Statistics[stat]
                    ? b.Statistics[stat].CompareTo(a.Statistics[stat])
                    : a.StatisticPosted[stat].CompareTo(b.StatisticPosted[stat]));
                bool showOrigination = request.ProfileConstraints != null && request.ProfileConstraints.ShowOrigination;
                result = new GetLeaderboardResult { Leaderboard = new List<PlayerLeaderboardEntry>() };
                for (int i = request.StartPosition; i < ranked.Count && result.Leaderboard.Count < max; i++)
                {
                    PlayFabServer.Account account = ranked[i];
                    result.Leaderboard.Add(new PlayerLeaderboardEntry
                    {
                        PlayFabId = account.PlayFabId,
                        DisplayName = account.DisplayName,
                        Position = i,
                        StatValue = account.Statistics[stat],
                        Profile = new PlayerProfileModel
                        {
                            Origination = showOrigination ? account.Origination : (LoginIdentityProvider?)null
                        }
                    });
                }
                // A board nobody has posted to comes back without a list.
                if (ranked.Count == 0) result.Leaderboard = null;
            }
            Log("GetLeaderboard", error, () => request.StatisticName + ": " + (result.Leaderboard == null ? "no list"
                : string.Join(", ", result.Leaderboard.ConvertAll(e => e.Position + " " + e.DisplayName + " " + e.StatValue))));
            Answer(result, error, resultCallback, errorCallback);
        }

        /// <summary>Writes the given keys of the logged-in player's data; other keys stay.</summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = Check(request);
            if (error == null && (request.Data == null || request.Data.Count == 0))
                error = new PlayFabError("InvalidParams", "Data is required.");
            if (error == null)
                PlayFabServer.WriteData(PlayFabServer.Current, request.Data);
            Log("UpdateUserData", error, () => PlayFabServer.Current.PlayFabId + " "
                + string.Join(", ", request.Data.Select(d => d.Key + "=" + d.Value)));
            Answer(error == null ? new UpdateUserDataResult() : null, error, resultCallback, errorCallback);
        }

        /// <summary>The player's data (PlayFabId null: the logged-in player), the given Keys or all.
        /// Data written by UpdateUserData is private, so another player's id gives empty Data.</summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = Check(request);
            PlayFabServer.Account account = null;
            if (error == null)
            {
                account = string.IsNullOrEmpty(request.PlayFabId) ? PlayFabServer.Current : PlayFabServer.Find(request.PlayFabId);
                if (account == null) error = new PlayFabError("AccountNotFound", "No account has the id " + request.PlayFabId + ".");
            }
            GetUserDataResult result = null;
            if (error == null)
            {
                result = new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>() };
                if (account == PlayFabServer.Current)
                {
                    foreach (KeyValuePair<string, string> pair in account.Data)
                    {
                        if (request.Keys == null || request.Keys.Contains(pair.Key))
                            result.Data[pair.Key] = new UserDataRecord { Value = pair.Value };
                    }
                }
            }
            Log("GetUserData", error, () => account.PlayFabId + ": " + result.Data.Count + " keys");
            Answer(result, error, resultCallback, errorCallback);
        }

        /// <summary>Sets the logged-in player's display name (3 to 25 characters).</summary>
        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = Check(request);
            if (error == null && (request.DisplayName == null || request.DisplayName.Length < 3 || request.DisplayName.Length > 25))
                error = new PlayFabError("InvalidParams", "DisplayName must be 3 to 25 characters.");
            if (error == null)
                PlayFabServer.Current.DisplayName = request.DisplayName;
            Log("UpdateUserTitleDisplayName", error, () => PlayFabServer.Current.PlayFabId + " " + request.DisplayName);
            Answer(error == null ? new UpdateUserTitleDisplayNameResult() : null, error, resultCallback, errorCallback);
        }

        // The error of a call that needs a login, or null when it may go on.
        static PlayFabError Check(object request)
        {
            if (request == null) return NoRequest();
            if (PlayFabServer.Current == null) return new PlayFabError("NotLoggedIn", "Must be logged in to call this method.");
            return null;
        }

        static PlayFabError NoRequest()
        {
            return new PlayFabError("InvalidParams", "The request is required.");
        }

        static string LoginText(LoginResult result)
        {
            return result.PlayFabId + (result.NewlyCreated ? " (new account)" : " (existing account)");
        }

        // One line per call, as the call is made: what it did, or the error's name.
        static void Log(string call, PlayFabError error, Func<string> done)
        {
            Debug.Log("PlayFab " + call + " " + (error != null ? "failed: " + error.ErrorDetails.Keys.First() : done()));
        }

        static void Answer<TResult>(TResult result, PlayFabError error, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Enqueue(() =>
            {
                if (error != null)
                {
                    if (errorCallback != null) errorCallback(error);
                }
                else if (resultCallback != null)
                {
                    resultCallback(result);
                }
            });
        }
    }
}
