using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
/// <summary>
/// script for home screen
/// </summary>
public class GameSelection : MonoBehaviour
{
    #region 1v1
    public GameObject Panel_InviteFriend;
    public GameObject FbButton;
    public Button InviteButton;
    public Button ChallengeButton;
    public GameObject InviteTab;
    public GameObject ChallengeTab;
    //List of Already available Invitation Lobbies Request
    List<GameObject> _invitetabsList = new List<GameObject>();
    List<GameObject> _ChallengetabsList = new List<GameObject>();
    public GameObject InviteParent;
    public GameObject ChallengeParent;
    public GameObject InvitePanel;
    public GameObject ChallengePanel;
    public GameObject ChallengeMessage;

    #endregion


    #region UNITITY CALLBACKS

    private void Start()
    {
        #region 1v1
        // Every challenge sent from a friend entry raises this event, so sending a challenge loads
        // the game scene straight away on the sender's side.
        UnitySingletonPersistent<EventManager>.Instance.OnChallenegeSent.AddListener((Player_Struct player) => ChallengeAccepted(player));
        // A friend status update always switches to the challenge panel, whichever panel was
        // showing before.
        UnitySingletonPersistent<EventManager>.Instance.OnOnlineFriendsStatusUpdated.AddListener(() =>
        {
            InviteButton.interactable = true;
            ChallengeButton.interactable = false;
            InvitePanel.SetActive(false);
            ChallengePanel.SetActive(true);
        });
        UnitySingletonPersistent<EventManager>.Instance.OnUpdateFacebookFriends.AddListener((string[] friendarry)=> FriendsListUpdated());

        // Covers a session that was already logged in before this screen opened; the listener
        // below covers a login that happens afterwards.
        if (FB.IsLoggedIn)
        {
            MultiplayerLoginSystem.Instance.GetFriendList();
        }
        // A method of this screen, so a closed screen's listener is skipped as Unity skips listeners
        // of destroyed objects, and the friends are not asked (and listed) once per earlier visit.
        UnitySingletonPersistent<EventManager>.Instance.OnFbLoginSuccess.AddListener(FbLoginSucceeded);
        UnitySingletonPersistent<EventManager>.Instance.OnFbLoginFailed.AddListener(FbLoginFailed);


        #endregion

    }
    void FbLoginSucceeded()
    {
        MultiplayerLoginSystem.Instance.GetFriendList();
    }
    void FbLoginFailed()
    {
        // No friend list follows a cancelled or failed login, so the button is re-enabled here.
        FbButton.GetComponent<Button>().interactable = true;
    }
    void ChallengeAccepted(Player_Struct player)
    {
        Singleton.Instance.LoadScene("GameScene");
    }
    void FriendsListUpdated()
    {
        // Re-enables the Facebook button that the login attempt in BtnFacebook_Click disabled.
        FbButton.GetComponent<Button>().interactable = true ;
        LoadInviters();
        LoadChallengers();
    }


    #endregion

    #region 1v1
    /// <summary>
    /// public method which fills the challenge list
    /// with the friends that are online
    /// </summary>

    public void LoadChallengers()
    {
        List<Friend> temp = new List<Friend>();

        // A friend counts as online only when their Facebook id matches a key in the online
        // friends collection, so this is friends times online entries in comparisons.
        foreach (var item in MultiplayerLoginSystem.Instance.FriendList)
        {
            foreach (var j in ChatManager.Instance.OnlineFirends)
            {
                if (j.Key == item.Id)
                {
                    Friend player = new Friend();
                    player.Id = j.Key;
                    player.Name = item.Name;
                    temp.Add(player);
                }
            }
        }
        // The earlier tabs go first; with no online friends only the message is shown.
        ClearTabs(_ChallengetabsList);
        if (temp.Count > 0)
        {
            ChallengeMessage.SetActive(false);
            InstantiateTab(temp);
        }
        else
        {
            ChallengeMessage.SetActive(true);
        }
    }
    void InstantiateTab(List<Friend> friendlist)
    {

        // LoadChallengers has removed the earlier tabs, so ChallengeParent holds only this set.
        foreach (var friend in friendlist)
        {
            GameObject tab = Instantiate(ChallengeTab);
            InviteFriend TabInviteFriend = tab.GetComponent<InviteFriend>();

            TabInviteFriend.Id = friend.Id;
            TabInviteFriend.Name = friend.Name;
            // The child named "pic" must exist on the prefab; Find returns null otherwise and
            // .gameObject throws.
            StartCoroutine(DownloadProfilePic(friend.Id, tab.transform.Find("pic").gameObject));
            // The name label is expected to be the first child of the prefab.
            tab.transform.GetChild(0).GetComponent<Text>().text = TabInviteFriend.Name;
            tab.transform.parent = ChallengeParent.transform;
            /////Somtimes Instantiate Change the Local Scale of the Prefab
            tab.transform.localScale = new Vector3(1, 1, 1);
            _ChallengetabsList.Add(tab);
        }
    }
    public void InviteEvent()
    {
        InviteButton.GetComponent<Button>().interactable = false;
        ChallengeButton.GetComponent<Button>().interactable = true;
        StartCoroutine(EnableButton(ChallengeButton));
        InvitePanel.SetActive(true);
        ChallengePanel.SetActive(false);
    }
    /// <summary>
    /// Only waits two seconds and never touches btn, so the button states set by the caller are
    /// what remain.
    /// </summary>
    IEnumerator EnableButton(Button btn)
    {

        yield return new WaitForSeconds(2);

    }
    public void ChallengeEvent()
    {
        InviteButton.GetComponent<Button>().interactable = true;
        StartCoroutine(EnableButton(InviteButton));
        ChallengeButton.GetComponent<Button>().interactable = false;
        InvitePanel.SetActive(false);
        ChallengePanel.SetActive(true);
        // Asks for fresh online status, which raises the friend status event that rebuilds the
        // challenge panel view.
        PhotonNetworkController._instance.UpdateFriendsStatus();
    }

