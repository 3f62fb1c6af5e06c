using System.Collections.Generic;
using Facebook.Unity;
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

    /// <summary>
    /// Initializes the SDK when needed, then logs in with the permissions the profile and the
    /// friend list need.
    /// </summary>
    public void FbLogin()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(Login);
        }
        else
        {
            Login();
        }
    }

    void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends", "user_location" }, LoginCallback);
    }

    void LoginCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            FbId = AccessToken.CurrentAccessToken.UserId;
            // The chat client exists from here on, so the friend list that follows reaches it.
            ChatManager.Instance.ConnectChat(FbId);
            GetProfile();
            GetProfilePicture();
            EventSys.OnFbLoginSuccess.Invoke();
        }
        else
        {
            Debug.Log("Facebook login failed: " + result.Error);
            EventSys.OnFbLoginFailed.Invoke();
        }
    }

    /// <summary>
    /// The first name and the location; PlayFabManager keeps the name from the event.
    /// </summary>
    public void GetProfile()
    {
        FB.API("/me?fields=first_name,location", HttpMethod.GET, result =>
        {
            if (result.Error == null)
            {
                DisplayName = result.ResultDictionary["first_name"].ToString();
                string country = "";
                object location;
                if (result.ResultDictionary.TryGetValue("location", out location))
                {
                    country = ((IDictionary<string, object>)location)["name"].ToString();
                }
                EventSys.OnUpdatePlayerInfo.Invoke(DisplayName, country);
            }
            else
            {
                Debug.Log(result.Error + "no name");
            }
        });
    }

    public void GetProfilePicture()
    {
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, result =>
        {
            if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
            {
                Sprite sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2());
                EventSys.OnUpdateProfilePic.Invoke(sprite);
            }
        });
    }

    /// <summary>
    /// Replaces FriendList with the friends who play the game and raises their ids.
    /// </summary>
    public void GetFriendList()
    {
        FB.API("/me/friends?fields=id,name", HttpMethod.GET, result =>
        {
            if (result.Error == null)
            {
                FriendList = new List<Friend>();
                List<string> ids = new List<string>();
                foreach (object item in (List<object>)result.ResultDictionary["data"])
                {
                    var friend = (IDictionary<string, object>)item;
                    FriendList.Add(new Friend { Id = friend["id"].ToString(), Name = friend["name"].ToString() });
                    ids.Add(friend["id"].ToString());
                }
                EventSys.OnUpdateFacebookFriends.Invoke(ids.ToArray());
            }
            else
            {
                Debug.Log(result.Error);
            }
        });
    }
}
