/*
 * Register maps each scene name to the method that builds it, and EngineHost runs the matching
 * builder when that scene loads. BuildSplash creates a timed LoadScene along with the event,
 * online-services, PlayFab, ad, store, audio, chat, login and network objects. It also fills the
 * settings objects it creates in code with their key strings.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// The game's scenes as the host builds them: the objects, the named children each script looks
/// up, and the fields wired as in the editor. The first scene holds the persistent managers.
/// </summary>
public static partial class Scenes
{
    public const string Splash = "Splash";

    public static void Register()
    {
        EngineHost.RegisterScene(Splash, BuildSplash);
        EngineHost.RegisterScene("MainMenu", BuildMainMenu);
        EngineHost.RegisterScene("GameScene", BuildGameScene);
        EngineHost.RegisterScene("GameSelection", BuildGameSelection);
    }

    static void BuildSplash()
    {
        Obj("Splash").AddComponent<LoadScene>().time = 2f;

        Obj("EventManager").AddComponent<EventManager>();

        var online = Obj("OnlineServicesManager").AddComponent<OnlineServicesManager>();
        online.OnlineServicesSettingsAsset = ScriptableObject.CreateInstance<OnlineServicesSettings>();
        online.OnlineServicesSettingsAsset.TitleId = "PLACEHOLDER_TITLE_ID";
        online.OnlineServicesSettingsAsset.PhotonAppID = "PLACEHOLDER_PHOTON_APP_ID";
        Obj("PlayFabManager").AddComponent<PlayFabManager>();

        var ads = Obj("TalvaZaMonetization").AddComponent<TalvaZaMonetization>();
        ads.MonetizationAsset = ScriptableObject.CreateInstance<MonetizationSettings>();
        // Each chained assignment gives the iOs key the same string as its other-platform
        // counterpart.
        ads.MonetizationAsset.InterstitialKey = ads.MonetizationAsset.InterstitialKeyiOs = "PLACEHOLDER_INTERSTITIAL";
        ads.MonetizationAsset.RewardVideoKey = ads.MonetizationAsset.RewardVideoKeyiOs = "PLACEHOLDER_REWARDED";
        ads.MonetizationAsset.BannerKey = ads.MonetizationAsset.BannerKeyiOs = "PLACEHOLDER_BANNER";
        ads.UseBannerAds = ads.UseInterstitialAds = ads.UseRewardAds = true;

        Obj("inAppStoreController").AddComponent<inAppStoreController>();

        GameObject audio = Obj("AudioManager");
        var sound = audio.AddComponent<AudioManager>();
        sound.soundSource = Add<AudioSource>("soundSource", audio.transform);
        sound.soundSource2 = Add<AudioSource>("soundSource2", audio.transform);
        sound.ClockSource = Add<AudioSource>("ClockSource", audio.transform);
        // Every public AudioClip or Sprite field of AudioManager is filled by name: the loop asks
        // Clip or Sprite for the asset named exactly as the field, so renaming a field changes
        // which asset it receives.
        foreach (var field in typeof(AudioManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, Clip(field.Name));
            if (field.FieldType == typeof(Sprite)) field.SetValue(sound, Sprite(field.Name));
        }

        Obj("ChatManager").AddComponent<ChatManager>();
        Obj("MultiplayerLoginSystem").AddComponent<MultiplayerLoginSystem>();
        Obj("PhotonNetworkController").AddComponent<PhotonNetworkController>();
    }
}
