using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The CPU's choice of target: the active marble farthest from the striker, or the nearest one
/// when asked for the easiest.
/// </summary>
public class KanchaSelection : MonoBehaviour
{
    public GameObject GetMaxDifficultKancha(List<GameObject> kanchay, GameObject player, bool nearest)
    {
        Vector3 striker = player.transform.GetChild(1).position;
        GameObject chosen = null;
        float best = 0;
        foreach (GameObject kancha in kanchay)
        {
            if (!kancha.activeInHierarchy)
            {
                continue;
            }
            float distance = Vector3.Distance(striker, kancha.transform.GetChild(1).position);
            if (chosen == null || (nearest ? distance < best : distance > best))
            {
                chosen = kancha;
                best = distance;
            }
        }
        return chosen;
    }
}
