// A plain stand-in for the PlayFab SDK (in-memory server), written for this project.
// The request, result and model types of the client API calls the game makes, with the fields it uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>How an account was first made (the login used when it was created).</summary>
    public enum LoginIdentityProvider
    {
        Unknown,
        Custom,
        GameCenter
    }

    public class LoginWithCustomIDRequest
    {
        public string TitleId;
        public bool? CreateAccount;
        public string CustomId;
    }

    public class LoginWithGameCenterRequest
    {
        public string TitleId;
        public bool? CreateAccount;
        public string PlayerId;
    }

    public class LoginResult
    {
        public string PlayFabId;
        /// <summary>True only on the login that made the account.</summary>
        public bool NewlyCreated;
    }

    public class GetPhotonAuthenticationTokenRequest
    {
        public string PhotonApplicationId;
    }

    public class GetPhotonAuthenticationTokenResult
    {
        public string PhotonCustomAuthenticationToken;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
        public uint? Version;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowDisplayName;
        public bool ShowOrigination;
    }

    public class PlayerProfileModel
    {
        /// <summary>Set only when the request's ProfileConstraints ask for it (ShowOrigination).</summary>
        public LoginIdentityProvider? Origination;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int Position;
        public int StatValue;
        public PlayerProfileModel Profile;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class UpdateUserDataRequest
    {
        /// <summary>Keys to write; a null value removes its key.</summary>
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetUserDataRequest
    {
        /// <summary>Whose data; null means the logged-in player.</summary>
        public string PlayFabId;
        /// <summary>Keys wanted; null means every key.</summary>
        public List<string> Keys;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
    }
}
