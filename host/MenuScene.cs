// The "start" scene (Stats), the "menu" scene (main menu, zone map, level icons, shop, menu character,
// falling food) and the Resources the menu side loads by name: audioPlayer, popupConfirm,
// popupConfirmLevel, popupItem, empty, button_surv and one per hat.
using System;
using System.Linq;
using UnityEngine;

public static partial class Content
{
    /// <summary>
    /// The first four names are the hats registered as resources. All eight are the frames of the
    /// "items" atlas used by Confirm and PopupItem.
    /// </summary>
    static readonly string[] ShopItems = { "shapka", "krug", "ship", "candy", "life", "slow", "umbrella", "light" };
    /// <summary>
    /// One loading-screen prefab is shared by the zone scroller, the level icons and the survival
    /// button; RegisterMenu builds it before anything reads it.
    /// </summary>
    static GameObject _menuLoading;

    static partial void RegisterMenu()
    {
        _menuLoading = World.Prefab(() => Add<LoadingScreen>(Obj("LoadingScreen")).gameObject);
        RegisterShopPrefabs();
        MenuRes("audioPlayer", AudioPlayerPrefab);
        MenuRes("popupConfirm", () => ConfirmPrefab("popupConfirm"));
        MenuRes("popupConfirmLevel", () => ConfirmPrefab("popupConfirmLevel"));
        MenuRes("popupItem", PopupItemPrefab);
        MenuRes("empty", () => Label("empty", null, "empty", 0f, -77f).gameObject);
        MenuRes("button_surv", SurvButtonPrefab);
        // Since C# 5 each foreach pass has its own hat variable, so each lambda builds its own
        // hat: shapka, krug, ship and candy.
        foreach (string hat in ShopItems.Take(4)) MenuRes(hat, () => HatPrefab(hat));
        World.RegisterScene("start", BuildStart);
        World.RegisterScene("menu", BuildMenu);
    }

    static void MenuRes(string name, Func<GameObject> build) { World.RegisterResource(name, World.Prefab(build)); }

    // A button of any ButtonCore kind on a sprite with a box collider.
    static T Tapper<T>(string name, Transform parent, string atlas, string frame, float x = 0f, float y = 0f) where T : ButtonCore
    {
        GameObject go = Obj(name, parent, x, y);
        Sprite(go, atlas, frame);
        Box(go, 100f, 100f);
        return go.AddComponent<T>();
    }

    static exSprite[] Stars(Transform parent, string atlas)
    {
        // i runs from 1 to 3, giving "star1" to "star3" at x -30, 0 and 30, all at y -50 and all
        // starting empty.
        return Enumerable.Range(1, 3).Select(i => Sprite("star" + i, parent, atlas, "little_star_empty", -60f + 30f * i, -50f)).ToArray();
    }

    // The first scene: Stats, which keeps itself across loads, starts here before the menu's shop
    // builds its achievements list; then it loads "menu" (whose own Stats destroys itself).
    static void BuildStart()
    {
        // Stats is built first in both scenes, ahead of anything else in them.
        BuildStats();
        Add<LoadingScreen>(Obj("LoadingScreen")).levelName = "menu";
    }

