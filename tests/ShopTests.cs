/*
 * Drives the menu and game scenes through TestHost command strings ("click", "wait", "swipe",
 * "rest") as a player would. It then checks the shop, inventory, grounds, coin packs and ads by
 * reading UI text, physics components and the JSON saved under "gdp". Menu and Game put the app in
 * a known state with a chosen coin balance and the tutorial already passed, and Game also opens
 * and closes the menu shop once before starting level 1. Store.MarkPaid decides which store
 * purchases succeed, and AdsHost keeps running counts of banners, interstitials and rewards.
 */
using AppStore;
using GoogleMobileAds.Api;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop, the striker inventory, the grounds, the store's packs and the ads, through the
/// menu and the game scene as the start builds them.</summary>
public class ShopTests
{
    /// <summary>
    /// Reads the label text at a hierarchy path such as "Canvas/Shop/Alert/info".
    /// </summary>
    static string Text(string path) => TestHost.Find<Text>(path).text;

    /// <summary>
    /// Reads back what was persisted, so an assertion on it proves a save happened and not only an
    /// in-memory change.
    /// </summary>
    static GameDataParameters Saved() => JsonConvert.DeserializeObject<GameDataParameters>(PlayerPrefs.GetString("gdp"));

    static void Menu(int coins)
    {
        TestHost.ToMenu();
        // Coins are set after ToMenu so they override whatever the menu loaded.
        PlayFabManager.Stats.coins = coins;
        // Set to true, as the level-map test in StartTests does, so Play leads to the stages list
        // rather than the first-run tutorial panels.
        PlayFabManager.Stats.firstTimePlay = true;
    }

    /// <summary>The game scene with level 1 started, the shop opened once before (its Awake writes
    /// the "defaultkancha" key that the inventory's Hero tab needs).</summary>
    static void Game(int coins)
    {
        Menu(coins);
        // Level 1's tab is UICanvas/Stages/Content/1; the one-second waits give each scene change
        // time to finish before the next click.
        TestHost.Run("click Canvas/Menu/Shop", "click Canvas/Shop/Close",
            "click Canvas/Menu/Play", "wait 1", "click UICanvas/Stages/Content/1", "wait 1");
    }

    static void UseFromInventory(string striker)
    {
        // Opens the in-game inventory and presses the named striker's button; the half-second wait
        // lets the swap take effect before assertions.
        TestHost.Run("click UICanvas/Hud/Inventory", "click UICanvas/Inventory/Content/" + striker + "/button", "wait 0.5");
    }

    static void Shot(string striker)
    {
        // Waits two seconds, swipes upward from (200, 500) to (200, 700), issues "rest" for the
        // named striker and waits three more seconds before the caller checks wear.
        TestHost.Run("wait 2", "swipe 200 500 200 700", "rest " + striker, "wait 3");
    }

    /// <summary>
    /// Read through the static Instance each time it is used, so it refers to whatever controller
    /// is current at that moment.
    /// </summary>
    static GameManagerController Gm => GameManagerController.Instance;

