/*
 * Builds the multiplayer selection canvas around one GameSelection component whose methods the
 * menu and friend buttons call. It then adds the chat's invitation panels, with that same
 * component answering both the invitation and the decline.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The multiplayer menu: a random match, the Facebook login, and the friends to invite or, when
/// online in the chat, to challenge.
/// </summary>
public static partial class Scenes
{
    static void BuildGameSelection()
    {
        Transform canvas = Ui("UICanvas", null).transform;
        var selection = Obj("GameSelection", canvas).AddComponent<GameSelection>();
        Transform menu = Ui("Menu", canvas).transform;
        // Random is bound to two of the selection's methods: the click sound and BtnRandom_Click.
        Button("Random", menu, selection, "play_click_sound").Also(selection, "BtnRandom_Click");
        selection.FbButton = Button("Facebook", menu, selection, "BtnFacebook_Click").gameObject;
        Button("Back", menu, selection, "BtnBack_Click");

        selection.Panel_InviteFriend = Ui("Friends", canvas, false);
        Transform friends = selection.Panel_InviteFriend.transform;
        selection.InviteButton = Button("Invite", friends, selection, "InviteEvent");
        selection.ChallengeButton = Button("Challenge", friends, selection, "ChallengeEvent");
        // Close calls no method of the selection; Shows with false ties it to the friends panel.
        Button("Close", friends).Shows(selection.Panel_InviteFriend, false);
        selection.InvitePanel = Ui("InvitePanel", friends);
        selection.InviteParent = Ui("Content", selection.InvitePanel.transform);
        selection.ChallengePanel = Ui("ChallengePanel", friends, false);
        selection.ChallengeParent = Ui("Content", selection.ChallengePanel.transform);
        // The no-one-online message sits in the challenge panel beside its Content.
        selection.ChallengeMessage = Label("NoneOnline", selection.ChallengePanel.transform, "None of your friends is online").gameObject;
        selection.InviteTab = FriendTab("InviteTab", "Invite");
        selection.ChallengeTab = FriendTab("ChallengeTab", "Challenge");

        BuildInvitationPanels(canvas, selection, selection);
    }

    /// <summary>A friend's tab: the name as child 0, the picture, and the button that sends.</summary>
    static GameObject FriendTab(string name, string method)
    {
        // The button is named after the method it calls on the tab's own InviteFriend, so the two
        // tab prefabs differ only in name and in the sending method.
        return Prefab(name, tab =>
        {
            tab.AddComponent<RectTransform>();
            Label("Name", tab.transform);
            Picture("pic", tab.transform);
            var friend = tab.AddComponent<InviteFriend>();
            friend.Btn = Button(method, tab.transform, friend, method);
        });
    }
}
