/*
 * Shows the stored coin balance in a Text whenever the object is enabled, and update_coins
 * refreshes it on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateCoins : MonoBehaviour
{
    public Text Coins;

    private void OnEnable()
    {
        update_coins();
    }

    public void update_coins()
    {
        Coins.text = PlayFabManager.Stats.coins.ToString();
    }

}
