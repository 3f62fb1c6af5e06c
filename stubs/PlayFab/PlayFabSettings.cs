// A plain stand-in for the PlayFab SDK (in-memory server), written for this project.
namespace PlayFab
{
    /// <summary>
    /// The title settings Unity keeps in the PlayFab settings asset. The title id is kept as set;
    /// the in-memory server holds one title and does not check it.
    /// </summary>
    public static class PlayFabSettings
    {
        public static string TitleId;
    }
}
