using System;
using UnityEngine;

/// <summary>
/// Position and rotation of one ball, as GameData writes and reads them.
/// </summary>
[Serializable]
public class BallState
{
    public Vector3 pos;
    public Quaternion rotation;
}
