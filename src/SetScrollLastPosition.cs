/*
 * Remembers the scroll view's local position in PlayerPrefs each time its value changes. Whenever
 * the object is enabled, it puts the view back there, provided both saved coordinates exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetScrollLastPosition : MonoBehaviour {

    private Vector2 Lastpos;
    public GameObject scrollview;

    void OnEnable()
    {
      
        if (PlayerPrefs.HasKey("MapPosx") && PlayerPrefs.HasKey("MapPosy"))
        {
            Lastpos = new Vector2(PlayerPrefs.GetFloat("MapPosx"), PlayerPrefs.GetFloat("MapPosy"));
            scrollview.transform.localPosition = Lastpos;
        }
    }

    public void OnValueChanged()
    {
         Lastpos = scrollview.transform.localPosition;
        PlayerPrefs.SetFloat("MapPosx",Lastpos.x);
        PlayerPrefs.SetFloat("MapPosy", Lastpos.y);
    }

}
