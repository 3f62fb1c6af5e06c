/*
 * Runs a coin shop with two tabs, strikers (kanchay) and playgrounds, backed by the ownership
 * flags and coin balance in PlayFabManager.Stats. Each Show...Details handler fills a preview
 * panel, stores the item key in item_name_powerup or item_name_grounds, and calls
 * disablePurchaseOnUnlockedItem to match the button and status label to ownership. Buying takes
 * two steps: purchasePowerUp or purchaseGrounds checks ownership and coins, stores the key in
 * itemename and opens a confirmation panel. purchaseItem then sets the flag, deducts coins and
 * refreshes the UI. In GameScene, when opened as the pause shop, userStrikers equips the previewed
 * striker and resumes play.
 */
using UnityEngine;

using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Unity serializes the public fields, so the sprites, textures, UI widgets, prices and feature
/// texts below are assigned in the Inspector rather than in code.
/// </summary>
public class ShopDetails : MonoBehaviour {
		
	/// <summary>
	/// Striker sprites; each Show handler puts one into preview_image. hero_kancha is the free
	/// default striker.
	/// </summary>
	public Sprite bouncy_kanchay;
	public Sprite jumpy_kanchay;
	public Sprite metal_kanchay;
	public Sprite bomberrang_kanchay;
	public Sprite speedy_kanchay;
	public Sprite magic_kanchay;
	public Sprite hero_kancha;

	/// <summary>
	/// Ground textures shown in preview_image_grounds by the matching ground Show handler.
	/// </summary>
	public Texture dry;
	public Texture sandy;
	public Texture rocky;
	public Texture wet;
	public Texture greeny;

	/// <summary>
	/// Widgets of the ground preview panel. They are shared by every ground, so each Show handler
	/// and ownership check overwrites them.
	/// </summary>
	public RawImage preview_image_grounds;
	public Text name_ground;
	public Text price_ground;
	public Text feature_ground;
	public Text status_ground;

	/// <summary>
	/// Widgets of the striker preview panel, shared by every striker in the same way as the ground
	/// widgets.
	/// </summary>
	public Image preview_image;
	public Text name1;
	public Text price;
	public Text feature;
	public Text status;

	/// <summary>
	/// Prices are compared with Stats.coins in checkAvailableCoins, subtracted in deductCoins, and
	/// shown as text through int + "" concatenation. Feature strings are shown as they are.
	/// </summary>
	public int bouncyPrice;
	public string boucyFeature;

	public int metalPrice;
	public string metalFeature;

	public int jumpyPrice;
	public string jumpyFeature;

	public int bomberrangPrice;
	public string bomberrangFeature;

	public int speedyPrice;
	public string speedyFeature;

	public int magicPrice;
	public string magicFeature;

	public int dryPrice;
	public string dryfeature;

	public int greenyPrice;
	public string greenyFeature;

	public int rockyPrice;
	public string rockyFeature;

	public int wetPrice;
	public string wetFeatures;


	public int sandyPrice;
	public string sandyFeature;

	/// <summary>
	/// Each purchase button needs a direct child named "Text". Its label is switched between
	/// "Purchase" and "Purchased", and interactable is false once the previewed item is owned.
	/// </summary>
	public Button kancha_purchase;
	public Button grounds_purchase;

	/// <summary>
	/// Each panel needs a direct child named "info" holding a Text component, which showAlert and
	/// showConfirmation write into before activating the panel.
	/// </summary>
	public GameObject alert_panel;
	public GameObject confirmation_panel;

	/// <summary>
	/// purchaseItem checks loadinventory for null before using it, but userStrikers calls it
	/// directly, so it must be assigned wherever that handler can run.
	/// </summary>
	public LoadInventory loadinventory;

	public PopulateScrollview populate;

	/// <summary>
	/// The "use" button for strikers. It is shown only in GameScene's pause shop, and is
	/// interactable only when the previewed striker is owned and not already selected.
	/// </summary>
	public Button useit_strikers;

	/// <summary>
	/// Key of the item waiting for confirmation. Only the coin checks set it, and purchaseItem
	/// consumes it and sets it back to null. A switch on null matches no case, so a repeated
	/// confirmation does nothing.
	/// </summary>
	private string itemename;

	/// <summary>
	/// Highlight objects. select() activates the one whose parent's name equals the item key, so
	/// parent names must match the key strings used below.
	/// </summary>
	public GameObject[] selected_strikers;

	public GameObject[] selected_grounds;

