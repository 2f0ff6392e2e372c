// The PopupShop of the "menu" scene and, with `finish`, of the level: the inventory, the hats and
// updates for sale, the achievements panel, and the candy popup with its four packs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Content
{
    static GameObject _shopCandyPrefab, _shopItemPrefab, _shopAchPrefab;

    static void RegisterShopPrefabs()
    {
        _shopCandyPrefab = World.Prefab(PopupCandyPrefab);
        _shopItemPrefab = World.Prefab(ItemInventoryPrefab);
        _shopAchPrefab = World.Prefab(AchievementPrefab);
    }

    // The shop under a parent (none: a root). In the menu it starts active where PopupCore parks a
    // hidden popup (y 860, off screen), so that its Start puts the bought items in the inventory
    // and the equipped hat on the menu character; Show slides it in. With `finish` it starts
    // inactive in place (the caller sets the finish popup, which shows it).
    public static PopupShop BuildShop(Transform parent, bool finish)
    {
        GameObject root = Obj("PopupShop", parent, 0f, finish ? 0f : 860f, -500f);
        PopupShop shop = root.AddComponent<PopupShop>();
        Set(shop, "_moveTarget", root.transform);
        Set(shop, "_lblMain", Label("title", root.transform, "ПЕРСОНАЖ", 0f, 420f));
        Set(shop, "_btnBack", Button("close", root.transform, -250f, 420f));
        Set(shop, "shopButtons", new List<SpriteButton>());
        Set(shop, "shopPanels", new List<GameObject>());
        GameObject all = Obj("panels", root.transform);
        Set(shop, "allPanels", all);

        GameObject inventory = Obj("inventory", all.transform);
        Set(shop, "panelInventory", inventory);
        Set(shop, "_btnShop", Button("store", inventory.transform, 0f, -300f));
        Set(shop, "achBtn", Tapper<ScaleButton>("achievements", inventory.transform, "gui", "btn_achievements", 0f, -420f));
        exSoftClip clip = Add<exSoftClip>(Obj("clip", inventory.transform, 0f, 100f));
        Inventory inv = all.AddComponent<Inventory>();
        Set(inv, "panel", Obj("items", clip.transform));
        Set(inv, "prefab", _shopItemPrefab);
        Set(inv, "softClip", clip);
        Set(inv, "delta", 150f);
        Set(inv, "localPos", new Vector3(-150f, 0f, -1f));

        GameObject store = Obj("shop", all.transform);
        GameObject hats = Obj("hatsPanel", store.transform);
        GameObject updates = Obj("updatesPanel", store.transform);
        Set(shop, "panelShop", store);
        Set(shop, "panelHats", hats);
        Set(shop, "panelUpdates", updates);
        Set(shop, "_btnHats", Button("hats", store.transform, -100f, 330f));
        Set(shop, "_btnUpdates", Button("updates", store.transform, 100f, 330f));
        for (int i = 0; i < 8; i++) ShopItem(ShopItems[i], (i < 4 ? hats : updates).transform, i % 4, i < 4);

        GameObject ach = Obj("achPanel", all.transform);
        GameObject list = Obj("list", ach.transform, 0f, 24f);
        Scroll scroll = ach.AddComponent<Scroll>();
        Set(scroll, "_panel", list);
        Set(scroll, "softClip", Add<exSoftClip>(ach));
        Set(scroll, "_itemSize", 100f);
        Set(shop, "achPanel", ach);
        Set(shop, "scroll", ach.GetComponent<exSoftClip>());
        Set(shop, "panek", list);
        Set(shop, "achRank", Label("rank", ach.transform, "", 0f, 380f));
        Set(shop, "achBtnBack", Button("achBack", ach.transform, -250f, 420f));
        Set(shop, "achPrefab", _shopAchPrefab);

        if (finish) root.SetActive(false);
        return shop;
    }

    // A row for sale: a click on it opens its details; "buy" asks to confirm; hats have 4 levels.
    static void ShopItem(string name, Transform parent, int i, bool hat)
    {
        ScaleButton open = Tapper<ScaleButton>(name, parent, "items", name, 0f, 200f - 100f * i);
        Box(open.gameObject, 500f, 90f);
        Transform t = open.transform;
        ItemUpdateSingle item = open.gameObject.AddComponent<ItemUpdateSingle>();
        GameObject details = Obj("details", t, 0f, -60f);
        Label("about", details.transform, name);
        GameObject indicator = Obj("indicator", t, -100f, -30f);
        SpriteButton buy = Button("buy", t, 180f, 0f, "BLUE-BTN");
        Set(item, "buttonOpen", open);
        Set(item, "button", buy);
        Set(item, "atlas", Atlas("gui", "progress0", "progress1", "Yellow-BTN", "GREEN-BTN"));
        Set(item, "bg_big", Sprite("bgBig", t, "gui", "item_open", 0f, -45f));
        Set(item, "bg_big_panel", details);
        Set(item, "fontBtn", Label("btnText", buy.transform, "BUY"));
        Set(item, "candy", Sprite("candyIcon", t, "gui", "candy", 60f));
        Set(item, "font", Label("price", t, "", 100f));
        Set(item, "text", Label("have", t, "", -100f, -30f));
        Set(item, "indicatorPanel", indicator);
        Set(item, "levelIndicator", Enumerable.Range(1, 4).Select(k => Sprite("level" + k, indicator.transform, "gui", "progress0", 30f * k)).ToList());
        Set(item, "withLevelsUpdate", hat);
        Set(item, "hh", new HatsHolder { name = hat ? name : "" });
        Set(item, "uh", new UpdatesHolder { name = hat ? "" : name });
        // Hats: a price a level (4), one more bought flag than prices (the last one is "sold").
        Set(item, "price", new int[hat ? 4 : 1]);
        Set(item, "isBought", new bool[hat ? 5 : 1]);
        Set(item, "updateLevel", 0);
        Set(item, "_popupPrefab", _shopCandyPrefab);
    }

    // An inventory entry: a click on its icon opens popupItem; "equip" puts it on or takes it off.
    static GameObject ItemInventoryPrefab()
    {
        GameObject go = Obj("item");
        ItemInventory item = go.AddComponent<ItemInventory>();
        SpriteButton equip = Button("equip", go.transform, 0f, -110f, "BLUE-BTN");
        Set(item, "bg", Tapper<ScaleButton>("itemIcon", go.transform, "items", "shapka").GetComponent<exSprite>());
        Set(item, "button", equip);
        Set(item, "font", Label("text", equip.transform));
        Set(item, "check", Sprite("check", go.transform, "gui", "check", 50f, 50f));
        Set(item, "itemAtlas", Atlas("items", ShopItems));
        Set(item, "apply", "equip");
        Set(item, "revert", "unequip");
        item.upgradeCount = Label("count", go.transform, "", 40f, -40f);
        return go;
    }

    // An achievement's entry: a click opens its text; "reward" takes its candy once it is got.
    static GameObject AchievementPrefab()
    {
        GameObject go = Obj("achievement");
        Box(go, 500f, 90f);
        Achievment_menu a = go.AddComponent<Achievment_menu>();
        Set(a, "atlas", Atlas("ach", "candy-score", "Candy-score-active", "check", "candy", "full-closed-light", "full-open-light",
            "open-star", "full-closed-dark", "full-open-dark", "closed-star", "progress"));
        Set(a, "bg", Sprite(go, "ach", "full-closed-dark"));
        Set(a, "bg_big", Sprite("bgBig", go.transform, "ach", "full-open-dark", 0f, -45f));
        Set(a, "star", Sprite("star", go.transform, "ach", "closed-star", -200f));
        Set(a, "progress", Sprite("progress", go.transform, "ach", "progress", 0f, -30f));
        Set(a, "lblProgress", Label("progressLbl", go.transform, "", 0f, -30f));
        Set(a, "lblAchievment", Label("name", go.transform, "", 0f, 10f));
        GameObject fortext = Obj("fortext", go.transform, 0f, -70f);
        Set(a, "fortext", fortext);
        Set(a, "text", Label("text", fortext.transform));
        SpriteButton reward = Button("reward", go.transform, 180f, 0f, "Candy-score-active");
        Set(reward, "_atlas", Atlas("ach"));
        reward._pressedFrame = "Candy-score-active";
        Set(a, "candyBg", reward.GetComponent<exSprite>());
        Set(a, "candy", Sprite("candy", reward.transform, "ach", "candy"));
        Set(a, "reverd", Label("rewardLbl", reward.transform, "", 0f, -30f));
        a.price = Label("price", reward.transform, "", 30f);
        return go;
    }

    // The not-enough-candy popup: close, a free-money button and four packs sold through billing.
    static GameObject PopupCandyPrefab()
    {
        GameObject go = Obj("PopupCandy", null, 0f, 0f, -600f);
        Sprite(go, "gui", "candy_popup");
        PopupCandy p = go.AddComponent<PopupCandy>();
        Set(p, "_moveTarget", go.transform);
        Set(p, "close", TextButton("close", go.transform, "close", 200f, 300f));
        p._buttonfreemoney = Tapper<ScaleButton>("free", go.transform, "gui", "btn_free", 0f, 300f);
        int[] packs = { 700, 3000, 8000, 14000 };
        for (int i = 0; i < 4; i++)
        {
            ScaleButton b = Tapper<ScaleButton>("candy" + packs[i], go.transform, "gui", "candy_pack" + (i + 1), 0f, 150f - 120f * i);
            ItemCandy c = b.gameObject.AddComponent<ItemCandy>();
            Set(c, "_btn", b);
            Set(c, "candy", packs[i]);
            Set(c, "price", new[] { 0.99f, 2.99f, 4.99f, 6.99f }[i]);
            Set(c, "priceLbl", Label("price", b.transform, "", 100f));
        }
        return go;
    }
}
