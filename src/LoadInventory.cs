/*
 * Builds the striker inventory panel. loadStriker instantiates one tab prefab per striker under
 * Parent, fills each from ownership flags and health values in PlayFabManager.Stats, and wires its
 * button to select, recharge or purchase. Each tab is stored in strikers under a fixed GameObject
 * name. The use methods later walk that list by name to mark one tab SELECTED, publish the choice
 * through EventSys.OnPowerUpSeleted and GameContants.selectedStrikerKancha, and close the panel
 * through offPanelOnSelection. Recharge methods charge half a striker's shop price through
 * checkCoinAvailability, reset its health to 100 and rebuild every tab, so loadStriker must have
 * run before any use method can find a tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the panel GameObject that offPanelOnSelection deactivates; its inspector fields supply
/// the prefab, container, scroll view and shop data that every tab is built from.
/// </summary>
public class LoadInventory : BroadcasterAndReciever
{
    /// <summary>
    /// Container each tab is re-parented under; SetParent is called with its default arguments, so
    /// the tab keeps its world placement until localPosition is overwritten.
    /// </summary>
    public Transform Parent;
    /// <summary>
    /// Prefab cloned once per striker. It must have children named _frame, Name, Feature, Slider
    /// and button (with its own Text child) and a Strikers component, because Transform.Find
    /// returns null for a missing child and the chained GetComponent call then throws.
    /// </summary>
    public GameObject tab;
    /// <summary>
    /// Scroll view that holds the list; its normalizedPosition is reset to (0, 0) after each tab is
    /// added.
    /// </summary>
    public ScrollRect scrollview;
    /// <summary>
    /// Feature texts copied into each tab's Feature label. loadStriker reads bomberrang_feature,
    /// metal_feature, jumping_feature, bouncy_feature, magic_feature, speedy_feature and
    /// hero_feature.
    /// </summary>
    public string bomberrang_feature;
    public string metal_feature;
    public string bouncy_feature;
    public string jumping_feature;
    public string magic_feature;
    public string speedy_feature;
    public string dry_feature;
    public string grassy_feature;
    public string rocky_feature;
    public string sandy_feature;
    public string wet_feature;
    public string hero_feature;
    /// <summary>
    /// Tabs built by the last loadStriker call, in build order. clearStrikers destroys them, and
    /// the use methods match entries by GameObject name, so each name must stay unique within the
    /// list.
    /// </summary>
    public List<GameObject> strikers = new List<GameObject>();
    /// <summary>
    /// Source of the tab sprites, of the prices that recharges halve, and of the purchase methods
    /// bound to PURCHASE buttons.
    /// </summary>
    public ShopDetails shopdetail;

    /// <summary>
    /// Rebuilds the whole list from scratch. It clears the old tabs, then adds tabs in a fixed
    /// order: boomerang, metal, jumpy, bouncy, magic, speedy, and finally hero when PlayerPrefs has
    /// the defaultkancha key. Each paid striker gets exactly one tab whichever branch runs, so the
    /// list holds six or seven entries. Every call, including the one each recharge makes, discards
    /// the button states and SELECTED labels set by earlier selections.
    /// </summary>
    public void loadStriker()
    {
        //clear inventory
        clearStrikers();

            // A stat value of exactly 1 counts as owned; any other value, such as 0, falls to the
            // purchase branch below.
            if (PlayFabManager.Stats.boomerang == 1)
            {
                // Instantiate without a parent creates the tab at the scene root; it is moved
                // under Parent further down.
                var t = Instantiate(tab);
                t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.bomberrang_kanchay;
                t.transform.Find("Name").GetComponent<Text>().text = "Boomerang";
                t.transform.Find("Feature").GetComponent<Text>().text = bomberrang_feature;
                // Health drives both the slider and the button choice. For example,
                // boomerang_health 0 or below gives a recharge button, while 40 gives USE IT.
                float HealthSlider = PlayFabManager.Stats.boomerang_health;
                var stry = t.GetComponent<Strikers>();
                t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
                // Zero and negative health both count as used up; isUse false keeps the use
                // methods from selecting this tab.
                if (HealthSlider <= 0)
                {
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                    stry.isUse = false;
                    // The lambda is bound to this fresh tab's button. A rebuild destroys the tab
                    // and its listener together, so listeners do not pile up across rebuilds.
                    t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { rechargerBomerrang(); });
                }
                else
                {
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                    stry.isUse = true;
                    t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => {
                        useBomberarng(); });
                }
                // The use methods only see tabs that are present in this list.
                strikers.Add(t);
                // SetParent appends the tab as the last child, so sibling order follows the order
                // of these blocks.
                t.transform.SetParent(Parent);
                // Copies the tab's world x and y into its local position and forces local z to 0.
                t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
                // SetParent keeps world scale by adjusting localScale; resetting it to 1 makes the
                // tab take the container's scale.
                t.transform.localScale = new Vector3(1, 1, 1);
                // This name is the key that useBomberarng and selectPreviousKancha match on;
                // changing it breaks selection of this tab.
                t.name = "bomberrang";
                // (0, 0) moves the scroll view to its bottom-left end. It runs after each tab, so
                // the last write decides the final position.
                scrollview.normalizedPosition = new Vector2(0, 0);
                // Clears any rotation carried over from the prefab or from re-parenting.
                t.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                // Not owned: the tab still shows its name, art and health, but isUse stays false
                // and the button offers a purchase.
                var t = Instantiate(tab);
                t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.bomberrang_kanchay;
                t.transform.Find("Name").GetComponent<Text>().text = "Boomerang";
                t.transform.Find("Feature").GetComponent<Text>().text = bomberrang_feature;
                float HealthSlider = PlayFabManager.Stats.boomerang_health;
                var stry = t.GetComponent<Strikers>();
                t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;                
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "PURCHASE";
                stry.isUse = false;
                // What follows a purchase, including whether this list is rebuilt, is left to
                // ShopDetails.
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => {
                    shopdetail.bomberrangKancha();
                });
                strikers.Add(t);
                t.transform.SetParent(Parent);
                t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
                t.transform.localScale = new Vector3(1, 1, 1);
                t.name = "bomberrang";
                scrollview.normalizedPosition = new Vector2(0, 0);
                t.transform.localEulerAngles = Vector3.zero;
            }

        // Metal follows the same pattern; its tab is named metal, which useMetal matches.
        if(PlayFabManager.Stats.metal == 1)
        {
            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.metal_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Metal";
            t.transform.Find("Feature").GetComponent<Text>().text = metal_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.metal_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            // Health at or below 0 swaps the button to rechargerMetal and keeps the tab out of
            // selection.
            if (HealthSlider <= 0)
            {
                stry.isUse = false;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { rechargerMetal(); });
            }
            else
            {
                stry.isUse = true;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { useMetal(); });
            }

            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "metal";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.metal_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Metal";
            t.transform.Find("Feature").GetComponent<Text>().text = metal_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.metal_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            stry.isUse = false;
            t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "PURCHASE";
            // Purchase goes through shopdetail.metalKancha; isUse false keeps this tab out of
            // selection.
            t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { shopdetail.metalKancha(); });

            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "metal";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }

        // The Jumpy tab is named jumping, not jumpy; useJumpy and selectPreviousKancha both match
        // on jumping.
        if (PlayFabManager.Stats.jumpy == 1)
        {
            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.jumpy_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Jumpy";
            t.transform.Find("Feature").GetComponent<Text>().text = jumping_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.jumpy_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            if (HealthSlider <= 0)
            {
                stry.isUse = false;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { rechargerJumpy(); });
            }
            else
            {
                stry.isUse = true;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { useJumpy(); });
            }
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            // Must equal the string useJumpy compares against.
            t.name = "jumping";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.jumpy_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Jumpy";
            t.transform.Find("Feature").GetComponent<Text>().text = jumping_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.jumpy_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
                stry.isUse = false;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "PURCHASE";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { shopdetail.jumpingKancha(); }); 
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "jumping";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }

        // Bouncy block, with the same rules; its tab is named bouncy.
        if (PlayFabManager.Stats.bouncy == 1)
        {
            var t = Instantiate(tab);

            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.bouncy_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Bouncy";
            t.transform.Find("Feature").GetComponent<Text>().text = bouncy_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.bouncy_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            if (HealthSlider <= 0)
            {
                stry.isUse = false;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { rechargerBouncy(); });
            }
            else
            {
                stry.isUse = true;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { useBouncy(); });
            }
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "bouncy";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            var t = Instantiate(tab);

            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.bouncy_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Bouncy";
            t.transform.Find("Feature").GetComponent<Text>().text = bouncy_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.bouncy_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
                stry.isUse = false;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "PURCHASE";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { shopdetail.bouncyKancha(); }); 
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "bouncy";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }

        // Magic block; its tab is named magic, and recharging goes through rechargerMagic.
        if (PlayFabManager.Stats.magic == 1)
        {
            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.magic_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Magic";
            t.transform.Find("Feature").GetComponent<Text>().text = magic_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.magic_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            if (HealthSlider <= 0)
            {
                stry.isUse = false;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { rechargerMagic(); });
            }
            else
            {
                stry.isUse = true;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { useMagic(); });
            }
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "magic";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.magic_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Magic";
            t.transform.Find("Feature").GetComponent<Text>().text = magic_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.magic_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            stry.isUse = false;
            t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "PURCHASE";
            t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { shopdetail.magicKancha(); });
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "magic";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }

        // Speedy block; its tab is named speedy and is the last of the six paid strikers.
        if (PlayFabManager.Stats.speedy == 1)
        {

            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.speedy_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Speedy";
            t.transform.Find("Feature").GetComponent<Text>().text = speedy_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.speedy_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            if (HealthSlider <= 0)
            {
                stry.isUse = false;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { rechargerSpeedy(); });
            }
            else
            {
                stry.isUse = true;
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { useSpeedy(); });
            }
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "speedy";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;

        }
        else
        {

            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.speedy_kanchay;
            t.transform.Find("Name").GetComponent<Text>().text = "Speedy";
            t.transform.Find("Feature").GetComponent<Text>().text = speedy_feature;
            var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayFabManager.Stats.speedy_health;
            t.transform.Find("Slider").GetComponent<Slider>().value = HealthSlider;
            stry.isUse = false;
            t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "PURCHASE";
            t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { shopdetail.speedyKancha(); });
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            t.name = "speedy";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;

        }

        // The hero tab exists only when PlayerPrefs holds the defaultkancha key. It has no
        // ownership flag, no health check and no purchase branch.
        if (PlayerPrefs.HasKey("defaultkancha"))
        {
            var t = Instantiate(tab);
            t.transform.Find("_frame").GetComponent<Image>().sprite = shopdetail.hero_kancha;
            t.transform.Find("Name").GetComponent<Text>().text = "Hero";
            t.transform.Find("Feature").GetComponent<Text>().text = hero_feature;
             var stry = t.GetComponent<Strikers>();
            float HealthSlider = PlayerPrefs.GetFloat("default_health");
            // The health slider is hidden for the hero, so no recharge state is shown for it.
            t.transform.Find("Slider").gameObject.SetActive(false);
            // The label reflects the choice stored in GameContants.selectedStrikerKancha. The paid
            // tabs get no such check, so after a rebuild a usable paid tab shows USE IT even if it
            // was the selected one.
            if (GameContants.selectedStrikerKancha == "defaultkancha")
            {
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
            }
            else
            {
                t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
            }
            // Set unconditionally, so useHero finds isUse true on this tab whenever it exists.
            stry.isUse = true;
            t.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => { useHero(); });
            strikers.Add(t);
            t.transform.SetParent(Parent);
            t.transform.localPosition = new Vector3(t.transform.position.x, t.transform.position.y, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            // Player_kancha is the name useHero looks for.
            t.name = "Player_kancha";
            scrollview.normalizedPosition = new Vector2(0, 0);
            t.transform.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Destroys every tab in strikers and empties the list. It runs at the start of loadStriker so
    /// a rebuild does not double the tabs.
    /// </summary>
    public void clearStrikers()
    {
        if (strikers != null && strikers.Count > 0)
        {
            foreach (var t in strikers)
            {
                // Unity defers Destroy until the end of the current frame, so the tabs disappear
                // after this frame even though the list is cleared at once.
                Destroy(t);
            }
            // Clearing drops the references to destroyed objects so later loops do not touch them.
            strikers.Clear();
        }
        
    }

    /// <summary>
    /// Marks the hero tab SELECTED, disables its button and reports defaultkancha. Every other tab
    /// gets its button re-enabled, with a USE IT or RECHARGE IT label chosen by its isUse flag.
    /// Unlike the other use methods, the panel closes inside the loop and only when the hero tab is
    /// found with isUse true, so the panel stays open when there is no hero tab.
    /// </summary>
    public void useHero()
    {
        foreach (var t in strikers)
        {
            if (t.name == "Player_kancha")
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = false;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
                    EventSys.OnPowerUpSeleted.Invoke("defaultkancha");
                    GameContants.selectedStrikerKancha = "defaultkancha";
                    // The hero tab is built last, so by this point every other tab has already
                    // been relabelled.
                    offPanelOnSelection();

                }
            }
            else
            {
                // Tabs with isUse false, which include strikers not yet bought, get the RECHARGE
                // IT label here while keeping the listener they were built with.
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                }
                else
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "RECHARGE IT";
                }
                    
            }
        }
    }

    /// <summary>
    /// Marks Metal as selected, sets the other tabs back to "USE IT" or recharge, then closes the
    /// panel once, whether or not any other tab is usable.
    /// </summary>
    public void useMetal()
    {
        foreach (var t in strikers)
        {
            // Matches on the GameObject name that loadStriker set.
            if (t.name == "metal")
            {
                var stry = t.GetComponent<Strikers>();
                // A metal tab with isUse false, at zero health or not bought, is left as it is and
                // no event fires, yet the panel still closes after the loop.
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = false;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
                    // Invoked before selectedStrikerKancha is updated, so a listener that reads
                    // that field during the call still sees the previous choice.
                    EventSys.OnPowerUpSeleted.Invoke("metal");
                    GameContants.selectedStrikerKancha = "metal";
                }
            }
            else
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    // Re-enables any button that an earlier selection disabled.
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                }
                else
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    // Every tab with isUse false gets this label, including unbought tabs whose
                    // button still calls a purchase method.
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT"; ;
                }                
            }
        }
        offPanelOnSelection();
    }

    /// <summary>
    /// Same flow as useMetal for the tab named bomberrang: select it if usable, relabel the rest by
    /// isUse, then close the panel after the loop whatever the outcome.
    /// </summary>
    public void useBomberarng()
    {
        foreach (var t in strikers)
        {
            // The string must match the name loadStriker gave the boomerang tab.
            if (t.name == "bomberrang")
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = false;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
                    EventSys.OnPowerUpSeleted.Invoke("bomberrang");
                    GameContants.selectedStrikerKancha = "bomberrang";
                }
            }
            else
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                }
                else
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT"; 
                }                 
            }
        }
        offPanelOnSelection();
    }

    /// <summary>
    /// Same flow for the tab named jumping; it also writes a debug line when the selection
    /// succeeds.
    /// </summary>
    public void useJumpy()
    {
        foreach (var t in strikers)
        { 
            if (t.name == "jumping")
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = false;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
                    EventSys.OnPowerUpSeleted.Invoke("jumping");
                    GameContants.selectedStrikerKancha = "jumping";
                    Debug.Log("Jumpy Kanche is using!");
                }
            }
            else
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                }
                else
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                }                    
            }
        }
        offPanelOnSelection();
    }

    /// <summary>
    /// Same flow for the tab named speedy; the panel closes after the loop even if the speedy tab
    /// is not usable.
    /// </summary>
    public void useSpeedy()
    {
        foreach (var t in strikers)
        {
            if (t.name == "speedy")
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = false;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
                    EventSys.OnPowerUpSeleted.Invoke("speedy");
                    GameContants.selectedStrikerKancha = "speedy";
                }
            }
            else
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                }
                else
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                }
                    
            }
        }
        offPanelOnSelection();
    }

    /// <summary>
    /// Same flow for the tab named magic.
    /// </summary>
    public void useMagic()
    {
        foreach (var t in strikers)
        {
            if (t.name == "magic")
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = false;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
                    EventSys.OnPowerUpSeleted.Invoke("magic");
                    GameContants.selectedStrikerKancha = "magic";
                }
            }
            else
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                }
                else
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    // This is the text the other unusable tabs show after a magic selection; the
                    // amount actually charged is set by the recharge methods, not by this label.
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 50 Coins To RECHARGE IT";
                }
            }
        }
        offPanelOnSelection();
    }

    /// <summary>
    /// Same flow for the tab named bouncy.
    /// </summary>
    public void useBouncy()
    {
        foreach (var t in strikers)
        {
            if (t.name == "bouncy")
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = false;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "SELECTED";
                    EventSys.OnPowerUpSeleted.Invoke("bouncy");
                    GameContants.selectedStrikerKancha = "bouncy";
                }
            }
            else
            {
                var stry = t.GetComponent<Strikers>();
                if (stry.isUse)
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "USE IT";
                }
                else
                {
                    t.transform.Find("button").GetComponent<Button>().interactable = true;
                    t.transform.Find("button").transform.Find("Text").GetComponent<Text>().text = "Use 25 Coins To RECHARGE IT";
                }
                    
            }
        }
        offPanelOnSelection();
    }

    /// <summary>
    /// Closes the inventory and resumes play. Each paid-striker use method ends here, and useHero
    /// calls it when the hero is selected.
    /// </summary>
    void offPanelOnSelection()
    {
        // Deactivates the GameObject this component is on; the tabs stay in strikers and are not
        // destroyed.
        gameObject.SetActive(false);
        // Restores normal time so that time-scaled updates resume.
        Time.timeScale = 1;
        SingletoneBehaviour<AudioManager>.Instance.resumeBGSound();
        // On the tutorial pass the flag is cleared and the camera layers are left alone; on later
        // passes resetCameraLayers runs instead.
        if (GameManagerController.Instance.ShowPowerUpTutorial)
        {
            GameManagerController.Instance.ShowPowerUpTutorial = false;
        }
        else
        {
            GameManagerController.Instance.Uievent.resetCameraLayers();
        }
        // Set after the panel, time and sound have been restored.
        GameManagerController.Instance.StartGame = true;
        GameManagerController.Instance.IsPauseShop = false;
    }

    /// <summary>
    /// Recharges the boomerang tab. It charges half of bomberrangPrice and refills health to 100
    /// only if the coins cover it; on failure nothing changes and the list is not rebuilt.
    /// </summary>
    public void rechargerBomerrang()
    {
        // Integer division: a price of 50 costs 25, and an odd price such as 51 also costs 25.
        bool isAvailable = checkCoinAvailability(shopdetail.bomberrangPrice / 2);
        if (isAvailable)
        {
            // Full health moves this striker from the recharge state back to USE IT on the rebuild
            // below.
            PlayFabManager.Stats.boomerang_health = 100;
            // The rebuild replaces the tab whose button was clicked. Destroy is deferred, so the
            // running click handler still finishes.
            loadStriker();
        }
    }

    /// <summary>
    /// Same as rechargerBomerrang, using metalPrice and metal_health.
    /// </summary>
    public void rechargerMetal()
    {
        bool isAvailable = checkCoinAvailability(shopdetail.metalPrice / 2);
        if (isAvailable)
        {
            PlayFabManager.Stats.metal_health = 100;
            loadStriker();
        }
    }

    /// <summary>
    /// Same as rechargerBomerrang, using magicPrice and magic_health.
    /// </summary>
    public void rechargerMagic()
    {
        bool isAvailable = checkCoinAvailability(shopdetail.magicPrice / 2);
        if (isAvailable)
        {
            PlayFabManager.Stats.magic_health = 100;
            loadStriker();
        }
    }

    /// <summary>
    /// Same as rechargerBomerrang, using jumpyPrice and jumpy_health.
    /// </summary>
    public void rechargerJumpy()
    {
        bool isAvailable = checkCoinAvailability(shopdetail.jumpyPrice / 2);
        if (isAvailable)
        {
            PlayFabManager.Stats.jumpy_health = 100;
            loadStriker();
        }
    }

    /// <summary>
    /// Same as rechargerBomerrang, using speedyPrice and speedy_health.
    /// </summary>
    public void rechargerSpeedy()
    {
        bool isAvailable = checkCoinAvailability(shopdetail.speedyPrice / 2);
        if (isAvailable)
        {
            PlayFabManager.Stats.speedy_health = 100;
            loadStriker();
        }
    }

    /// <summary>
    /// Same as rechargerBomerrang, using bouncyPrice and bouncy_health.
    /// </summary>
    public void rechargerBouncy()
    {
        bool isAvailable = checkCoinAvailability(shopdetail.bouncyPrice / 2);
        if (isAvailable)
        {
            PlayFabManager.Stats.bouncy_health = 100;
            loadStriker();
        }
    }
     
    /// <summary>
    /// Checks the balance and spends it in one step. When coins are at least price, it deducts
    /// price, refreshes the coin display and returns true; otherwise it logs and returns false with
    /// coins untouched. Example: 30 coins and a price of 25 leave 5 and return true, while 20 coins
    /// return false.
    /// </summary>
    bool checkCoinAvailability(int price)
    {
        // Equality is enough: 25 coins pay a price of 25 and leave 0.
        if (PlayFabManager.Stats.coins >= price)
        {
            PlayFabManager.Stats.coins -= price;
            // Called after the deduction so the display shows the new balance.
            GameManagerController.Instance.updateCoins();
        return true;
        }
        else
        {
            // Only a log line; the player sees no message and the tab keeps its recharge button.
            Debug.Log("You dont have enough coins to recharge it.");
            return false;
        }
        
    }
     
    /// <summary>
    /// Maps a stored selection string back to its use method, using the same names loadStriker
    /// gives the tabs. The chosen method then relabels the tabs and closes the panel as it normally
    /// would.
    /// </summary>
    void selectPreviousKancha(string item_name_powerup)
    {
        switch (item_name_powerup)
        {
            case "bomberrang":
                useBomberarng();
                break;
            case "metal":
                useMetal();
                break;
            case "jumping":

                useJumpy();
                break;
            case "bouncy":

                useBouncy();
                break;
            case "speedy":
                useSpeedy();
                break;
            case "magic":
                useMagic();
                break;
            // Any unmatched string, including defaultkancha, falls back to useHero, which closes
            // the panel only if a hero tab was built.
            default:
                useHero();
                break;
        }
    }
    
}
