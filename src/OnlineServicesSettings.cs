/*
 * Editor-created asset holding the PlayFab title id used for Game Center login and the Photon app
 * id sent when requesting a Photon token.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "OnlineServicesSettings", menuName = "OnlineServicesPlugin/OnlineServicesSettingsAsset")]
public class OnlineServicesSettings : ScriptableObject
{
    [Header("Playfab Game Title Id")]
    [Tooltip("Get this title id from plafab game settng")]
    public string                   TitleId;

    [Header("Photon App Id")]
    [Tooltip("Get this  id from photon app ")]
    public string                   PhotonAppID;

}
