/*
 * Locks both the remove-ads and restore buttons once Stats.removeAds equals 1 and unlocks them
 * otherwise, rechecking each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestorePurchase : MonoBehaviour
{
    [Header("remove ads")]
    public Button removeAd;
    public Button restoreAd;
    private void OnEnable()
    {
        restorePurchse();
    }

    public void restorePurchse()
    {
        if(PlayFabManager.Stats.removeAds==1)
        {
            restoreAd.interactable = false;
            removeAd.interactable = false;
        }
        else
        {
            restoreAd.interactable = true;
            removeAd.interactable = true;
        }
    }
}
