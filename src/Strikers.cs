using UnityEngine;

/// <summary>
/// A striker tab in the inventory; isUse is true while it is the striker in play.
/// </summary>
public class Strikers : MonoBehaviour
{
    public bool isUse;
}