    static void BuildMenu()
    {
        BuildStats();
        GameObject cam = Obj("camera", null, 0f, 0f, -1000f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();

        // The main menu panel: PanelMain plays "char" when its show clip ends; the logo's clip calls TapToStart.
        NewMenu menu = Obj("NewMenu").AddComponent<NewMenu>();
        GameObject panel = Obj("panel", menu.transform);
        panel.AddComponent<PanelMain>();
        Anim(panel, Clip("panel_show", 1f, 1f, "AnimCallback"), Clip("char", 1f));
        GameObject logo = Sprite("logo", panel.transform, "gui", "logo", 0f, 300f).gameObject;
        logo.AddComponent<Logo>();
        Anim(logo, Clip("logo", 1f, 1f, "TapToStart"));
        Set(menu, "_panel", panel);
        Set(menu, "_btnPlay", Button("Play", panel.transform, 0f, 0f));
        Set(menu, "_btnShop", Button("Shop", panel.transform, 0f, -150f));

        // The zone map and the level icons.
        ZoneScroller zones = Obj("ZoneScroller").AddComponent<ZoneScroller>();
        Transform z = zones.transform;
        // A single atlas, wrapped in an array, holds the three zone frames and both scroll-thumb
        // frames.
        Set(zones, "_atlases", new[] { Atlas("zones", "zone1", "zone2", "zone3", "scroll_thumb_full", "scroll_thumb_empty") });
        Set(zones, "_buttonBack", Tapper<SpriteColorButton>("back", z, "gui", "btn_back", -250f, 420f));
        Set(zones, "_panelZones", Obj("zones", z).transform);
        Set(zones, "_panelThumbs", Obj("thumbs", z).transform);
        Set(zones, "_panelLevels", Obj("levels", z, -150f, 250f).transform);
        Set(zones, "_levelIconPrefab", LevelIconPrefab());
        Set(zones, "_zoneIconPrefab", ZoneIconPrefab());
        Set(zones, "_scrollThumbPrefab", World.Prefab(() => Sprite("thumb", null, "zones", "scroll_thumb_empty").gameObject));
        Set(zones, "_loadingScreenPrefab", _menuLoading);
        Set(zones, "_zoneLbl", Label("zoneLbl", z, "", 0f, 420f));
        Set(zones, "totalStars", Label("totalStars", z, "", 200f, 420f));
        // Zone names and lock messages are parallel arrays with one entry per zone; only zone 2
        // has a lock message.
        Set(zones, "_zoneNames", new[] { "zone1", "zone2", "zone3" });
        Set(zones, "_zoneLockMessages", new[] { "", "Finish zone 1 to open", "" });
        Set(zones, "menuChanger", menu);

        // The menu shop comes from the same BuildShop as the level's, with false as the second
        // argument where the level passes true.
        Set(menu, "_popupShop", BuildShop(null, false));

        // The menu character: the hats go on its body; Space or a touch plays a random mouth clip.
        Cheburek2 cheb = Obj("Cheburek2", null, 0f, -250f).AddComponent<Cheburek2>();
        Box(cheb.gameObject, 200f, 200f);
        GameObject body = Sprite("body", cheb.transform, "char", "body").gameObject;
        GameObject eyes = Obj("eyes", body.transform, 0f, 30f);
        // This Blink sits on the eyes object, which holds both frames, 30 up on the body.
        Blink blink = eyes.AddComponent<Blink>();
        Set(blink, "_frameOpened", Sprite("opened", eyes.transform, "char", "eyes_opened"));
        Set(blink, "_frameClosed", Sprite("closed", eyes.transform, "char", "eyes_closed"));
        exSpriteAnimation mouth = Sprite("mouth", body.transform, "char", "mouth", 0f, -40f).gameObject.AddComponent<exSpriteAnimation>();
        foreach (string clip in new[] { "mouth_open", "mouth_smile", "mouth_chew", "mouth_tongue" }) mouth.animations.Add(new exSpriteAnimClip(clip, 1f));
        GameObject magicEyes = Obj("magicEyes", body.transform, 0f, 30f);
        // The magic eyes start hidden; Cheburek2 gets them as _magicEyes.
        magicEyes.SetActive(false);
        Set(cheb, "_eyes", eyes);
        Set(cheb, "_magicEyes", magicEyes);
        Set(cheb, "_rotator", body.transform);
        Set(cheb, "_openCloseAnim", mouth);
        // The background and junk parallax objects stand at z 100 and 50, behind the character at
        // z 0.
        Set(cheb, "_parallaxBackground", Obj("background", null, 0f, 0f, 100f).transform);
        Set(cheb, "_parallaxJunk", Obj("junk", null, 0f, 0f, 50f).transform);

        // Food falling in the background, from a pool.
        GameObject falling = World.Prefab(() =>
        {
            GameObject f = Obj("fallingFood");
            FallingFood food = f.AddComponent<FallingFood>();
            // Range(0, 7) gives the frames fallingF0 to fallingF6, and the sprite starts on
            // fallingF0.
            Set(food, "_atlas", Atlas("menu_food", Enumerable.Range(0, 7).Select(i => "fallingF" + i).ToArray()));
            Set(food, "_sprite", Sprite(f, "menu_food", "fallingF0"));
            return f;
        });
        // The pool holds 10 falling foods, made from the same prefab the spawner gets.
        Set(Obj("Spawner").AddComponent<Spawner>(), "caches", new[] { new ObjectCache { prefab = falling, cacheSize = 10 } });
        FallingFoodSpawner spawner = Obj("FallingFoodSpawner").AddComponent<FallingFoodSpawner>();
        Set(spawner, "_fallingFoodPrefab", falling);
        Set(spawner, "_foodGroup", Obj("food", spawner.transform));

        exSpriteFont version = Label("version", null, "", -220f, -450f);
        // Version1 gets its label through the hh field directly, not through Set.
        version.gameObject.AddComponent<Version1>().hh = version;
        exSpriteFont fps = Label("fps", null, "", 250f, -450f);
        Set(fps.gameObject.AddComponent<FPSCounterGUI>(), "label", fps);
    }

    // A level icon: a root whose child holds LevelIcon and its SpriteButton, three stars, a number.
    static GameObject LevelIconPrefab()
    {
        return World.Prefab(() =>
        {
            GameObject root = Obj("level");
            // The button's frame is "icon_main". LevelIcon sits on the button child, not on the
            // root.
            SpriteButton b = Button("icon", root.transform, 0f, 0f, "icon_main");
            LevelIcon icon = b.gameObject.AddComponent<LevelIcon>();
            Set(icon, "_atlas", Atlas("gui", "icon_hover", "icon_disabled", "little_star_empty", "little_star_full"));
            Set(icon, "_button", b);
            Set(icon, "_sprite", b.GetComponent<exSprite>());
            Set(icon, "_bg", Sprite("bg", b.transform, "gui", "icon_bg"));
            Set(icon, "_labelLevelNumber", Label("number", b.transform));
            Set(icon, "_stars", Stars(b.transform, "gui"));
            Set(icon, "_loadingScreenPrefab", _menuLoading);
            // _popupPrefab takes whatever _shopCandyPrefab holds when this builder runs, so that
            // field needs its value by then.
            icon._popupPrefab = _shopCandyPrefab;
            return root;
        });
    }

    // A zone icon: ZoneScroller names it after the zone and gives its sprite the zone's frame.
    static GameObject ZoneIconPrefab()
    {
        return World.Prefab(() =>
        {
            // The zone icon is built without a parent; the ZoneScroller gets it as
            // _zoneIconPrefab.
            ScaleButton b = Tapper<ScaleButton>("zone", null, "zones", "zone1");
            Box(b.gameObject, 300f, 300f);
            Transform t = b.transform;
            ZoneIcon icon = b.gameObject.AddComponent<ZoneIcon>();
            Set(icon, "_button", b);
            Set(icon, "_sprite", b.GetComponent<exSprite>());
            Set(icon, "_candy", Sprite("candyIcon", t, "zones", "candy", 0f, -100f));
            Set(icon, "_labelZoneIcon", Label("stars", t, "", 40f, 130f));
            Set(icon, "_stars", Sprite("starIcon", t, "zones", "star", 0f, 130f).gameObject);
            Set(icon, "_lblScore", Label("score", t, "", 0f, -130f));
            GameObject lockSprite = Sprite("lock", t, "zones", "lock").gameObject;
            Set(icon, "_lock", lockSprite);
            Set(icon, "_lblLock", Label("lockMsg", lockSprite.transform, "", 0f, -60f));
            Set(icon, "_comingSoonLbl", Label("soon", t, "coming soon"));
            Set(icon, "ribble", Sprite("ribbon", t, "zones", "ribbon", 0f, 150f));
            Set(icon, "recordTxt", "Record: ");
            Set(icon, "survivalTxt", "Survival");
            return b.gameObject;
        });
    }

    static GameObject AudioPlayerPrefab()
    {
        GameObject go = Obj("audioPlayer");
        AudioPlayer a = go.AddComponent<AudioPlayer>();
        Set(a, "_soundSource", go.AddComponent<AudioSource>());
        // Two sources serve sounds, and a third, set to loop, serves music.
        Set(a, "_sound2Source", go.AddComponent<AudioSource>());
        AudioSource music = go.AddComponent<AudioSource>();
        music.loop = true;
        Set(a, "_musicSource", music);
        Set(a, "_audioClips", Sounds("tap", "puk", "grandpook", "bomb", "ouch", "BUDILNIK"));
        Set(a, "_audioClips2", Sounds("egg_break"));
        Set(a, "_musicClips", Sounds("main2", "level_track", "PELULA"));
        Set(a, "_soundsGoodFood", Sounds("good_food1", "good_food2", "good_food3"));
        Set(a, "_soundsBadFood", Sounds("bad_food1", "bad_food2"));
        Set(a, "_soundsGoodTask", Sounds("good_task"));
        Set(a, "_soundsCombo", Sounds("combo1", "combo2"));
        return go;
    }

    /// <summary>
    /// Loads each name through Sound and keeps the given order, so each array's entries stand as
    /// listed above.
    /// </summary>
    static AudioClip[] Sounds(params string[] names) { return names.Select(n => Sound(n)).ToArray(); }

    // Confirm: "yes" / "no" and the price (and the item's icon) of what is bought.
    static GameObject ConfirmPrefab(string name)
    {
        // At z -700 the confirm popup stands well in front of the other popups.
        GameObject go = Obj(name, null, 0f, 0f, -700f);
        Sprite(go, "gui", "confirm_bg");
        Confirm c = go.AddComponent<Confirm>();
        GameObject holder = Obj("holder", go.transform);
        // The "survival" text starts hidden. The holder groups the picture and the price.
        GameObject surv = Label("survText", go.transform, "survival", 0f, -40f).gameObject;
        surv.SetActive(false);
        Set(c, "holder", holder);
        Set(c, "survText", surv);
        // The atlas spans all ShopItems, so the picture can show any item.
        Set(c, "_atlas", Atlas("items", ShopItems));
        Set(c, "_sprite", Sprite("picture", holder.transform, "items", "shapka", -60f));
        Set(c, "_lblPrice", Label("price", holder.transform, "", 60f));
        Set(c, "_btnYes", Tapper<ScaleButton>("yes", go.transform, "gui", "btn_yes", -100f, -150f));
        Set(c, "_btnNo", Tapper<ScaleButton>("no", go.transform, "gui", "btn_no", 100f, -150f));
        return go;
    }

    static GameObject PopupItemPrefab()
    {
        GameObject go = Obj("popupItem", null, 0f, 0f, -700f);
        Sprite(go, "gui", "popup_bg");
        PopupItem p = go.AddComponent<PopupItem>();
        Set(p, "_moveTarget", go.transform);
        Set(p, "_atlas", Atlas("items", ShopItems));
        Set(p, "_icon", Sprite("picture", go.transform, "items", "shapka", 0f, 150f));
        Set(p, "_lblTitle", Label("title", go.transform, "", 0f, 250f));
        Set(p, "_lblText", Label("text", go.transform, "", 0f, 50f));
        // The level and count labels share the same spot, (0, -50).
        Set(p, "_lblLevel", Label("level", go.transform, "", 0f, -50f));
        Set(p, "_lblCount", Label("count", go.transform, "", 0f, -50f));
        Set(p, "_btnClose", TextButton("close", go.transform, "close", 0f, -200f));
        return go;
    }

    static GameObject SurvButtonPrefab()
    {
        // The survival button starts on the frame "surv-button"; its atlas holds the other button
        // frames and both star frames.
        SpriteButton b = Button("survival", null, 0f, 0f, "surv-button");
        survButton s = b.gameObject.AddComponent<survButton>();
        Set(s, "_atlas", Atlas("gui", "surv-button-active", "surv-button2", "surv-button2-active", "little_star_full", "little_star_empty"));
        Set(s, "_stars", Stars(b.transform, "gui"));
        Set(s, "_loadingScreenPrefab", _menuLoading);
        return b.gameObject;
    }

    static GameObject HatPrefab(string name)
    {
        GameObject go = Obj(name);
        Sprite(go, "items", name);
        Hat h = go.AddComponent<Hat>();
        h.nameHat = name;
        // Placement values: y 90 in the inventory, y 70 with scale 0.8 to 1 on the character, and
        // y 80 for finishPos.
        h.posInventory = new Vector3(0f, 90f, 0f);
        h.inventoryMax = Vector3.one;
        h.posMax = h.posMin = new Vector3(0f, 70f, 0f);
        h.scaleMax = Vector3.one;
        h.scaleMin = Vector3.one * 0.8f;
        h.finishPos = new Vector3(0f, 80f, 0f);
        return go;
    }
}
