/*
 * Drives the Facebook side of the menu through scripted TestHost commands and checks the chat,
 * Photon room, active scene and UI afterwards. The steps covered are login, listing friends,
 * sending challenges and invites, and answering incoming invitations. An incoming invitation is
 * faked as a chat message carrying serialized MultiplayerGameData. Replies the game sends are read
 * back from ChatHost.SentPrivateMessages in send order. In both directions, Ack true marks an
 * invitation or challenge and Ack false a decline. Every test starts from the state the
 * constructor sets up.
 */
using System.Linq;
using ExitGames.Client.Photon.Chat;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Facebook login, friends, and match invitations through the chat.</summary>
public class FacebookTests
{
    /// <summary>
    /// Path of the invitation panel. Tests read its Box/Message text and click its Box/Accept and
    /// Box/Decline buttons, and a null Find on it means the panel is gone.
    /// </summary>
    const string Panel = "UICanvas/InviatationPanel";

    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts at the menu with the same
    /// profile and coin count.
    /// </summary>
    public FacebookTests()
    {
        TestHost.ToMenu();
        // Id 555 is the local player and matches the RecieverId that Message puts in every
        // incoming invitation. Friends 701 Bob and 702 Carol are listed in that order, which is
        // the order the friend and tab assertions expect.
        FacebookHost.SetProfile("555", "Alice", "Lahore, Pakistan", ("701", "Bob"), ("702", "Carol"));
        // Ten coins is enough to accept an invitation. AcceptingWithoutEnoughCoinsDoesNothing
        // lowers this to 9 and expects the accept to be ignored.
        PlayFabManager.Stats.coins = 10;
    }

    /// <summary>GameSelection's Facebook button, then one frame: the chat connects.</summary>
    static void LogIn()
    {
        TestHost.Run("click Canvas/Menu/Multiplayer", "click UICanvas/Menu/Facebook", "wait 0.1");
    }

    /// <summary>
    /// Builds the script command for an incoming chat message whose sender id is both the chat
    /// sender and the payload's sender field. Leave ack true for an invitation or challenge; pass
    /// false for a decline reply, which the challenger then sees as "&lt;Name&gt; Declined
    /// Inviation".
    /// </summary>
    static string Message(string from, string name, string room, bool ack = true)
    {
        return "chat msg " + from + " " + JsonConvert.SerializeObject(new MultiplayerGameData
            { RoomName = room, GameType = "FacebookInvite", Ack = ack, sender = from, RecieverId = "555", Name = name });
    }

    /// <summary>
    /// Checks the recipient before deserializing, so a message sent to the wrong friend fails here
    /// rather than on a payload field. Index 0 is the first private message the game sent during
    /// the test.
    /// </summary>
    static MultiplayerGameData Sent(int index, string to)
    {
        Assert.Equal(to, ChatHost.SentPrivateMessages[index].Target);
        return JsonConvert.DeserializeObject<MultiplayerGameData>(ChatHost.SentPrivateMessages[index].Message);
    }

