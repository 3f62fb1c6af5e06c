using UnityEngine;

/// <summary>
/// Takes the level's hole from the hole pool and puts it on a free cell with the selected ground.
/// </summary>
public class HoleSpawner : MonoBehaviour
{
    public HolePool hole_pool;
    public kanchaySpawner kanchaySpawner;
    /// <summary>
    /// The eleven hole meshes, named "mesh01" to "mesh11"; a level uses one of them in turn.
    /// </summary>
    public GameObject[] holes;

    public void spawnHole()
    {
        GameManagerController manager = UnitySingleton<GameManagerController>.Instance;
        int index = (LevelManger.instance.levelcount - 1) % holes.Length;
        GameObject cell = kanchaySpawner.TakeRandomCell();
        GameObject hole = hole_pool.ObjectInstantiate(holes[index], cell.transform.localPosition);
        Vector3 p = cell.transform.localPosition;
        hole.transform.position = new Vector3(p.x, 0, p.z);
        manager.CurrentHole = hole;
        manager.currentHoleIndex = index;
        manager.changeHoleMaterial(GameContants.selectedGround);
    }
}
