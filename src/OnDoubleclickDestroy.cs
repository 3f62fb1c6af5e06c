using UnityEngine;

public class OnDoubleclickDestroy : Photon.MonoBehaviour
{
    private float timeOfLastClick;
    private const float ClickDeltaForDoubleclick = 0.2f;

    private void OnClick()
    {
        if (!photonView.isMine)
        {
            // we allow only the owner/creator of a GameObject to destroy it. otherwise it gets destroyed when you loose (doubleclick) ownership
            return;
        }

        // The first click only records the time. A second one within 0.2 s destroys the object,
        // e.g. clicks at 1.00 and 1.15.
        if (Time.time - this.timeOfLastClick < ClickDeltaForDoubleclick)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
        else
        {
            this.timeOfLastClick = Time.time;
        }
    }
}
