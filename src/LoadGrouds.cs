/*
 * Drives the ground-selection panel for five soil types. Each time the panel is enabled,
 * loadGround sets every tab's button from its unlock stat: unlocked tabs get "Selected" or "USE
 * IT" and a use handler, locked ones get "Purchase" and a handler that hands the tab name to the
 * shop. Using a ground changes the hole material through GameManagerController, records it in
 * GameContants.selectedGround, refreshes all buttons and closes the panel. Tabs are matched by
 * GameObject name, which loadGround sets to the ground key only for unlocked tabs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LoadGrouds : MonoBehaviour
{


    public GameObject dry;
    public GameObject wet;
    public GameObject greeny;
    public GameObject rocky;
    public GameObject sandy;

    public RectTransform hlg;
    /// <summary>
    /// Filled in Awake in the order dry, wet, sandy, greeny, rocky; the order doesn't matter
    /// because lookups go by name.
    /// </summary>
    List<GameObject> buttons = new List<GameObject>();

    public ShopDetails Shop;
    public GameObject store;
    /// <summary>
    /// Built once in Awake so the same handler instance is re-added on every enable.
    /// </summary>
    UnityEngine.Events.UnityAction dryEvent;
    UnityEngine.Events.UnityAction wetEvent;
    UnityEngine.Events.UnityAction greenyEvent;
    UnityEngine.Events.UnityAction rockyEvent;
    UnityEngine.Events.UnityAction sandyEvent;
    void Awake()
    {
        buttons.Add(dry);
        buttons.Add(wet);
        buttons.Add(sandy);
        buttons.Add(greeny);
        buttons.Add(rocky);

        dryEvent = new UnityAction(useDry);
        wetEvent = new UnityAction(useWet);
        greenyEvent = new UnityAction(useGrassy);
        rockyEvent = new UnityAction(useRocky);
        sandyEvent = new UnityAction(useSandy);

    }

    void OnEnable()
    {
        // Puts the content back at a fixed anchored position each time the panel opens, then
        // rebuilds the buttons so any state changed while it was closed is picked up.
        hlg.anchoredPosition = new Vector2(1494f, 0f);
        loadGrounds();


    }

    public void loadGrounds()
    {
        loadGround(PlayFabManager.Stats.dry, "DrySoil", dry, dryEvent);
        loadGround(PlayFabManager.Stats.grassy, "GrassySoil", greeny, greenyEvent);
        loadGround(PlayFabManager.Stats.wet, "WetSoil", wet, wetEvent);
        loadGround(PlayFabManager.Stats.rocky, "RockySoil", rocky, rockyEvent);
        loadGround(PlayFabManager.Stats.sandy, "SandySoil", sandy, sandyEvent);
    }

    /// <summary>
    /// name is the unlock stat: 1 means unlocked, and any other value, such as 0 or 2, counts as
    /// locked. Example: a wet stat of 1 with selectedGround "WetSoil" gives the wet tab "Selected",
    /// a non-interactable button and isSelected true.
    /// </summary>
    void loadGround(int name, string ground, GameObject tab, UnityAction myListner)
    {

        if (name == 1)
        {

            Ground groundTab = tab.GetComponent<Ground>();
            groundTab.isUnlocked = true;

            if (GameContants.selectedGround == ground)
            {
                tab.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Selected";
           
               
                tab.transform.Find("button").GetComponent<Button>().interactable = false;
                groundTab.isSelected = true;

                // Clearing listeners first keeps repeated enables from stacking handlers on the
                // same button.
                tab.transform.Find("button").GetComponent<Button>().onClick.RemoveAllListeners();
                tab.transform.Find("button").GetComponent<Button>().onClick.AddListener(myListner);
            }
            else
            {

                tab.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";


                tab.transform.Find("button").GetComponent<Button>().onClick.RemoveAllListeners();
                tab.transform.Find("button").GetComponent<Button>().onClick.AddListener(myListner);

                groundTab.isSelected = false;

            }
            // usePowerUp and toggleGroundButtons find tabs by this name, so a tab must pass
            // through this unlocked branch before its use handler can match it.
            tab.name = ground;

        }
        else
        {

            tab.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Purchase";
            tab.transform.Find("button").GetComponent<Button>().onClick.RemoveAllListeners();
            // The lambda reads tab.name when clicked, so the shop gets whatever name the tab
            // carries at that moment, before purchaseGrounds runs.
            tab.transform.Find("button").GetComponent<Button>().onClick.AddListener(delegate { Shop.item_name_grounds = tab.name; NotPurchase(); Shop.item_name_grounds = tab.name; });



        }


    }

    public void useDry()
    {
        usePowerUp("DrySoil");
    }
    public void useWet()
    {
        usePowerUp("WetSoil");
    }
    public void useRocky()
    {
        usePowerUp("RockySoil");
    }
    public void useGrassy()
    {
        usePowerUp("GrassySoil");
    }
    public void useSandy()
    {
        usePowerUp("SandySoil");
    }


    /// <summary>
    /// Acts only on a tab whose name matches and that isn't already selected; if nothing matches,
    /// nothing changes. Example: useWet with the wet tab named "WetSoil" and unselected changes the
    /// hole material, stores "WetSoil", refreshes the buttons and disables this panel.
    /// </summary>
    void usePowerUp(string name)
    {

        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].name == name)
            {

                Ground groundComponent = buttons[i].GetComponent<Ground>();


                if (!groundComponent.isSelected)
                {

                        UnitySingleton<GameManagerController>.Instance.changeHoleMaterial(name);
                        GameContants.selectedGround = name;
                        toggleGroundButtons(name);
                        gameObject.SetActive(false);

                }


            }
        }

    }

    /// <summary>
    /// Changes only text, interactability and isSelected; the listeners set by loadGround stay, so
    /// locked tabs keep their purchase handler.
    /// </summary>
    void toggleGroundButtons(string name)
    {
        foreach (GameObject child in buttons)
        {
            string childname = child.name;
            if (childname == name)
            {
                Ground ground = child.GetComponent<Ground>();
                ground.isSelected = true;
                Button useButton = child.transform.Find("button").GetComponent<Button>();
                Text buttonText = useButton.transform.Find("Text").GetComponent<Text>();
                useButton.interactable = false;
                buttonText.text = "SELECTED";
            }
            else
            {
                Ground ground = child.GetComponent<Ground>();
                ground.isSelected = false;
                if (ground.isUnlocked)
                {

                    Button useButton = child.transform.Find("button").GetComponent<Button>();
                    Text buttonText = useButton.transform.Find("Text").GetComponent<Text>();
                    useButton.interactable = true;
                    buttonText.text = "USE IT";
                }
                else
                {

                    Button useButton = child.transform.Find("button").GetComponent<Button>();
                    Text buttonText = useButton.transform.Find("Text").GetComponent<Text>();
                    useButton.interactable = true;
                    buttonText.text = "Purchase";

                }

            }
        }
    }

    public void NotPurchase()
    {
        Shop.purchaseGrounds();



    }
}
