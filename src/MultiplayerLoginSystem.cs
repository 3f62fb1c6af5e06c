using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Facebook login and profile for the online games.
/// </summary>
public class MultiplayerLoginSystem : BroadcasterAndRecieverSingletonPersistent<MultiplayerLoginSystem>
{
    public static bool IsClientJoinRommThroughInvite;
    public string FbId;
    public string DisplayName;
    public string InviteRoomId;
    public Dictionary<string, string> InvitationSentList = new Dictionary<string, string>();
    public List<Friend> FriendList = new List<Friend>();

    public void FbLogin()
    {
    }

    public void GetProfile()
    {
    }

    public void GetProfilePicture()
    {
    }

    public void GetFriendList()
    {
    }
}
