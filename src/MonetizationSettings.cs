using UnityEngine;

/// <summary>
/// Ad unit ids per platform. TalvaZaMonetization copies the Android set in Start.
/// </summary>
[CreateAssetMenu(menuName = "MonetizationSettings", fileName = "MonetizationSettings")]
public class MonetizationSettings : ScriptableObject
{
    [Header("ANDROID MONETIZATION KEYS")]
    public string                   InterstitialKey;
    public string                   RewardVideoKey;
    public string                   BannerKey;

    [Header("iOS MONETIZATION KEYS")]
    public string                   InterstitialKeyiOs;
    public string                   RewardVideoKeyiOs;
    public string                   BannerKeyiOs;
}
