/*
 * Builds the shop panel that ShopDetails drives, as a tree of named UI objects under the given
 * canvas. ShopDetails' art, prices and feature texts are filled in first. Then come the two tab
 * pages: each item button calls a ShopDetails method by name, and each has a hidden "Selected"
 * marker stored in an array in the same order as the item list. The tabs, Close, alert and
 * confirmation buttons work only through editor-style listeners that show or hide objects, change
 * interactable or call ShopDetails.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The striker and ground shop panel (ShopDetails), shared by the main menu and the game scene's
/// pause shop. Built inactive under the given canvas: whoever owns it shows it from a button.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Builds "Shop" under canvas, inactive:
    /// Shop/Coins (label), Shop/Close, Shop/PlaygroundsTab, Shop/StrikersTab,
    /// Shop/Playgrounds/{DrySoil,WetSoil,GrassySoil,RockySoil,SandySoil} (preview buttons, each with
    /// a "Selected" marker), Shop/Playgrounds/{Preview,Name,Price,Feature,Status,Purchase},
    /// Shop/Strikers/{defaultkancha,bouncy,metal,jumping,bomberrang,speedy,magic},
    /// Shop/Strikers/{Preview,Name,Price,Feature,Status,Purchase,UseIt},
    /// Shop/Alert/{info,Ok}, Shop/Confirmation/{info,Yes,No}.
    /// loadinventory and loadgrounds are left for the game scene to wire (the menu has neither).
    /// </summary>
    public static ShopDetails BuildShop(Transform canvas)
    {
        // Item keys, as ShopDetails' select() compares them with each marker's parent name.
        (string key, string method)[] strikerItems =
        {
            ("defaultkancha", "ShowHeroDetails"),
            ("bouncy", "ShowBouncyDetails"),
            ("metal", "ShowMetalDetails"),
            ("jumping", "ShowJumpyDetails"),
            ("bomberrang", "ShowBomberrangDetails"),
            ("speedy", "ShowSpeedyDetails"),
            ("magic", "ShowMagicDetails"),
        };

        (string key, string method)[] groundItems =
        {
            ("DrySoil", "ShowDryDetails"),
            ("WetSoil", "ShowWetDetails"),
            ("GrassySoil", "ShowGrassyDetails"),
            ("RockySoil", "ShowRockyDetails"),
            ("SandySoil", "ShowSandyDetails"),
        };

        // Built inactive, so the panel and everything under it stays hidden until some button's
        // SetActive listener shows it.
        GameObject shopGo = Picture("Shop", canvas, false).gameObject;
        Transform shopT = shopGo.transform;
        var shop = shopGo.AddComponent<ShopDetails>();

        // These are blank placeholder sprites and textures; only their names tell them apart.
        shop.hero_kancha = Sprite("hero_kancha");
        shop.bouncy_kanchay = Sprite("bouncy_kanchay");
        shop.metal_kanchay = Sprite("metal_kanchay");
        shop.jumpy_kanchay = Sprite("jumpy_kanchay");
        shop.bomberrang_kanchay = Sprite("bomberrang_kanchay");
        shop.speedy_kanchay = Sprite("speedy_kanchay");
        shop.magic_kanchay = Sprite("magic_kanchay");
        shop.dry = Texture("dry");
        shop.wet = Texture("wet");
        shop.greeny = Texture("greeny");
        shop.rocky = Texture("rocky");
        shop.sandy = Texture("sandy");

        // A recharge costs half the price, and the inventory's recharge labels say 25 coins.
        shop.bouncyPrice = 50; shop.boucyFeature = "Rubber striker: bounces off walls and marbles.";
        shop.metalPrice = 50; shop.metalFeature = "Heavy striker: five times the mass, knocks marbles far.";
        shop.jumpyPrice = 50; shop.jumpyFeature = "Jumps over the props in its way.";
        shop.bomberrangPrice = 50; shop.bomberrangFeature = "Comes back like a boomerang after a miss.";
        shop.speedyPrice = 50; shop.speedyFeature = "No friction: rolls further and faster.";
        shop.magicPrice = 50; shop.magicFeature = "Magic striker: guides itself towards the target.";
        // Grounds rise by 50 coins a step from the free dry soil: wet 100, grassy 150, rocky 200,
        // sandy 250.
        shop.dryPrice = 0; shop.dryfeature = "Default ground: dry soil.";
        shop.wetPrice = 100; shop.wetFeatures = "Wet soil: marbles slide further.";
        shop.greenyPrice = 150; shop.greenyFeature = "Grass: marbles slow down quickly.";
        shop.rockyPrice = 200; shop.rockyFeature = "Rough ground: marbles bounce unpredictably.";
        shop.sandyPrice = 250; shop.sandyFeature = "Sand: marbles stop short.";

        // Coins shown while the shop is open (refreshed on every opening).
        Text coins = Label("Coins", shopT, "0");
        // The label's own UpdateCoins points back at it. The main menu finds this label by the
        // name "Coins" to add it to its coin labels, so the name must stay.
        coins.gameObject.AddComponent<UpdateCoins>().Coins = coins;

        // Close only hides the panel and calls nothing on ShopDetails.
        Button("Close", shopT).Shows(shopGo, false);

        // ---- tabs ----
        GameObject playgrounds = Ui("Playgrounds", shopT);
        // Playgrounds starts visible and Strikers hidden, so the grounds page shows the first time
        // the shop opens.
        GameObject strikers = Ui("Strikers", shopT, false);
        Button playgroundsTab = Button("PlaygroundsTab", shopT);
        Button strikersTab = Button("StrikersTab", shopT);
        // Each tab adds four listeners: show its page, hide the other page, disable itself, enable
        // the other tab. After a click on StrikersTab, Strikers is active, Playgrounds is
        // inactive, StrikersTab can't be clicked and PlaygroundsTab can.
        playgroundsTab.Shows(playgrounds).Shows(strikers, false)
            .Also(playgroundsTab, "set_interactable", false).Also(strikersTab, "set_interactable", true);
        strikersTab.Shows(strikers).Shows(playgrounds, false)
            .Also(strikersTab, "set_interactable", false).Also(playgroundsTab, "set_interactable", true);
        shop.PlaygroundsButton = playgroundsTab;
        shop.StrikersButton = strikersTab;
        shop.Playgrounds = playgrounds;
        shop.Strikers = strikers;

        // ---- grounds ----
        Transform pg = playgrounds.transform;
        // Marker i sits under the button named groundItems[i].key, so this array's index order
        // matches the item list.
        shop.selected_grounds = new GameObject[groundItems.Length];
        for (int i = 0; i < groundItems.Length; i++)
        {
            Button item = Button(groundItems[i].key, pg, shop, groundItems[i].method);
            shop.selected_grounds[i] = Picture("Selected", item.transform, false).gameObject;
        }
        shop.preview_image_grounds = Ui("Preview", pg).AddComponent<RawImage>();
        // The preview starts on the dry texture, the ground that costs nothing.
        shop.preview_image_grounds.texture = shop.dry;
        shop.name_ground = Label("Name", pg);
        shop.price_ground = Label("Price", pg);
        shop.feature_ground = Label("Feature", pg);
        shop.status_ground = Label("Status", pg);
        shop.grounds_purchase = Button("Purchase", pg, shop, "purchaseGrounds");
        Label("Text", shop.grounds_purchase.transform, "Purchase");

        // ---- strikers ----
        Transform st = strikers.transform;
        shop.selected_strikers = new GameObject[strikerItems.Length];
        for (int i = 0; i < strikerItems.Length; i++)
        {
            Button item = Button(strikerItems[i].key, st, shop, strikerItems[i].method);
            shop.selected_strikers[i] = Picture("Selected", item.transform, false).gameObject;
        }
        // The striker preview is an Image showing a sprite, unlike the grounds' RawImage showing a
        // texture. Its own placeholder sprite is replaced at once by the default striker's.
        shop.preview_image = Picture("Preview", st);
        shop.preview_image.sprite = shop.hero_kancha;
        shop.name1 = Label("Name", st);
        shop.price = Label("Price", st);
        shop.feature = Label("Feature", st);
        shop.status = Label("Status", st);
        shop.kancha_purchase = Button("Purchase", st, shop, "purchasePowerUp");
        Label("Text", shop.kancha_purchase.transform, "Purchase");
        // Shown only in the game scene's pause shop (ShopDetails.OnEnable decides).
        shop.useit_strikers = Button("UseIt", st, shop, "userStrikers");
        Label("Text", shop.useit_strikers.transform, "USE IT");

        // ---- alert and two-step purchase confirmation ----
        GameObject alert = Picture("Alert", shopT, false).gameObject;
        Label("info", alert.transform);
        Button("Ok", alert.transform).Shows(alert, false);
        shop.alert_panel = alert;

        GameObject confirm = Picture("Confirmation", shopT, false).gameObject;
        Label("info", confirm.transform);
        // Yes adds the purchaseItem call after its hide listener, so a purchase runs only through
        // this second step.
        Button("Yes", confirm.transform).Shows(confirm, false).Also(shop, "purchaseItem");
        // No only hides the confirmation, and nothing is bought.
        Button("No", confirm.transform).Shows(confirm, false);
        shop.confirmation_panel = confirm;

        // Returned still inactive; each caller wires its own button to show it.
        return shop;
    }
}