    [Fact]
    public void MetalIsBoughtInTwoStepsAndTooFewCoinsShowTheAlert()
    {
        // 120 coins cover Metal's 50 and leave 70, too few for Wet Soil, so one test covers both a
        // purchase and a refusal.
        Menu(120);
        TestHost.Run("click Canvas/Menu/Shop", "click Canvas/Shop/StrikersTab", "click Canvas/Shop/Strikers/metal",
            "click Canvas/Shop/Strikers/Purchase");
        // The first Purchase click only asks for confirmation; coins stay at 120 until Yes is
        // pressed.
        Assert.Equal("Are you sure you want to purchase Metal PowerUp with 50 coins?", Text("Canvas/Shop/Confirmation/info"));
        Assert.Equal(120, PlayFabManager.Stats.coins);

        TestHost.Run("click Canvas/Shop/Confirmation/Yes");
        Assert.Equal("Metal PowerUp Unlocked!", Text("Canvas/Shop/Alert/info"));
        // 120 - 50 = 70, checked in the save, on the menu coin label, and by the Purchase button
        // now reading "Purchased".
        Assert.Equal(70, Saved().coins);
        Assert.Equal(1, Saved().metal);
        Assert.Equal("70", Text("Canvas/Menu/Coins/Amount"));
        Assert.Equal("Purchased", Text("Canvas/Shop/Strikers/Purchase/Text"));

        TestHost.Run("click Canvas/Shop/Alert/Ok", "click Canvas/Shop/PlaygroundsTab", "click Canvas/Shop/Playgrounds/WetSoil",
            "click Canvas/Shop/Playgrounds/Purchase");
        Assert.Equal("You Do Not Have Enough Coins!", Text("Canvas/Shop/Alert/info"));
        // With too few coins no confirmation opens at all and the balance stays at 70.
        Assert.Null(TestHost.Find("Canvas/Shop/Confirmation"));
        Assert.Equal(70, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void MetalFromTheInventoryIsHeavyAndWearsOneStepPerShot()
    {
        // No coins are needed: Metal ownership and full health are granted directly on Stats after
        // the level starts.
        Game(0);
        PlayFabManager.Stats.metal = 1;
        PlayFabManager.Stats.metal_health = 100;
        UseFromInventory("metal");

        GameObject striker = TestHost.Find("metal");
        var body = striker.GetComponent<Rigidbody>();
        // Using Metal changes the physics of the striker object named "metal": mass 10, angular
        // drag 2.5, plus a metal physic material and texture.
        Assert.Equal(10f, body.mass);
        Assert.Equal(2.5f, body.angularDrag);
        Assert.Equal("metal", striker.GetComponent<SphereCollider>().sharedMaterial.name);
        Assert.Equal("metal", striker.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Null(TestHost.Find("UICanvas/Inventory"));
        Assert.Equal("Metal", Text("UICanvas/Hud/PowerUpHealth/Name"));
        // The HUD slider mirrors metal_health, so it starts at 100 with the name label "Metal".
        Assert.Equal(100f, Gm.PowerupHudSlider.value);

        Shot("metal");
        // One shot costs 10 health, so 100 becomes 90 both in the saved JSON and on the slider.
        Assert.Equal(90f, Saved().metal_health);
        Assert.Equal(90f, Gm.PowerupHudSlider.value);
    }

    [Fact]
    public void TheOnlyUsableStrikerClosesTheInventoryAndResumes()
    {
        // Unlike Game, the shop is never opened here; after picking Metal the inventory must be
        // gone, the time scale back to 1 and IsPauseShop false.
        Menu(0);
        PlayFabManager.Stats.metal = 1;
        PlayFabManager.Stats.metal_health = 100;
        TestHost.Run("click Canvas/Menu/Play", "wait 1", "click UICanvas/Stages/Content/1", "wait 1");
        UseFromInventory("metal");
        Assert.Null(TestHost.Find("UICanvas/Inventory"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Gm.IsPauseShop);
    }

    [Fact]
    public void AnOwnedGroundIsUsedAndAnUnownedOneIsSentToTheShop()
    {
        // 500 coins later pay for Sandy Soil's 250, leaving 250.
        Game(500);
        PlayFabManager.Stats.wet = 1;
        TestHost.Run("click UICanvas/Hud/Grounds");
        // Dry Soil is the starting ground, so its button reads Selected.
        Assert.Equal("Selected", Text("UICanvas/Grounds/hlg/DrySoil/button/Text"));

        TestHost.Run("click UICanvas/Grounds/hlg/WetSoil/button");
        // Wet Soil applies texture ground1 to CurrentHole, is recorded in
        // GameContants.selectedGround, and closes the Grounds panel.
        Assert.Equal("ground1", Gm.CurrentHole.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal("WetSoil", GameContants.selectedGround);
        Assert.Null(TestHost.Find("UICanvas/Grounds"));

        TestHost.Run("click UICanvas/Hud/Grounds");
        Assert.Equal("Selected", Text("UICanvas/Grounds/hlg/WetSoil/button/Text"));
        // The ground in use reads Selected and its button is disabled, so it cannot be applied
        // twice.
        Assert.False(TestHost.Find<Button>("UICanvas/Grounds/hlg/WetSoil/button").interactable);
        // Sandy Soil is not owned, so its button opens the in-game ShopConfirmation instead of
        // applying it; after Yes, 500 - 250 = 250 and the button turns to USE IT.
        TestHost.Run("click UICanvas/Grounds/hlg/SandySoil/button");
        Assert.Equal("Are you sure you want to purchase Sand playground with 250 coins?", Text("UICanvas/ShopConfirmation/info"));
        TestHost.Run("click UICanvas/ShopConfirmation/Yes");
        Assert.Equal("Sand Playground Unlocked!", Text("UICanvas/ShopAlert/info"));
        Assert.Equal(250, Saved().coins);
        Assert.Equal("USE IT", Text("UICanvas/Grounds/hlg/SandySoil/button/Text"));
    }

    [Fact]
    public void CoinPacksAreGrantedOnlyWhenTheStorePays()
    {
        Menu(0);
        // This first Pack100 click comes before the product is marked paid, so the store refuses
        // it and coins stay at 0.
        TestHost.Run("click Canvas/Menu/Coins", "click Canvas/CoinsPanel/Pack100");
        Assert.Equal(0, PlayFabManager.Stats.coins);

        // Only after MarkPaid does the same click grant 100 coins, both saved and shown on the
        // panel.
        Store.MarkPaid(UnityIAPIDs.Coins100ProductId);
        TestHost.Run("click Canvas/CoinsPanel/Pack100");
        Assert.Equal(100, Saved().coins);
        Assert.Equal("100", Text("Canvas/CoinsPanel/Coins"));

        Store.MarkPaid(UnityIAPIDs.NoAdsId);
        TestHost.Run("click Canvas/CoinsPanel/RemoveAds");
        // A paid ad removal sets removeAds to 1 and disables the RemoveAds button.
        Assert.Equal(1, Saved().removeAds);
        Assert.False(TestHost.Find<Button>("Canvas/CoinsPanel/RemoveAds").interactable);
    }

    [Fact]
    public void ARewardedVideoGivesTenCoinsInTheMenuAndInTheGame()
    {
        Menu(0);
        // Entering the menu loads one banner.
        Assert.Equal(1, AdsHost.BannerLoads);
        // With 0 coins, below the ten a match needs, Multiplayer opens OutOfCoins instead of
        // starting a match.
        TestHost.Run("click Canvas/Menu/Multiplayer");
        Assert.NotNull(TestHost.Find("Canvas/OutOfCoins"));
        TestHost.Run("click Canvas/OutOfCoins/WatchVideo");
        Assert.Equal(10, Saved().coins);
        Assert.Null(TestHost.Find("Canvas/OutOfCoins"));

        TestHost.Run("click Canvas/Menu/Play", "wait 1", "click UICanvas/Stages/Content/1", "wait 1");
        // CoinsAlert starts inactive, so it is switched on through Transform.Find, which also
        // finds inactive children, to reach its Watch button.
        TestHost.Find("UICanvas").transform.Find("CoinsAlert").gameObject.SetActive(true);
        TestHost.Run("click UICanvas/CoinsAlert/Watch");
        // The second reward gives 10 + 10 = 20 coins, shown on the HUD and in the alert, and
        // AdsHost counts two rewards in total.
        Assert.Equal(20, Saved().coins);
        Assert.Equal("You Have Successfully Earned 10 Coins", Text("UICanvas/Alert/info"));
        Assert.Null(TestHost.Find("UICanvas/CoinsAlert"));
        Assert.Equal("20", Text("UICanvas/Hud/Coins"));
        Assert.Equal(2, AdsHost.RewardsGiven);
    }

    [Fact]
    public void AShownBannerReplacesTheLastAndHides()
    {
        Menu(0);
        // Menu entry already loaded a banner, so a single banner after this event means the new
        // one replaced the old; hiding must leave none visible.
        UnitySingletonPersistent<EventManager>.Instance.OnShowBannerAd.Invoke();
        Assert.Single(AdsHost.Banners);
        UnitySingletonPersistent<TalvaZaMonetization>.Instance.HideBannerAd();
        Assert.Equal(0, AdsHost.BannersVisible);
    }

    // ---- the rules ----

    [Fact]
    public void AConfirmedRequestIsClearedAndAnOwnedItemIsNotRequestedAgain()
    {
        // 400 coins buy Rocky Soil and leave 200, so Rocky costs 400 - 200 = 200 here.
        Menu(400);
        TestHost.Run("click Canvas/Menu/Shop", "click Canvas/Shop/Playgrounds/RockySoil", "click Canvas/Shop/Playgrounds/Purchase",
            "click Canvas/Shop/Confirmation/Yes");
        Assert.Equal("Rocky Playground Unlocked!", Text("Canvas/Shop/Alert/info"));
        Assert.Equal(1, Saved().rocky);
        Assert.Equal(200, PlayFabManager.Stats.coins);

        var shop = TestHost.Find<ShopDetails>("Canvas/Shop");
        // Calling purchaseItem again after the confirmed purchase must not charge twice; coins
        // stay at 200, so the pending request was cleared.
        shop.purchaseItem();
        Assert.Equal(200, PlayFabManager.Stats.coins);

        // The owned Rocky ground and Metal striker make no new request (their Purchase buttons are
        // off, so the shop's methods are called as the buttons would).
        TestHost.Run("click Canvas/Shop/Alert/Ok");
        // With Rocky owned, purchaseGrounds is expected to set up no request, so the later
        // purchaseItem has nothing to charge.
        shop.purchaseGrounds();
        PlayFabManager.Stats.metal = 1;
        TestHost.Run("click Canvas/Shop/StrikersTab", "click Canvas/Shop/Strikers/metal");
        // Metal is marked owned directly, so purchasePowerUp likewise opens no confirmation and
        // coins stay at 200.
        shop.purchasePowerUp();
        Assert.Null(TestHost.Find("Canvas/Shop/Confirmation"));
        shop.purchaseItem();
        Assert.Equal(200, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void TheGameShopOffersUseForAnOwnedStrikerThatIsNotInPlay()
    {
        Game(0);
        PlayFabManager.Stats.metal = 1;
        PlayFabManager.Stats.metal_health = 100;
        TestHost.Run("click UICanvas/Hud/Inventory", "click UICanvas/Inventory/Shop", "click UICanvas/Shop/StrikersTab",
            "click UICanvas/Shop/Strikers/bouncy");
        // The shop opened from the in-game inventory offers UseIt, disabled for Bouncy, which is
        // not owned.
        Assert.False(TestHost.Find<Button>("UICanvas/Shop/Strikers/UseIt").interactable);

        // Use It on an owned Metal swaps the striker to mass 10 and closes the shop; reopening it,
        // Metal is in play so UseIt is disabled.
        TestHost.Run("click UICanvas/Shop/Strikers/metal", "click UICanvas/Shop/Strikers/UseIt", "wait 0.5");
        Assert.Equal(10f, TestHost.Find<Rigidbody>("metal").mass);
        Assert.Null(TestHost.Find("UICanvas/Shop"));

        TestHost.Run("click UICanvas/Hud/Inventory", "click UICanvas/Inventory/Shop", "click UICanvas/Shop/StrikersTab",
            "click UICanvas/Shop/Strikers/metal");
        Assert.False(TestHost.Find<Button>("UICanvas/Shop/Strikers/UseIt").interactable);
    }

    [Fact]
    public void TheGameShopPutsHeroBackInPlay()
    {
        Game(0);
        PlayFabManager.Stats.metal = 1;
        PlayFabManager.Stats.metal_health = 100;
        // Metal is put in play first so Use It on defaultkancha has something to replace; that tab
        // needs the key Game wrote by opening the menu shop. The striker returns to mass 2 and the
        // shop closes.
        UseFromInventory("metal");
        TestHost.Run("click UICanvas/Hud/Inventory", "click UICanvas/Inventory/Shop", "click UICanvas/Shop/StrikersTab",
            "click UICanvas/Shop/Strikers/defaultkancha", "click UICanvas/Shop/Strikers/UseIt", "wait 0.5");
        Assert.Equal(2f, TestHost.Find<Rigidbody>("defaultkancha").mass);
        Assert.Null(TestHost.Find("UICanvas/Shop"));
    }

    [Fact]
    public void AWornOutStrikerEndsAndIsRechargedForHalfItsPrice()
    {
        // 44 coins cover the recharge: Metal costs 50, half is 25, and 44 - 25 = 19.
        Game(44);
        PlayFabManager.Stats.metal = 1;
        // Health 10 is one step from empty, so a single shot wears Metal out.
        PlayFabManager.Stats.metal_health = 10;
        UseFromInventory("metal");
        Shot("metal");

        // Once worn out the striker reverts to defaultkancha: mass 2, no physic material, the
        // health HUD gone and no selected striker kept.
        GameObject striker = TestHost.Find("defaultkancha");
        Assert.Equal(2f, striker.GetComponent<Rigidbody>().mass);
        Assert.Null(striker.GetComponent<SphereCollider>().sharedMaterial);
        Assert.Null(TestHost.Find("UICanvas/Hud/PowerUpHealth"));
        Assert.Null(GameContants.selectedStrikerKancha);

        TestHost.Run("click UICanvas/Hud/Inventory");
        // A worn-out owned striker offers a recharge instead of use; paying restores health to 100
        // and the button to USE IT.
        Assert.Equal("Use 25 Coins To RECHARGE IT", Text("UICanvas/Inventory/Content/metal/button/Text"));
        TestHost.Run("click UICanvas/Inventory/Content/metal/button");
        Assert.Equal(19, PlayFabManager.Stats.coins);
        Assert.Equal(100f, PlayFabManager.Stats.metal_health);
        Assert.Equal("USE IT", Text("UICanvas/Inventory/Content/metal/button/Text"));

        // With health 0 again the recharge click is expected to do nothing, since 19 coins is
        // below 25, so coins and health stay as they are.
        PlayFabManager.Stats.metal_health = 0;
        TestHost.Run("click UICanvas/Inventory/Close", "click UICanvas/Hud/Inventory", "click UICanvas/Inventory/Content/metal/button");
        Assert.Equal(19, PlayFabManager.Stats.coins);
        Assert.Equal(0f, PlayFabManager.Stats.metal_health);
    }

    [Fact]
    public void AStrikerWhoseHitsDoNotDivideAHundredEndsOnItsLastHit()
    {
        Game(0);
        PlayFabManager.Stats.metal = 1;
        PlayFabManager.Stats.metal_health = 100;
        // Three hits do not divide 100 evenly, yet the third shot must still end at exactly 0
        // health and bring back defaultkancha rather than leave a remainder.
        Gm.MetalHits = 3;
        UseFromInventory("metal");
        Shot("metal");
        Shot("metal");
        Shot("metal");
        Assert.Equal(0f, PlayFabManager.Stats.metal_health);
        Assert.NotNull(TestHost.Find("defaultkancha"));
    }

    [Fact]
    public void EachGroundSetsItsTextureMaterialAndStrikerMass()
    {
        Game(0);
        // Every ground is owned, so each click applies the ground instead of asking to buy it.
        PlayFabManager.Stats.wet = PlayFabManager.Stats.sandy = PlayFabManager.Stats.grassy = PlayFabManager.Stats.rocky = 1;
        // Each row gives a ground button, the texture and collider material it should set on
        // CurrentHole, the mass it gives defaultkancha, and whether the "patches" child shows
        // (only for Grassy).
        var grounds = new (string name, string texture, string material, float mass, bool patches)[]
        {
            ("WetSoil", "ground1", "Wet", 2.3f, false),
            ("SandySoil", "ground2", "Sandy", 3f, false),
            ("GrassySoil", "ground3", "Dry", 2f, true),
            ("RockySoil", "ground4", "Dry", 2f, false),
            ("DrySoil", "ground0", "Dry", 2f, false),
        };
        foreach (var g in grounds)
        {
            // Dry Soil comes last because it is the ground in use at the start, and that ground's
            // button is disabled.
            TestHost.Run("click UICanvas/Hud/Grounds", "click UICanvas/Grounds/hlg/" + g.name + "/button");
            GameObject hole = Gm.CurrentHole;
            Assert.Equal(g.texture, hole.GetComponent<Renderer>().material.mainTexture.name);
            Assert.Equal(g.material, hole.GetComponent<MeshCollider>().material.name);
            Assert.Equal(g.patches, hole.transform.Find("patches").gameObject.activeSelf);
            Assert.Equal(g.mass, TestHost.Find<Rigidbody>("defaultkancha").mass);
        }

        // The metal striker keeps its own mass on any ground.
        TestHost.Find("defaultkancha").name = "metal";
        // Renaming the striker to "metal" makes the ground change leave its mass alone; Sandy
        // would otherwise set 3.
        TestHost.Find<Rigidbody>("metal").mass = 10f;
        TestHost.Run("click UICanvas/Hud/Grounds", "click UICanvas/Grounds/hlg/SandySoil/button");
        Assert.Equal(10f, TestHost.Find<Rigidbody>("metal").mass);
    }

    [Fact]
    public void TheUnpaidStoreGrantsNothingAndRestoreGivesBackAPaidAdRemoval()
    {
        Game(0);
        // With nothing marked paid, two packs, ad removal and Restore all grant nothing; these
        // four clicks leave three entries in Store.Requests.
        TestHost.Run("click UICanvas/Hud/Inventory", "click UICanvas/Inventory/_bg/coins", "click UICanvas/CoinsPanel/Pack100",
            "click UICanvas/CoinsPanel/Pack250", "click UICanvas/CoinsPanel/RemoveAds", "click UICanvas/CoinsPanel/Restore");
        Assert.Equal(0, PlayFabManager.Stats.coins);
        Assert.Equal(0, PlayFabManager.Stats.removeAds);
        Assert.Equal(3, Store.Requests.Count);

        // Marking both products paid makes the retries succeed: 250 coins, shown on the HUD.
        Store.MarkPaid(UnityIAPIDs.Coins250ProductId);
        Store.MarkPaid(UnityIAPIDs.NoAdsId);
        TestHost.Run("click UICanvas/CoinsPanel/Pack250", "click UICanvas/CoinsPanel/RemoveAds");
        Assert.Equal(250, Saved().coins);
        Assert.Equal("250", Text("UICanvas/Hud/Coins"));

        // The save is lost (a new phone): the store still knows the ad removal.
        PlayFabManager.Stats.removeAds = 0;
        // Clearing and saving removeAds mimics a lost save; Restore then sets it back to 1 from
        // the store while the coins stay at 250.
        PlayFabManager.SaveToPlayerPref(false);
        TestHost.Run("click UICanvas/CoinsPanel/Close", "click UICanvas/Inventory/_bg/coins", "click UICanvas/CoinsPanel/Restore");
        Assert.Equal(1, Saved().removeAds);
        Assert.Equal(250, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void InterstitialsShowOnPauseOnClosingGetTriesAndOnMenuReentryUntilAdsAreRemoved()
    {
        Game(0);
        // Starting the level shows no interstitial; pausing shows one, and closing GetTries shows
        // another, for two.
        Assert.Equal(0, AdsHost.InterstitialsShown);
        TestHost.Run("click UICanvas/Hud/Pause");
        Assert.Equal(1, AdsHost.InterstitialsShown);
        Gm.getTries_panel.SetActive(true);
        TestHost.Run("click UICanvas/GetTries/Close");
        Assert.Equal(2, AdsHost.InterstitialsShown);

        // An ad in the game counts for the next menu entry; the one after shows one.
        TestHost.Run("click UICanvas/GameOver/Home", "wait 1");
        // Going Home right after an in-game ad shows none on that menu entry; the next entry
        // through Stages/Home shows the third.
        Assert.Equal(2, AdsHost.InterstitialsShown);
        TestHost.Run("click Canvas/Menu/Play", "wait 1", "click UICanvas/Stages/Home", "wait 1");
        Assert.Equal(3, AdsHost.InterstitialsShown);

        // With removeAds set, two more menu entries, a pause and closing GetTries add no
        // interstitials, so the count stays at 3.
        PlayFabManager.Stats.removeAds = 1;
        TestHost.Run("click Canvas/Menu/Play", "wait 1", "click UICanvas/Stages/Home", "wait 1",
            "click Canvas/Menu/Play", "wait 1", "click UICanvas/Stages/Content/1", "wait 1", "click UICanvas/Hud/Pause");
        Gm.getTries_panel.SetActive(true);
        TestHost.Run("click UICanvas/GetTries/Close");
        Assert.Equal(3, AdsHost.InterstitialsShown);
    }
}
