/*
 * Moves the locally owned object across the ground plane while the main camera's InputToEvent
 * reports a drag. When a drag starts, it records the object's position. Each later frame of the
 * drag eases the object toward that spot, offset by the drag vector. When the drag ends, it
 * releases.
 */
using UnityEngine;

public class ClickAndDrag : Photon.MonoBehaviour
{
    private Vector3 camOnPress;
    /// <summary>
    /// True from the first dragging frame until the first frame without a drag; camOnPress is only
    /// meaningful while it is set.
    /// </summary>
    private bool following;
    private float factor = -0.1f;

    private void Update()
    {
        // Ignore clicks not from the player.
        if (!photonView.isMine)
        {
            return;
        }

        InputToEvent inputToEvent = Camera.main.GetComponent<InputToEvent>();
        if (inputToEvent == null)
        {
            return;
        }

        // Click and drag in the level view to control your camera.
        if (!this.following)
        {
            if (inputToEvent.Dragging)
            {
                this.camOnPress = this.transform.position;
                this.following = true;
            }
            else
            {
                return;
            }
        }
        else if (inputToEvent.Dragging)
        {
            // The drag's x and y map to world x and z. With factor -0.1, a drag of (100, 50) gives
            // the target camOnPress + (10, 0, 5).
            Vector3 itemPos = this.camOnPress - new Vector3(inputToEvent.DragVector.x, 0, inputToEvent.DragVector.y) * this.factor;
            // Lerping by half of deltaTime covers only a small share of the gap each frame, so the
            // object trails the drag smoothly.
            this.transform.position = Vector3.Lerp(this.transform.position, itemPos, Time.deltaTime * 0.5f);
        }
        else
        {
            this.camOnPress = Vector3.zero;
            this.following = false;
        }
    }
}