    /// <summary>
    /// Each child of the parent is one tab whose first child holds the label, so the result lists
    /// friend names in tab order and is empty when no tabs exist.
    /// </summary>
    static string[] Tabs(GameObject parent)
    {
        return Enumerable.Range(0, parent.transform.childCount)
            .Select(i => parent.transform.GetChild(i).GetChild(0).GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void LoginSetsTheChatOnlineAndTheMenuShowsTheProfile()
    {
        // A successful login stores the Facebook id, connects the chat under that id as Online,
        // adds both friends, and stores the Facebook name as the player name.
        LogIn();

        Assert.Equal("555", MultiplayerLoginSystem.Instance.FbId);
        Assert.Equal("555", ChatHost.Client.UserId);
        Assert.Equal(ChatUserStatus.Online, ChatHost.OwnStatus);
        Assert.Equal(new[] { "701", "702" }, ChatHost.Friends);
        Assert.Equal("Alice", PlayFabManager.Stats.UserNamePlayerPref);

        // The menu profile only becomes visible after going back, and the picture is compared by
        // reference with the texture the fake host returns for 555.
        TestHost.Run("click UICanvas/Menu/Back", "wait 0.5");
        Assert.Equal("Alice", TestHost.Find<Text>("Canvas/Menu/Profile/Name").text);
        Assert.Equal("Lahore, Pakistan", TestHost.Find<Text>("Canvas/Menu/Profile/Country").text);
        Assert.Same(FacebookHost.PictureOf("555"), TestHost.Find<Image>("Canvas/Menu/Profile/Pic").sprite.texture);
    }

    [Fact]
    public void AFailedLoginIsReportedAndConnectsNoChat()
    {
        int failed = 0;
        // The listener is added before the login so the single failure can be counted.
        UnitySingletonPersistent<EventManager>.Instance.OnFbLoginFailed.AddListener(() => failed++);
        FacebookHost.FailNextLogin();

        LogIn();

        // After a failure the event fires exactly once, no Facebook id is stored and the chat
        // never connects.
        Assert.Equal(1, failed);
        Assert.True(string.IsNullOrEmpty(MultiplayerLoginSystem.Instance.FbId));
        Assert.Equal(0, ChatHost.ConnectCount);
    }

    [Fact]
    public void ACancelledLoginLetsTheFacebookButtonBeTappedAgain()
    {
        // Only the next login is cancelled, so the second tap of the re-enabled button logs in.
        FacebookHost.CancelNextLogin();
        LogIn();
        Assert.True(TestHost.Find<Button>("UICanvas/Menu/Facebook").interactable);

        TestHost.Run("click UICanvas/Menu/Facebook", "wait 0.1");
        Assert.True(FB.IsLoggedIn);
    }

    [Fact]
    public void AcceptingWithoutALoginLogsInAndTheMenuShowsTheSelectionPanelOnce()
    {
        LogIn();
        TestHost.Run("click UICanvas/Menu/Back", "wait 0.5");
        // Logging out and failing the next login makes the Accept below attempt a login that
        // fails. The first login already counts as 1, so the failed attempt makes 2.
        FB.LogOut();
        FacebookHost.FailNextLogin();

        TestHost.Run(Message("702", "Carol", "r1"), "click " + Panel + "/Box/Accept");
        Assert.Equal(2, FacebookHost.LoginCount);
        Assert.True(TestHost.Find("Canvas/KanchaSelectionPanel").activeSelf);

        // After dismissing the selection panel, a second Accept logs in successfully (count 3).
        // The selection panel does not come back, and the player stays in MainMenu.
        TestHost.Run("click Canvas/KanchaSelectionPanel/_bg/Ok", "wait 1.5", "click " + Panel + "/Box/Accept", "wait 0.5");
        Assert.Equal(3, FacebookHost.LoginCount);
        Assert.True(FB.IsLoggedIn);
        Assert.Null(TestHost.Find("Canvas/KanchaSelectionPanel"));
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FriendsFillTheInviteTabsOnceAndOnlineOnesTheChallengeTabs()
    {
        // An earlier visit leaves no second listing behind.
        TestHost.Run("click Canvas/Menu/Multiplayer", "click UICanvas/Menu/Back", "wait 0.5");
        LogIn();
        var selection = TestHost.Find<GameSelection>("UICanvas/GameSelection");
        Assert.Equal(new[] { "Bob", "Carol" }, Tabs(selection.InviteParent));
        Assert.Empty(Tabs(selection.ChallengeParent));
        // With no friend online the challenge list is empty and the placeholder message shows
        // instead.
        Assert.True(selection.ChallengeMessage.activeSelf);

        // The test expects status 2 for 701 to put Bob on the challenge list after the Facebook
        // screen is reopened. Reopening also keeps the invite tabs from being listed twice.
        TestHost.Run("chat status 701 2", "click UICanvas/Menu/Back", "wait 0.5", "click Canvas/Menu/Multiplayer",
            "click UICanvas/Menu/Facebook", "click UICanvas/Friends/Challenge");
        selection = TestHost.Find<GameSelection>("UICanvas/GameSelection");
        Assert.Equal(new[] { "Bob" }, Tabs(selection.ChallengeParent));
        Assert.False(selection.ChallengeMessage.activeSelf);
        Assert.True(selection.ChallengePanel.activeSelf);
    }

    [Fact]
    public void ListingTheFriendsAgainReplacesTheirTabs()
    {
        LogIn();
        // The same GameSelection is reused across the two logins below, so equal tab arrays prove
        // the old tabs were replaced rather than appended to.
        var selection = TestHost.Find<GameSelection>("UICanvas/GameSelection");
        TestHost.Run("chat status 701 2");
        FB.LogOut();                                        // the session ends: the next login lists the friends again
        TestHost.Run("click UICanvas/Menu/Facebook", "wait 0.1");
        Assert.Equal(new[] { "Bob", "Carol" }, Tabs(selection.InviteParent));
        Assert.Equal(new[] { "Bob" }, Tabs(selection.ChallengeParent));

        // Status 0 removes Bob, and the next listing leaves the challenge tabs empty and brings
        // back the placeholder.
        TestHost.Run("chat status 701 0");
        FB.LogOut();
        TestHost.Run("click UICanvas/Menu/Facebook", "wait 0.1");
        Assert.Empty(Tabs(selection.ChallengeParent));
        Assert.True(selection.ChallengeMessage.activeSelf);
    }

    [Fact]
    public void ChallengingSendsTheRoomAndTheDeclineShowsAndClosesByItself()
    {
        LogIn();
        TestHost.Run("chat status 701 2", "click UICanvas/Menu/Back", "wait 0.5", "click Canvas/Menu/Multiplayer",
            "click UICanvas/Menu/Facebook", "click UICanvas/Friends/Challenge",
            "click UICanvas/Friends/ChallengePanel/Content/ChallengeTab(Clone)/Challenge", "wait 0.5");

        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The challenge goes to 701 with the room just created, Ack true, and the local id and
        // name.
        MultiplayerGameData challenge = Sent(0, "701");
        Assert.Equal(PhotonNetwork.room.Name, challenge.RoomName);
        Assert.True(challenge.Ack);
        Assert.Equal("555", challenge.sender);
        Assert.Equal("Alice", challenge.Name);
        // The chat hands our own message back to us: it is not an invitation.
        Assert.Null(TestHost.Find(Panel));

        // Bob's decline reuses the challenged room name with Ack false. The decline panel then
        // closes by itself, and about 5.5 seconds later the game is back in GameSelection.
        TestHost.Run(Message("701", "Bob", challenge.RoomName, false));
        Assert.Equal("Bob Declined Inviation", TestHost.Find<Text>("UICanvas/InviatationDeclinePanel/Box/Message").text);
        TestHost.Run("wait 5.5");
        Assert.Equal("GameSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // Bob, already challenged, cannot be challenged again.
        TestHost.Run("click UICanvas/Menu/Facebook", "click UICanvas/Friends/Challenge");
        // The first challenge tab is Bob's, and its button stays disabled after he has been
        // challenged once.
        Assert.False(TestHost.Find<InviteFriend>("ChallengeTab(Clone)#0").Btn.interactable);
    }

    [Fact]
    public void InvitingAFriendSendsTheRoomOnceItExists()
    {
        LogIn();
        // The invite is sent only once a room exists, so its RoomName matches the current Photon
        // room.
        TestHost.Run("click UICanvas/Menu/Facebook", "click UICanvas/Friends/InvitePanel/Content/InviteTab(Clone)/Invite");

        MultiplayerGameData invite = Sent(0, "701");
        Assert.Equal(PhotonNetwork.room.Name, invite.RoomName);
        Assert.True(invite.Ack);
        Assert.Equal("Alice", invite.Name);
    }

    [Fact]
    public void AnInvitationShowsAndAcceptingJoinsItsRoomInTheGameScene()
    {
        LogIn();
        // The panel text is the sender's Name followed by "Wants To Play".
        TestHost.Run(Message("702", "Carol", "carols-room"));
        Assert.Equal("Carol Wants To Play", TestHost.Find<Text>(Panel + "/Box/Message").text);

        TestHost.Run("click " + Panel + "/Box/Accept", "wait 0.5");

        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("carols-room", PhotonNetwork.room.Name);
        // Accepting joins the inviter's room by name, loads GameScene and sets the FacebookInvite
        // game mode.
        Assert.Equal(Singleton.GameMode.FacebookInvite, Singleton.Gamemode);
    }

    [Fact]
    public void AcceptingWhileDisconnectedConnectsFirst()
    {
        LogIn();
        // With Photon dropped, Accept must reconnect before joining. The scene therefore has not
        // changed right after the click, but after another 0.5 seconds the room is joined.
        PhotonHost.DropConnection();
        TestHost.Run("wait 0.1", Message("702", "Carol", "carols-room"), "click " + Panel + "/Box/Accept");
        Assert.Equal("GameSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        TestHost.Run("wait 0.5");
        Assert.Equal("carols-room", PhotonNetwork.room.Name);
    }

    [Fact]
    public void WaitingInvitationsShowNewestFirstAndAreDeclinedOneByOne()
    {
        LogIn();
        // Carol's invitation is shown first because it arrived first. Dan and Eve wait behind it.
        TestHost.Run(Message("702", "Carol", "a"), Message("703", "Dan", "b"), Message("704", "Eve", "c"));
        Assert.Equal("Carol Wants To Play", TestHost.Find<Text>(Panel + "/Box/Message").text);

        // A decline goes back to the inviter with Ack false and the local name. The panel then
        // shows the newest waiting invitation (Eve) before Dan.
        TestHost.Run("click " + Panel + "/Box/Decline");
        Assert.False(Sent(0, "702").Ack);
        Assert.Equal("Alice", Sent(0, "702").Name);
        Assert.Equal("Eve Wants To Play", TestHost.Find<Text>(Panel + "/Box/Message").text);

        TestHost.Run("click " + Panel + "/Box/Decline", "click " + Panel + "/Box/Decline", "wait 0.5");
        // Declines are sent in the order the invitations were shown: 702, then 704 with room c,
        // then 703 with room b. The panel closes after the last one.
        Assert.Equal("c", Sent(1, "704").RoomName);
        Assert.Equal("b", Sent(2, "703").RoomName);
        Assert.Null(TestHost.Find(Panel));
    }

    [Fact]
    public void AcceptingDeclinesTheOtherWaitingInviters()
    {
        LogIn();
        TestHost.Run(Message("702", "Carol", "a"), Message("703", "Dan", "b"), "click " + Panel + "/Box/Accept", "wait 0.5");

        Assert.Equal("a", PhotonNetwork.room.Name);
        // Accepting Carol sends Dan a decline for his room b without any click.
        MultiplayerGameData decline = Sent(0, "703");
        Assert.False(decline.Ack);
        Assert.Equal("b", decline.RoomName);

        // Dan, declined, is not offered again after the next invitation.
        TestHost.Run(Message("704", "Eve", "c"), "click " + Panel + "/Box/Decline", "wait 0.5");
        Assert.Null(TestHost.Find(Panel));
    }

    [Fact]
    public void AcceptingWithoutEnoughCoinsDoesNothing()
    {
        LogIn();
        PlayFabManager.Stats.coins = 9;
        // At 9 coins Accept changes nothing: no scene change, the panel stays open, and no message
        // is sent, not even a decline.
        TestHost.Run(Message("702", "Carol", "a"), "click " + Panel + "/Box/Accept", "wait 0.5");

        Assert.Equal("GameSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(TestHost.Find(Panel));
        Assert.Empty(ChatHost.SentPrivateMessages);
    }

    [Fact]
    public void StatusUpdatesAddOnlineFriendsAndDropThemWhenNoLongerOnline()
    {
        LogIn();
        // Status 2 adds a friend. 702 going to 0 and back to 2 ends up online once, since
        // OnlineFirends is keyed by friend id.
        TestHost.Run("chat status 701 2", "chat status 702 0", "chat status 702 2");
        Assert.Equal(new[] { "701", "702" }, ChatManager.Instance.OnlineFirends.Keys.OrderBy(k => k));

        // Statuses 3 and 0 both remove a friend, so any status the test uses other than 2 counts
        // as not online.
        TestHost.Run("chat status 701 3", "chat status 702 0");
        Assert.Empty(ChatManager.Instance.OnlineFirends);
    }

    [Fact]
    public void TheMenuShowsNoCrossPromotionWithoutItsData()
    {
        // The menu loaded by the constructor makes no cross-promotion panel request when it has no
        // data for one.
        Assert.Equal(0, CrossPromotion.Instance.PanelRequests);
    }
}