	/// <summary>
	/// Reloaded after a ground purchase in GameScene so the newly owned ground becomes available
	/// there.
	/// </summary>
	public LoadGrouds loadgrounds;



	/// <summary>
	/// Tab buttons and their containers. OnEnable always reopens on the Playgrounds tab, with its
	/// button non-interactable to show it is current.
	/// </summary>
	public Button PlaygroundsButton;
	public Button StrikersButton;
	public GameObject Playgrounds;
	public GameObject Strikers;

	/// <summary>
	/// Writing the pref makes PlayerPrefs.HasKey("defaultkancha") true, so the defaultkancha case
	/// of disablePurchaseOnUnlockedItem treats Hero as owned.
	/// </summary>
	void Awake(){
		PlayerPrefs.SetInt("defaultkancha", 1);
	}
	/// <summary>
	/// Shows exactly one highlight: each entry is active only if its parent's name equals name.
	/// Passing the string "null" turns them all off unless a parent is literally named "null".
	/// Every entry needs a parent, because transform.parent.name is read directly.
	/// </summary>
	void select(GameObject[] list , string name)
	{
		for (int i = 0; i < list.Length; i++) 
		{
			if (list[i].transform.parent.name == name)
			{
				list [i].SetActive (true);
			}
			else
			{
				list [i].SetActive (false);
			}
		}
	}
	/// <summary>
	/// Runs each time the shop object is activated and resets tabs, highlights and the preview to
	/// Hero and Dry.
	/// </summary>
	void OnEnable()
	{
		PlaygroundsButton.interactable = false;
		StrikersButton.interactable = true;
		Playgrounds.SetActive (true);
		Strikers.SetActive (false);

		// The use button appears only in GameScene when GameManagerController reports a pause
		// shop. In every other scene it is hidden.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
			if (GameManagerController.Instance.IsPauseShop) {
				useit_strikers.gameObject.SetActive (true);
			} else {
				useit_strikers.gameObject.SetActive (false);
			}
		}
		else{
			useit_strikers.gameObject.SetActive (false);
		}
		// All highlights are cleared first, then the Show calls below turn Hero's and Dry's back
		// on.
		select (selected_strikers, "null");
		select (selected_grounds, "null");
		ShowHeroDetails ();
		// ShowDryDetails refreshes the ground button before selectDryGround sets dry to 1. If dry
		// was 0, the panel reads "Locked", and checkUnlockedGrounds on the next lines turns it to
		// "Unlocked".
		ShowDryDetails ();
		selectDryGround ();
		// These checks run last, and any owned item overrides the shared labels. After
		// selectDryGround, dry is 1, so the grounds button always ends up disabled and reading
		// "Purchased" here.
		checkUnlockedGrounds ();
		checkUnlockedKanchay ();
	}
	/// <summary>
	/// "Free" and "Unlocked" are set first, but disablePurchaseOnUnlockedItem then rewrites the
	/// status and button from the defaultkancha pref.
	/// </summary>
	public void ShowHeroDetails()
	{
		preview_image.sprite = hero_kancha;
		name1.text = "Hero";
		price.text ="Free";
		status.text = "Unlocked";
		feature.text = "Default Striker Kancha/Marble.";
		// purchasePowerUp has no "defaultkancha" case, so pressing purchase while Hero is
		// previewed does nothing. userStrikers does handle it.
		item_name_powerup = "defaultkancha";
		disablePurchaseOnUnlockedItem ("defaultkancha");
		select (selected_strikers , "defaultkancha");
	}
	/// <summary>
	/// The "Locked" status is only provisional in each striker handler, because
	/// disablePurchaseOnUnlockedItem replaces it from Stats straight after.
	/// </summary>
	public void ShowBouncyDetails(){
		preview_image.sprite = bouncy_kanchay;
		name1.text ="Bouncy";
		price.text = bouncyPrice+"";
		status.text= "Locked";
		feature.text = boucyFeature;
		item_name_powerup = "bouncy";
		disablePurchaseOnUnlockedItem ("bouncy");
		select (selected_strikers , "bouncy");
	}
	public void ShowMetalDetails(){
		preview_image.sprite = metal_kanchay;
		name1.text ="Metal";
		price.text =metalPrice+"";
		status.text = "Locked";
		feature.text = metalFeature;
		item_name_powerup = "metal";
		disablePurchaseOnUnlockedItem ("metal");
		select (selected_strikers , "metal");
	}
	public void ShowBomberrangDetails(){
		preview_image.sprite = bomberrang_kanchay;
		name1.text ="Boomerang";
		price.text = bomberrangPrice + "";
		status.text = "Locked";
		feature.text = bomberrangFeature;
		item_name_powerup = "bomberrang";
		disablePurchaseOnUnlockedItem ("bomberrang");
		select (selected_strikers , "bomberrang");
	}
	public void ShowSpeedyDetails(){
		preview_image.sprite = speedy_kanchay;
		name1.text ="Speedy";
		price.text =speedyPrice+"";
		status.text = "Locked"; 
		feature.text = speedyFeature;
		item_name_powerup = "speedy";
		disablePurchaseOnUnlockedItem ("speedy");
		select (selected_strikers , "speedy");
	}
	public void ShowMagicDetails(){
		preview_image.sprite = magic_kanchay;
		name1.text = "Magic";
		price.text = magicPrice + "";
		status.text ="Locked";
		feature.text = magicFeature;
		item_name_powerup = "magic";
		disablePurchaseOnUnlockedItem ("magic");
		select (selected_strikers , "magic");
	}
	public void ShowJumpyDetails()
	{
		preview_image.sprite = jumpy_kanchay;
		name1.text = "Jumpy";
		price.text = jumpyPrice + "";
		status.text = "Locked";
		feature.text = jumpyFeature;
		// Jumpy's key is "jumping", not "jumpy". The same string must be used by the highlight
		// parent name, purchasePowerUp, disablePurchaseOnUnlockedItem, purchaseItem and
		// GameContants.selectedStrikerKancha.
		item_name_powerup = "jumping";
		disablePurchaseOnUnlockedItem ("jumping");
		select (selected_strikers , "jumping");
	}
	/// <summary>
	/// Dry is always shown as "Free". Its key "DrySoil" leads purchaseGrounds to selectDryGround,
	/// which costs nothing.
	/// </summary>
	public void ShowDryDetails()
	{
		preview_image_grounds.texture = dry;
		name_ground.text = "Dry";
		price_ground.text = "Free";
		status_ground.text = "Unlocked";
		feature_ground.text = dryfeature;
		// item_name_grounds is public, unlike item_name_powerup. purchaseGrounds reads it to pick
		// the ground to buy.
		item_name_grounds = "DrySoil";
		disablePurchaseOnUnlockedItem ("DrySoil");
		select (selected_grounds , "DrySoil");
	}
	public void ShowWetDetails()
	{
		preview_image_grounds.texture = wet;
		name_ground.text = "Wet";
		price_ground.text = wetPrice+"";
		status_ground.text = "Locked";
		feature_ground.text = wetFeatures;
		item_name_grounds = "WetSoil";
		disablePurchaseOnUnlockedItem ("WetSoil");
		select (selected_grounds , "WetSoil");
	}
	/// <summary>
	/// The displayed name "Grass" uses the greeny fields and the key "GrassySoil", which match
	/// Stats.grassy.
	/// </summary>
	public void ShowGrassyDetails()
	{
		preview_image_grounds.texture = greeny;
		name_ground.text = "Grass";
		price_ground.text = greenyPrice+"";
		status_ground.text = "Locked";
		feature_ground.text = greenyFeature;
		item_name_grounds = "GrassySoil";
		disablePurchaseOnUnlockedItem ("GrassySoil");
		select (selected_grounds , "GrassySoil");
	}
	/// <summary>
	/// Displayed as "Rough"; the key "RockySoil" maps to Stats.rocky.
	/// </summary>
	public void ShowRockyDetails()
	{
		preview_image_grounds.texture = rocky;
		name_ground.text = "Rough";
		price_ground.text = rockyPrice+"";
		status_ground.text = "Locked";
		feature_ground.text = rockyFeature;
		item_name_grounds = "RockySoil";
		disablePurchaseOnUnlockedItem ("RockySoil");
		select (selected_grounds , "RockySoil");
	}
	public void ShowSandyDetails()
	{
		preview_image_grounds.texture = sandy;
		name_ground.text = "Sand";
		price_ground.text = sandyPrice+"";
		status_ground.text = "Locked";
		feature_ground.text = sandyFeature;
		item_name_grounds = "SandySoil";
		disablePurchaseOnUnlockedItem ("SandySoil");
		select (selected_grounds , "SandySoil");
	}
	/// <summary>
	/// The checks are independent ifs that ignore which striker is previewed. If any striker flag
	/// is 1, the shared status and button switch to owned. Example: with only bouncy owned and Hero
	/// shown, the button still reads "Purchased".
	/// </summary>
	void checkUnlockedKanchay()
	{
		if(PlayFabManager.Stats.metal==1)
		{
			status.text = "Unlocked";
			kancha_purchase.interactable=false;
			kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
		if(PlayFabManager.Stats.bouncy==1)
		{
			status.text = "Unlocked";
			kancha_purchase.interactable=false;
			kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}

		if(PlayFabManager.Stats.jumpy==1)
		{
			status.text="Unlocked";
			kancha_purchase.interactable=false;
			kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
        if(PlayFabManager.Stats.speedy==1)
        {
            status.text="Unlocked";
            kancha_purchase.interactable=false;
            kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
        }
		if(PlayFabManager.Stats.boomerang==1)
		{
			status.text="Unlocked";
			kancha_purchase.interactable=false;
			kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
			if(PlayFabManager.Stats.magic==1)
		{
			status.text="Unlocked";
			kancha_purchase.interactable=false;
			kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
	}
	/// <summary>
	/// Same pattern for grounds. Since dry is 1 after OnEnable's selectDryGround, at least one
	/// branch always fires when called from there.
	/// </summary>
	void checkUnlockedGrounds()
	{
		if(PlayFabManager.Stats.wet==1)
		{
			status_ground.text="Unlocked";
			grounds_purchase.interactable=false;
			grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
		if(PlayFabManager.Stats.dry==1)
		{
			status_ground.text="Unlocked";
			grounds_purchase.interactable=false;
			grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
		if(PlayFabManager.Stats.sandy==1)
		{
			status_ground.text="Unlocked";
			grounds_purchase.interactable=false;
			grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
		if(PlayFabManager.Stats.rocky==1)
		{
			status_ground.text="Unlocked";
			grounds_purchase.interactable=false;
			grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
		if(PlayFabManager.Stats.grassy==1)
		{
			status_ground.text="Unlocked";
			grounds_purchase.interactable=false;
			grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
		}
	}

	/// <summary>
	/// Key of the striker currently previewed. It is set by the Show handlers and read by
	/// purchasePowerUp and userStrikers.
	/// </summary>
	private string item_name_powerup;
	public string item_name_grounds;
	/// <summary>
	/// Sends the previewed striker to its ownership and coin check. A null or unknown key,
	/// including "defaultkancha", matches no case and does nothing.
	/// </summary>
	public void purchasePowerUp()
	{
		switch (item_name_powerup) {
		case "bomberrang":
			bomberrangKancha ();
			break;
		case "metal":
			metalKancha ();
			break;
		case "jumping":
			jumpingKancha ();
			break;
		case "bouncy":
			bouncyKancha ();
			break;
		case "speedy":
			speedyKancha ();
			break;
		case "magic":
			magicKancha ();
			break;
		}
	}

	/// <summary>
	/// Sends the previewed ground to its check. "DrySoil" goes to selectDryGround, which just marks
	/// Dry owned, with no confirmation and no coin cost.
	/// </summary>
	public void purchaseGrounds()
	{
		switch (item_name_grounds) {
		case "DrySoil":
			selectDryGround ();
			break;
		case "WetSoil":
			selectWetGround ();
			break;
		case "GrassySoil":
			selectGrassyGround ();
			break;
		case "RockySoil":
			selectRockyGround ();
				break;
		case "SandySoil":
			selectsSandyGround ();
				break;
		}
	}
	/// <summary>
	/// Acts only while the flag is 0, so an owned striker gives no feedback. With enough coins, it
	/// stores the key and asks for confirmation, and nothing is spent until purchaseItem. Example:
	/// metalPrice 500 with 500 coins passes, 499 coins shows the alert.
	/// </summary>
	public void metalKancha()
	{
		if (PlayFabManager.Stats.metal == 0) {
			bool coinsAvailable = checkAvailableCoins (metalPrice);
			if (coinsAvailable) {
				itemename = "metal";
				showConfirmation ("Are you sure you want to purchase Metal PowerUp with " + metalPrice + " coins?");

			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
			}
		}
	}
	public void bouncyKancha()
	{
		if (PlayFabManager.Stats.bouncy == 0) {
			bool coinsAvailable = checkAvailableCoins (bouncyPrice);
			if (coinsAvailable) {
				itemename = "bouncy";
				showConfirmation ("Are you sure you want to purchase Bouncy PowerUp with " + bouncyPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
			}
		}
	}
	public void jumpingKancha()
	{
		if (PlayFabManager.Stats.jumpy == 0) {
			bool coinsAvailable = checkAvailableCoins (jumpyPrice);
			if (coinsAvailable) {
				itemename = "jumping";
				showConfirmation ("Are you sure you want to purchase Jumpy PowerUp with " + jumpyPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
			}
		}
	}
	public void speedyKancha()
	{
		if (PlayFabManager.Stats.speedy == 0) {
			bool coinsAvailable = checkAvailableCoins (speedyPrice);
			if (coinsAvailable) {
				itemename = "speedy";
				showConfirmation ("Are you sure you want to purchase Speedy PowerUp with " + speedyPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
				Debug.Log ("You Dont Have Enough Coins!");
			}
		}
	}
	public void bomberrangKancha()
	{
		if (PlayFabManager.Stats.boomerang == 0) {
			bool coinsAvailable = checkAvailableCoins (bomberrangPrice);
			if (coinsAvailable) {
				itemename = "bomberrang";
				showConfirmation ("Are you sure you want to purchase Boomerang PowerUp with " + bomberrangPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
				Debug.Log ("You Dont Have Enough Coins!");
			}
		}
	}
	public void magicKancha()
	{
		if (PlayFabManager.Stats.magic == 0) {
			bool coinsAvailable = checkAvailableCoins (magicPrice);
			if (coinsAvailable) {
				itemename = "magic";
				showConfirmation ("Are you sure you want to purchase Magic PowerUp with " + magicPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
				Debug.Log ("You Dont Have Enough Coins!");
			}
		}
	}
	/// <summary>
	/// Marks the Dry ground owned at no cost. OnEnable and purchaseGrounds both call it.
	/// </summary>
	void selectDryGround()
	{
		PlayFabManager.Stats.dry = 1;
	}
	/// <summary>
	/// The ground checks follow the same rule as the striker ones: they skip owned grounds, then
	/// either stage the purchase in itemename or show the alert.
	/// </summary>
	void selectWetGround()
	{
		if (PlayFabManager.Stats.wet == 0) {
			bool coinsAvailable = checkAvailableCoins (wetPrice);
			if (coinsAvailable) {
				itemename = "WetSoil";
				showConfirmation ("Are you sure you want to purchase Wet playground with " + wetPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
				Debug.Log ("You Dont Have Enough Coins!");
			}
		}
	}
	void selectsSandyGround()
	{
		if (PlayFabManager.Stats.sandy == 0) {
			bool coinsAvailable = checkAvailableCoins (sandyPrice);
			if (coinsAvailable) {
				itemename = "SandySoil";
				showConfirmation ("Are you sure you want to purchase Sand playground with " + sandyPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
				Debug.Log ("You Dont Have Enough Coins!");
			}
		}
	}

	void selectGrassyGround()
	{
		if (PlayFabManager.Stats.grassy == 0) {
			bool coinsAvailable = checkAvailableCoins (greenyPrice);
			if (coinsAvailable) {
				itemename = "GrassySoil";
				showConfirmation ("Are you sure you want to purchase Grass playground with " + greenyPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
				Debug.Log ("You Dont Have Enough Coins!");
			}
		}
	}
	void selectRockyGround()
	{
		if(PlayFabManager.Stats.rocky==0)
		{
			bool coinsAvailable = checkAvailableCoins (rockyPrice);
			if (coinsAvailable) {
				itemename = "RockySoil";
				showConfirmation ("Are you sure you want to purchase Rock playground with " + rockyPrice + " coins?");
			}
			else {
				showAlert ("You Do Not Have Enough Coins!");
			}
		}
	}
	/// <summary>
	/// Returns true when the price is at most the balance, so an exact balance is enough. Example:
	/// coins 300 with price 300 is true, and price 301 is false.
	/// </summary>
	private bool checkAvailableCoins(int coinsRequired)
	{
		int coinsAvailable = PlayFabManager.Stats.coins;

		if (coinsRequired <= coinsAvailable) {
			return true;
		} else {
			return false;
		}

	}
	/// <summary>
	/// Subtracts the price, saves through PlayFabManager.SaveToPlayerPref(true), then refreshes the
	/// coin display for the active scene. No balance check happens here; it is done only earlier,
	/// before confirmation.
	/// </summary>
	private void deductCoins(int price)
	{
		PlayFabManager.Stats.coins -= price;
		PlayFabManager.SaveToPlayerPref (true);
		// GameScene updates through GameManagerController and MainMenu through LevelPanelUIEvents.
		// In any other scene, the coins change without a display refresh.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
			GameManagerController.Instance.updateCoins ();
		} else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "MainMenu") {
			// GameObject.Find returns only an active object named "UIEvent", and that object must
			// carry LevelPanelUIEvents, or the next line fails.
			LevelPanelUIEvents levelPanel = GameObject.Find ("UIEvent").GetComponent<LevelPanelUIEvents> ();
			levelPanel.updateCoins ();
		}
	}
	/// <summary>
	/// Syncs the shared purchase button and status label with the given item's ownership. If owned,
	/// the button is disabled, reads "Purchased" and the status is "Unlocked". If not, the button
	/// is enabled, reads "Purchase" and the status is "Locked". Ground keys touch only ground
	/// widgets; striker keys also set the use button.
	/// </summary>
	private void disablePurchaseOnUnlockedItem(string item)
	{
		switch (item) {
		case "DrySoil":
			if(PlayFabManager.Stats.dry==1)
			{
				grounds_purchase.interactable=false;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status_ground.text="Unlocked";
			}
			else
			{
				grounds_purchase.interactable=true;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status_ground.text="Locked"; 
			}
			break;

		case "WetSoil":
			if(PlayFabManager.Stats.wet==1)
			{
				grounds_purchase.interactable=false;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status_ground.text="Unlocked";
			}
			else
			{
				grounds_purchase.interactable=true;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status_ground.text="Locked"; 
			}
			break;
		case "GrassySoil":
			if(PlayFabManager.Stats.grassy==1)
			{
				grounds_purchase.interactable=false;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status_ground.text="Unlocked";
			}
			else
			{
				grounds_purchase.interactable=true;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status_ground.text="Locked"; 
			}
			break;
		case "RockySoil":
			if(PlayFabManager.Stats.rocky==1)
			{
				grounds_purchase.interactable=false;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status_ground.text="Unlocked";
			}
			else
			{
				grounds_purchase.interactable=true;
				grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status_ground.text="Locked"; 
			}
			break;
		case "SandySoil":
				if(PlayFabManager.Stats.sandy==1)
				{
					grounds_purchase.interactable=false;
					grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
					status_ground.text="Unlocked";
				}
				else
				{
					grounds_purchase.interactable=true;
					grounds_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
					status_ground.text="Locked"; 
				}
			break;
		// Striker cases gate the use button only in GameScene. It is enabled for an owned striker
		// that is not already GameContants.selectedStrikerKancha. Example: metal owned while
		// bouncy is selected enables it; metal owned while metal is selected disables it.
		case "bomberrang":
			if(PlayFabManager.Stats.boomerang==1)
			{
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
					if (GameContants.selectedStrikerKancha == "bomberrang") {
						useit_strikers.interactable = false;
					} else {
						useit_strikers.interactable = true;
					}
				}
				kancha_purchase.interactable = false;
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status.text="Unlocked";
			}
			else
			{
				// An unowned striker can be bought but not used, so in GameScene the use button is
				// disabled.
				kancha_purchase.interactable=true;
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
				{
					useit_strikers.interactable = false;
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status.text="Locked"; 
			}
			break;
		case "metal":
			if(PlayFabManager.Stats.metal==1)
			{
				kancha_purchase.interactable=false;
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
					if (GameContants.selectedStrikerKancha == "metal") {
						useit_strikers.interactable = false;
					} else {
						useit_strikers.interactable = true;
					}
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status.text="Unlocked";
			}
			else
			{
				kancha_purchase.interactable=true;
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
				{
					useit_strikers.interactable = false;
				}
				kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status.text="Locked";
			}
			break;
		case "jumping":
			if(PlayFabManager.Stats.jumpy==1)
			{
				kancha_purchase.interactable=false;
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
					if (GameContants.selectedStrikerKancha == "jumping") {
						useit_strikers.interactable = false;
					} else {
						useit_strikers.interactable = true;
					}
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status.text="Unlocked";
			}
			else
			{
				kancha_purchase.interactable=true;
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
				{
					useit_strikers.interactable = false;
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status.text="Locked"; 
			}
			break;
		case "bouncy":
			if(PlayFabManager.Stats.bouncy==1)
			{
				kancha_purchase.interactable=false;
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
					if (GameContants.selectedStrikerKancha == "bouncy") {
						useit_strikers.interactable = false;
					} else {
						useit_strikers.interactable = true;
					}
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status.text="Unlocked";
			}
			else
			{
				kancha_purchase.interactable=true;
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
				{
					useit_strikers.interactable = false;
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status.text="Locked"; 
			}
			break;
		case "speedy":
			if(PlayFabManager.Stats.speedy==1)
			{
				kancha_purchase.interactable=false;
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
					if (GameContants.selectedStrikerKancha == "speedy") {
						useit_strikers.interactable = false;
					} else {
						useit_strikers.interactable = true;
					}
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status.text="Unlocked";
			}
			else
			{
				kancha_purchase.interactable=true;
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
				{
					useit_strikers.interactable = false;
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status.text="Locked";
			}
			break;
		case "magic":
			if(PlayFabManager.Stats.magic==1)
			{
				kancha_purchase.interactable=false;
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
					if (GameContants.selectedStrikerKancha == "magic") {
						useit_strikers.interactable = false;
					} else {
						useit_strikers.interactable = true;
					}
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status.text="Unlocked";
			}
			else
			{
				kancha_purchase.interactable=true;
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
				{
					useit_strikers.interactable = false;
				}
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status.text="Locked"; 
			}
			break;
		// The default striker's ownership comes from the PlayerPrefs key written in Awake, not
		// from Stats. Its else branch disables the use button in any scene.
		case "defaultkancha":
			if(PlayerPrefs.HasKey("defaultkancha"))
			{
					kancha_purchase.interactable = false;
					if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
						if (GameContants.selectedStrikerKancha == "defaultkancha") {
							useit_strikers.interactable = false;
						} else {
							useit_strikers.interactable = true;
						}
					} 
					kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchased";
				status.text="Unlocked";
			}
			else
			{
				kancha_purchase.interactable=true;
				useit_strikers.interactable=false;
				kancha_purchase.transform.Find("Text").GetComponent<Text>().text="Purchase";
				status.text="Locked"; 
			}
			break;
		
		}
	}

	/// <summary>
	/// Writes the message into the alert panel's "info" text, then shows the panel.
	/// </summary>
	private void showAlert(string message)
	{
		alert_panel.transform.Find("info").GetComponent<Text> ().text = message;
		alert_panel.SetActive (true);
	}
	/// <summary>
	/// Shows the prompt staged by the coin checks. The purchase happens only when purchaseItem runs
	/// afterwards with itemename still set.
	/// </summary>
	private void showConfirmation(string message)
	{
		confirmation_panel.transform.Find ("info").GetComponent<Text> ().text = message;
		confirmation_panel.SetActive (true);
	}

	void updateServerGroundData(){
		
	}

	void updateServerStrikerData(){
	}

	/// <summary>
	/// Completes the staged purchase. It sets the flag, deducts the price, refreshes the button,
	/// alerts and clears itemename. Strikers also get health 100 and a striker reload. Example:
	/// itemename "WetSoil", 1000 coins and wetPrice 400 give wet = 1, 600 coins, and "Purchased".
	/// </summary>
	public void purchaseItem()
	{
		switch (itemename) {
		// Dry is free and already owned through selectDryGround, so this case only clears the
		// pending key.
		case "DrySoil":
			itemename = null;
			break;
		case "WetSoil":
			PlayFabManager.Stats.wet = 1;
			deductCoins (wetPrice);
			disablePurchaseOnUnlockedItem ("WetSoil");
			showAlert ("Wet Playground Unlocked!");
			updateServerGroundData ();
			itemename = null;
			// Grounds are reloaded only in GameScene, where loadgrounds is expected to be
			// assigned.
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
				loadgrounds.loadGrounds ();
			}
			break;
		case "GrassySoil":
			PlayFabManager.Stats.grassy = 1;
			deductCoins (greenyPrice);
			disablePurchaseOnUnlockedItem ("GrassySoil");
			showAlert ("Grass Playground Unlocked!");
			updateServerGroundData ();
			itemename = null;
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
				loadgrounds.loadGrounds ();
			}
			break;
		case "RockySoil":
			PlayFabManager.Stats.rocky = 1;
			deductCoins (rockyPrice);
			disablePurchaseOnUnlockedItem ("RockySoil");
			showAlert ("Rocky Playground Unlocked!");
			updateServerGroundData ();
			itemename=null;
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
				loadgrounds.loadGrounds ();
			}
			break;
		case "SandySoil":
			PlayFabManager.Stats.sandy = 1;
			deductCoins (sandyPrice);
			disablePurchaseOnUnlockedItem ("SandySoil");
			showAlert ("Sand Playground Unlocked!");
			updateServerGroundData ();
			itemename=null;
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "GameScene") {
				loadgrounds.loadGrounds ();
			}
			break;
		case "bomberrang":
			PlayFabManager.Stats.boomerang = 1;
			// A newly bought striker starts with health 100. The other striker cases do the same
			// for their own health stat.
			PlayFabManager.Stats.boomerang_health = 100;
			deductCoins (bomberrangPrice);
			disablePurchaseOnUnlockedItem ("bomberrang");
			// The null check lets this purchase path work in scenes without an inventory object.
			if (loadinventory != null) {
				loadinventory.loadStriker ();
			}
			showAlert ("Boomerang PowerUp Unlocked!");
			updateServerStrikerData ();
			itemename=null;
			break;
		case "metal":
			PlayFabManager.Stats.metal = 1;
			PlayFabManager.Stats.metal_health = 100;
			deductCoins (metalPrice);
			if (loadinventory != null) {
				loadinventory.loadStriker ();
			}
			disablePurchaseOnUnlockedItem ("metal");
			showAlert ("Metal PowerUp Unlocked!");
			updateServerStrikerData ();
			itemename=null;
			break;
		case "jumping":
			PlayFabManager.Stats.jumpy = 1;
			PlayFabManager.Stats.jumpy_health = 100;
			deductCoins (jumpyPrice);
			if (loadinventory != null) {
				loadinventory.loadStriker ();
			}
			disablePurchaseOnUnlockedItem ("jumping");
			showAlert ("Jumpy PowerUp Unlocked!");
			updateServerStrikerData ();
			itemename=null;
			break;
		case "bouncy":
			PlayFabManager.Stats.bouncy = 1;
			PlayFabManager.Stats.bouncy_health = 100;
			deductCoins (bouncyPrice);
			if (loadinventory != null) {
				loadinventory.loadStriker ();
			}
			disablePurchaseOnUnlockedItem ("bouncy");
			showAlert ("Bouncy PowerUp Unlocked!");
			updateServerStrikerData ();
			itemename=null;
			break;
		case "speedy":
			PlayFabManager.Stats.speedy = 1;
			PlayFabManager.Stats.speedy_health = 100;
			deductCoins (speedyPrice);
			if (loadinventory != null) {
				loadinventory.loadStriker ();
			}
			disablePurchaseOnUnlockedItem ("speedy");
			showAlert ("Speedy PowerUp Unlocked!");
			updateServerStrikerData ();
			itemename=null;
			break;
		case "magic":
			PlayFabManager.Stats.magic = 1;
			PlayFabManager.Stats.magic_health = 100;
			deductCoins (magicPrice);
			if (loadinventory != null) {
				loadinventory.loadStriker ();
			}
			disablePurchaseOnUnlockedItem ("magic");
			showAlert ("Magic PowerUp Unlocked!");
			updateServerStrikerData ();
			itemename=null;
			break;
		}
	}
	/// <summary>
	/// Equips the previewed striker and resumes the game. It reloads strikers, sets StartGame,
	/// restores timeScale, then calls the matching use method and hides the shop. Any pending
	/// purchase key is discarded.
	/// </summary>
	public void userStrikers()
	{
		loadinventory.loadStriker ();
	    GameManagerController.Instance.StartGame = true;
	    // Time.timeScale 1 restores normal game speed.
	    Time.timeScale = 1.0f;
		// A null or unknown key matches no case, so play resumes but the shop stays open.
		switch (item_name_powerup) {
		case "defaultkancha":
			loadinventory.useHero ();
			onSelected ();
			itemename = null;
			break;
		case "bomberrang":
			loadinventory.useBomberarng ();
			onSelected ();
			itemename = null;
			break;
		case "metal":
			loadinventory.useMetal ();
			onSelected ();
			itemename = null;
			break;
		case "jumping":
			loadinventory.useJumpy ();
			onSelected ();
			itemename = null;
			break;
		case "bouncy":
			loadinventory.useBouncy ();
			onSelected ();
			itemename = null;
			break;
		case "speedy":
			loadinventory.useSpeedy ();
			onSelected ();
			itemename = null;
			break;
		case "magic":
			loadinventory.useMagic ();
			onSelected ();
			itemename = null;
			break;
		}
	}
	/// <summary>
	/// Hides both the shop and the inventory. Reactivating the shop later runs OnEnable, which
	/// resets its tabs and preview.
	/// </summary>
	void onSelected()
	{
		this.gameObject.SetActive (false);
		loadinventory.gameObject.SetActive (false);
	}
}
