/*
 * Downloads a banner image once per run, keeps it as a static sprite and shows it on the Image of
 * a scene object named "banner". Start downloads only while isbannerLoaded is false; later
 * instances reuse the cached sprite without a new request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadCustomBanner : MonoBehaviour {

    public static Sprite custombanner;
    public static bool isbannerLoaded = false;



	// Use this for initialization
	void Start () {

        if(!isbannerLoaded)
        {
            setPicture();
        }
        else
        {

            GameObject bannerImg = GameObject.Find("banner");
            if(bannerImg!=null)
            {
                bannerImg.GetComponent<Image>().sprite = custombanner;
            }
        }

	}

    public void setPicture()
    {
       StartCoroutine(downloadImg("http://banners.example/appsapi/image/img.png"));

    }

    IEnumerator downloadImg(string url)
    {
        // A 1x1 placeholder; LoadImageIntoTexture resizes it to the downloaded image, so the
        // sprite rect below covers the whole picture with a centred pivot.
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone && www.error == null)
        {
            www.LoadImageIntoTexture(texture);
            Sprite thumb = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            custombanner = thumb;
            GameObject bannerImg = GameObject.Find("banner");
            if (bannerImg != null)
            {
                bannerImg.GetComponent<Image>().sprite = thumb;
            }
            
            // Set only after a download without error, so a failed request leaves the flag false
            // and the next Start tries again.
            isbannerLoaded = true;
        }

    }
}
