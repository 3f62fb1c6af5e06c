using UnityEngine;

/// <summary>
/// A bomb on the board; cellIndexcount is the grid cell it occupies, freed when it leaves.
/// </summary>
public class Bomb : MonoBehaviour
{
    public int cellIndexcount;
}
