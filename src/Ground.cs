using UnityEngine;

/// <summary>
/// A ground tab: whether the player owns it and whether it is the selected ground.
/// </summary>
public class Ground : MonoBehaviour
{
    public bool isUnlocked;
    public bool isSelected;
}
