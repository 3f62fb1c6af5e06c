using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Shows a rotating set of pictures and the current Photon connection state while waiting for an
/// opponent.
/// </summary>
public class Loader : MonoBehaviour {

	public Image Slide;
	public Sprite[] Images;
	public Text Status;
    int _count;
    void OnEnable () {
        
        // Shows a picture at once, then the next one every 5 seconds until OnDisable cancels it;
        // each enable starts it again.
        InvokeRepeating("SlideShow", 0, 5);
    }


    void Update () {
        if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
        {
            Status.text = "Waiting For Player...";
        }
        else
        {
            Status.text = PhotonNetwork.connectionStateDetailed.ToString();
        }
	}
    private void SlideShow()
    {
        Slide.sprite = Images[_count];
        _count++;
        // Wraps back to zero so the index never reaches Images.Length.
        if (_count == Images.Length)
        {
            _count = 0;
        }
    }
    void OnDisable() { 
        Slide.sprite=Images[0];
        CancelInvoke();
    }
}