    public void LoadInviters()
    {
        Debug.Log("count="+MultiplayerLoginSystem.Instance.FriendList.Count);
        // Like LoadChallengers, the earlier tabs go first, so each friend is listed once.
        ClearTabs(_invitetabsList);
        foreach (var friend in MultiplayerLoginSystem.Instance.FriendList)
        {
            GameObject tab = Instantiate(InviteTab);
            InviteFriend TabInviteFriend = tab.GetComponent<InviteFriend>();

            TabInviteFriend.Id = friend.Id;
            TabInviteFriend.Name = friend.Name;
            tab.transform.GetChild(0).GetComponent<Text>().text = TabInviteFriend.Name;
            StartCoroutine(DownloadProfilePic(friend.Id, tab.transform.Find("pic").gameObject));
            tab.transform.parent = InviteParent.transform;
            /////Somtimes Instantiate Change the Local Scale of the Prefab
            tab.transform.localScale = new Vector3(1, 1, 1);
            _invitetabsList.Add(tab);
        }


    }
    void ClearTabs(List<GameObject> tabs)
    {
        foreach (var tab in tabs)
        {
            Destroy(tab);
        }
        tabs.Clear();
    }
    IEnumerator DownloadProfilePic(string fbid, GameObject img)
    {
        // The callback may run after the tab is destroyed, hence the null check on img below.
        FB.API("/" + fbid + "/picture?type=square&height=128&width=128", HttpMethod.GET, resultimg =>
        {
            if (string.IsNullOrEmpty(resultimg.Error) && resultimg.Texture != null)
            {
                // The rect covers the returned texture whatever its size, though 128 by 128 is
                // requested.
                var sprite = Sprite.Create(resultimg.Texture, new Rect(0, 0, resultimg.Texture.width, resultimg.Texture.height), new Vector2());
                if (img != null)
                {
                    img.GetComponent<Image>().sprite = sprite;
                }
            }
        });
        // The coroutine ends after one frame and does not wait for the request to finish.
        yield return new WaitForEndOfFrame();
    }
    #endregion


    #region FACEBOOK SCRIPTING

    //This Method Checks Facebook is logged in or not
    //if player not logged in then it will ask to login facebook
    //and if player is already login then it will show the invite panel
    public void BtnFacebook_Click()
    {
        if (FB.IsLoggedIn)
            {
                //if already logged in
                //Facebook player already logged in
                //Now Showing Invite Panel
                InviteEvent();
                Panel_InviteFriend.SetActive(true);
            }
            else
            {
                // Disabled until the friend list arrives or the login fails, which stops repeated
                // login attempts.
                FbButton.GetComponent<Button>().interactable = false;
                MultiplayerLoginSystem.Instance.FbLogin();


            }
              
    }
    #endregion


    #region UI Buttons Calback

    public void BtnRandom_Click()
    {
        // Type is set on the instance but Gamemode is static; both must be set before the scene
        // loads.
        Singleton.Instance.Type = Singleton.GameType.Multiplayer;
        Singleton.Gamemode = Singleton.GameMode.Random;
        Singleton.Instance.LoadScene("GameScene");

    }
    public void AcceptInvite()
    {
        ChatManager.Instance.InviteAccepted();
    }
    public void DeclineInvite()
    {
        ChatManager.Instance.DeclineInvitation();
    }

    public void BtnBack_Click()
    {
        Singleton.Instance.LoadScene("MainMenu");
    }
    #endregion


    #region CHAT Passes

    #region PassButtonCallback
    public void DeclineOk_Click()
    {
        ChatManager.Instance.DeclineOkAction();
    }

    #endregion

    #endregion

    public void play_click_sound()
    {
        AudioManager.Instance.PlayOnShot(AudioManager.Instance.clickSound, 1);
    }
}
