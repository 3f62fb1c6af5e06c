using UnityEngine;

/// <summary>
/// Shows a bonus label (+5, +15, ...) where the striker was potted, through the bonus pool.
/// </summary>
public class BonusSpawner : MonoBehaviour
{
    public BonusPool bonusPool;

    public void spawnBonus(GameObject bonus, Vector3 pos)
    {
        GameObject label = bonusPool.ObjectInstantiate(bonus, pos);
        label.transform.position = pos;
    }
}
