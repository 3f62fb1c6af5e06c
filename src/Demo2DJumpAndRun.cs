/*
 * When this client joins a room as master client, it spawns six "Physics Box" scene objects in two
 * columns at x = -4.5 and 4.5, at heights 5.5, 4.5 and 3.5.
 */
using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
{
    private void OnJoinedRoom()
    {
        // Only the master client spawns them, so clients that join later don't add a second set.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0), Quaternion.identity, 0, null);
    }
}
