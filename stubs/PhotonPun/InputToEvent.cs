// Stand-in for InputToEvent, the utility script of Photon PUN classic's demos: a plain stand-in
// written for this project. Put on a camera, it turns the first touch (or mouse button 0) into
// messages on the object under the pointer (found with the camera's ray and Physics.Raycast):
// OnPress when the touch begins, then OnClick (when released over the same object) and OnRelease
// when it ends. It also tells whether the pointer is dragging and how far.
using UnityEngine;

public class InputToEvent : MonoBehaviour
{
    /// <summary>Pixels the pointer must move from where it was pressed before it counts as a drag.</summary>
    const float DragThreshold = 5f;

    GameObject lastGo;
    Vector2 pressedPosition = Vector2.zero;
    Vector2 currentPos = Vector2.zero;

    /// <summary>Where the last press hit an object (world position).</summary>
    public static Vector3 inputHitPos;

    /// <summary>When set, goPointedAt follows the object under the pointer every frame.</summary>
    public bool DetectPointedAtGameObject;

    /// <summary>The object under the pointer (with DetectPointedAtGameObject), or null.</summary>
    public static GameObject goPointedAt { get; private set; }

    /// <summary>True from the moment a pressed pointer has moved a few pixels until it is released.</summary>
    public bool Dragging { get; private set; }

    /// <summary>While dragging: the pointer's move since it was pressed (screen pixels); else zero.</summary>
    public Vector2 DragVector
    {
        get { return Dragging ? currentPos - pressedPosition : Vector2.zero; }
    }

    void Update()
    {
        if (DetectPointedAtGameObject)
            goPointedAt = RaycastObject(Input.mousePosition);

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            currentPos = touch.position;
            if (touch.phase == TouchPhase.Began)
                Press(touch.position);
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                Release(touch.position);
            else
                UpdateDrag();
            return;
        }

        currentPos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
            Press(Input.mousePosition);
        else if (Input.GetMouseButtonUp(0))
            Release(Input.mousePosition);
        else if (Input.GetMouseButton(0))
            UpdateDrag();
    }

    void UpdateDrag()
    {
        if (!Dragging && (currentPos - pressedPosition).magnitude > DragThreshold)
            Dragging = true;
    }

    void Press(Vector2 screenPos)
    {
        pressedPosition = screenPos;
        currentPos = screenPos;
        Dragging = false;
        lastGo = RaycastObject(screenPos);
        if (lastGo != null)
            lastGo.SendMessage("OnPress", null, SendMessageOptions.DontRequireReceiver);
    }

    void Release(Vector2 screenPos)
    {
        if (lastGo != null)
        {
            if (RaycastObject(screenPos) == lastGo)
                lastGo.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            if (lastGo != null)
                lastGo.SendMessage("OnRelease", null, SendMessageOptions.DontRequireReceiver);
        }
        lastGo = null;
        pressedPosition = Vector2.zero;
        Dragging = false;
    }

    GameObject RaycastObject(Vector2 screenPos)
    {
        Camera cam = GetComponent<Camera>();
        if (cam == null)
            cam = Camera.main;
        if (cam == null)
            return null;
        RaycastHit hit;
        if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, 200f) && hit.collider != null)
        {
            inputHitPos = hit.point;
            return hit.collider.gameObject;
        }
        return null;
    }
}
