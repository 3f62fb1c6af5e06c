// A plain stand-in for the PlayFab SDK (in-memory server), written for this project.
using System.Collections.Generic;

namespace PlayFab
{
    /// <summary>
    /// What the error callback gets. ErrorDetails holds one entry: the error's name (for example
    /// "NotLoggedIn", "AccountNotFound", "InvalidParams", "LoginFailed") and its message.
    /// </summary>
    public class PlayFabError
    {
        public Dictionary<string, List<string>> ErrorDetails;

        internal PlayFabError(string error, string message)
        {
            ErrorDetails = new Dictionary<string, List<string>> { { error, new List<string> { message } } };
        }
    }
}
