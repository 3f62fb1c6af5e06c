/*
 * Requires a PhotonView on its object; its Awake does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class OnAwakePhysicsSettings : Photon.MonoBehaviour
{
    public void Awake()
    {
    }
}
