/*
 * Each entry in the invite and challenge lists holds one friend's Id and Name, which the list
 * builder sets right after instantiating it. Start disables the entry's button when that Id
 * already has a sent invitation. Invite and Challenge both ask the network controller to create a
 * room and leave static state for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// this script handles a friend entry in the invite and challenge lists.
/// </summary>
public class InviteFriend : MonoBehaviour
{
    #region MultiplayerVariables
    [HideInInspector]
    public string Id;
    [HideInInspector]
    public string Name;
    /// <summary>
    /// These statics are shared by every entry, so the most recent Invite or Challenge call
    /// overwrites them.
    /// </summary>
    public static bool IsInviting;
    public static bool IsChellanging;
    public static string tempId;
    public static MultiplayerGameData mgd;
    #endregion



    #region PassStarts
    [Header("Pass Btn")]
    public Button Btn;
    private void Start()
    {
      // Id is assigned in the same frame as Instantiate, before Start runs, so this check sees the
      // friend's Id.
      foreach (var item in MultiplayerLoginSystem.Instance.InvitationSentList)  
        {
            if (item.Key == Id)
            {
                Btn.interactable = false;
            }
        }
    }

    #endregion

    #region InviteFriendCallbacks
    /// <summary>
    /// callback to invite a player
    /// </summary>
    public void Invite()
    {
        PhotonNetworkController._instance.CreateRoom();
        IsInviting = true;
        tempId = Id;

    }

    /// <summary>
    /// callback to challenge a player
    /// </summary>
    public void Challenge()
    {
        PhotonNetworkController._instance.CreateRoom();

        IsChellanging = true;
        mgd = new MultiplayerGameData();
        mgd.RoomName = PhotonNetworkController._instance.RoomName;
        mgd.GameType = Singleton.Gamemode.ToString();
        mgd.Name = MultiplayerLoginSystem.Instance.DisplayName;
        mgd.RecieverId = Id;
        mgd.Ack = true;
        mgd.sender = MultiplayerLoginSystem.Instance.FbId;
        Debug.Log("sender side Roome " + mgd.RoomName);
        Player_Struct player = new Player_Struct();
        player.Id = Id;
        player.Name = Name;
        MultiplayerLoginSystem.Instance.InvitationSentList.Add(player.Id, player.Name);
        // GameSelection listens to this event and loads GameScene.
        UnitySingletonPersistent<EventManager>.Instance. OnChallenegeSent.Invoke(player);
    }
    #endregion
}
