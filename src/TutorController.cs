/*
 * Sets up the tutorial and HUD when a level scene starts, based on the PlayFab firstTimePlay flag.
 * While the flag is false, the info panel opens and the HUD and stage panel are hidden. Otherwise
 * the HUD shows, and the stage panel shows unless a multiplayer game has started. Once the level
 * count passes one, the OnLevelStart listener reveals the HUD and sets the flag. Helper methods
 * spawn and remove a hand animation.
 */
using UnityEngine;
using Data = GameData;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorController : BroadcasterAndReciever {

    public GameObject hud;
    public GameObject Stages_panel;
    public GameObject tutorial_slides;
    public GameObject handanimation;

    public GameObject kanchayinfo_panel;

    GameObject hand;
    GameObject selectedMarker;

	// Use this for initialization
	protected override void Start () {
        base.Start();

        if (!PlayFabManager.Stats.firstTimePlay)
        {
            StartTutor();
            hud.SetActive(false);
            Stages_panel.SetActive(false);
            GameManagerController.Instance.Uievent.setCameraLayer();
        }
        else
        {
            hud.SetActive(true);
            if (GameData.isMuliplayerStarted)
            {
                Stages_panel.SetActive(false);
            }
            else
            {
                Stages_panel.SetActive(true);
            }
            
        }
        ShowTutorialSlides();
    }
	
    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();

        EventSys.OnLevelStart.AddListener(delegate ()
        {
            // Requiring levelcount above 1 keeps the tutorial layout, with the HUD hidden, through
            // the first level.
            if (!PlayFabManager.Stats.firstTimePlay && LevelManger.instance.levelcount >1)
            {
                hud.SetActive(true);
                PlayFabManager.Stats.firstTimePlay = true;
                
            }
        });
    }
    

    void ShowTutorialSlides()
    {
        if (Singleton.Instance.Type != Singleton.GameType.Multiplayer)
        {
            // Only whether the PlayerPrefs key exists is checked, not its value; slides never show
            // in multiplayer.
            if (!PlayerPrefs.HasKey("showTutorialSlides"))
            {
                tutorial_slides.SetActive(true);
            }
            else
            {
                tutorial_slides.SetActive(false);
            }
        }
    }


    public void handAnim(Vector3 pos)
    {
        // Each call overwrites the hand reference, so deleteHand removes only the latest spawned
        // instance.
        hand =  Instantiate(handanimation);
        hand.transform.position = pos;
    }

    public void deleteSelected()
    {
        if (selectedMarker != null)
        {
            Destroy(selectedMarker);
        }
    }

    public void deleteHand()
    {
        if (hand != null)
        {
            Destroy(hand);
        }

    }
    public void StartTutor()
    {
        kanchayinfo_panel.SetActive(true);
    }
}
