// The level's prefabs (flying food, tasks, hand, seagull, fly, spit, zone unlocked) and the
// Resources the level side loads by name (egg, water, bubble, shine, thunder, getcandy,
// Achivment, puk, pill_eyes, rainbow, magic_Eyes, smoke, Clouds, Money&Stars2).
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    // Every frame name FlyingFood and Task ask the food atlas for (LevelParamets' foods, Med, Bomb, candy, tablets).
    static readonly string[] FoodFrames =
    {
        "Apple", "Banan", "Berry", "Burger", "Cake", "Candy", "Cheese", "Chicken", "Corn", "Croissant", "Cucumber", "Dount",
        "Fries", "Good", "Omlet", "Pear", "Strawberry", "Tomat", "Watermeloun",
        "chokko", "coconat", "hotdog", "icecream", "makarone1", "makarone2", "penaple",
        "Battery", "Ball", "Ball2", "Bolt", "Book", "Ceys", "Cup", "Flash_Light", "Hat", "Keds", "Lamp", "Mashroom2", "Phone",
        "ball", "binokl", "crab", "energy", "glasses", "lopata", "mask", "tapok",
        "Med", "Bomb", "candy", "tablet1", "tablet2", "tablet3", "tablet4", "tablet5"
    };

    /// <summary>
    /// Shared handles to the level prefabs. RegisterLevelPrefabs fills them, and BuildLevel,
    /// BuildCheburek, BuildPopupTarget, BuildHud and the Spawner caches read them later.
    /// RegisterLevel therefore calls it before the resources and scenes are registered.
    /// </summary>
    static GameObject _flyingFoodPrefab, _taskPrefab, _taskMenuPrefab, _handPrefab, _chaikaPrefab, _flyPrefab, _spitPrefab, _zoneUnlockedPrefab;

    static void RegisterLevelPrefabs()
    {
        _flyingFoodPrefab = World.Prefab(FlyingFoodPrefab);
        // The goal popup's task and the level's task menu come from one builder. Only the name and
        // start position differ; the menu one stands at (-250, 330).
        _taskPrefab = World.Prefab(() => TaskPrefab("task", 0f, 0f));
        _taskMenuPrefab = World.Prefab(() => TaskPrefab("taskMenu", -250f, 330f));
        _handPrefab = World.Prefab(() =>
        {
            // The hand starts at y 1350, far above Cheburek's line at y -400.
            GameObject h = Obj("hand", null, 0f, 1350f);
            Sprite(h, "hand", "HAND1");
            Atlas("hand", "HAND1", "HAND2");
            // The "holding" child carries the HAND2 frame and starts inactive, so only HAND1 shows
            // at first.
            Sprite("holding", h.transform, "hand", "HAND2").gameObject.SetActive(false);
            return h;
        });
        _chaikaPrefab = World.Prefab(() =>
        {
            GameObject c = Obj("Chaika");
            Sprite(c, "chaika", "chaika");
            exSpriteAnimation a = Add<exSpriteAnimation>(c);
            // All three clips are added with the same 0.5 value and looping on, so whichever one
            // is played repeats until another replaces it.
            a.animations.Add(new exSpriteAnimClip("chaika", 0.5f, true));
            a.animations.Add(new exSpriteAnimClip("chaika_big", 0.5f, true));
            a.animations.Add(new exSpriteAnimClip("chika_on_hero", 0.5f, true));
            c.AddComponent<Chaika>();
            return c;
        });
        _flyPrefab = World.Prefab(() =>
        {
            GameObject f = Obj("Fly");
            Sprite(f, "fx", "fly");
            f.AddComponent<Fly>();
            return f;
        });
        _spitPrefab = World.Prefab(() =>
        {
            GameObject s = Obj("spit");
            // Emission is switched off at build time, so a spawned spit shows no particles until
            // something turns emission back on.
            Particles(s, false, 0.5f).enableEmission = false;
            return s;
        });
        // One loading-screen prefab is built here. The ZoneUnlocked builder below captures this
        // local and stores it in _loadingScreenPrefab.
        GameObject loading = World.Prefab(() => Add<LoadingScreen>(Obj("LoadingScreen")).gameObject);
        _zoneUnlockedPrefab = World.Prefab(() =>
        {
            GameObject z = Obj("ZoneUnlocked");
            // Scale zero keeps the panel invisible even while it is active; something has to scale
            // it up for it to show.
            z.transform.localScale = Vector3.zero;
            Sprite(z, "gui", "zone_unlocked");
            Label("text", z.transform, "Zone 2 unlocked!", 0f, 100f);
            ZoneUnlocked u = z.AddComponent<ZoneUnlocked>();
            // The zone 2 and survival buttons sit mirrored at x -100 and x 100, both 100 below the
            // panel's center. ScaleButtonObj looks up the frames "btn_zone2" and "btn_survival"
            // for them.
            u.secondZoneBtn = ScaleButtonObj("zone2", z.transform, -100f, -100f);
            u.survBtn = ScaleButtonObj("survival", z.transform, 100f, -100f);
            u._loadingScreenPrefab = loading;
            return z;
        });
    }

    static GameObject FlyingFoodPrefab()
    {
        GameObject go = Obj("FlyingFood");
        // Every food starts on the "Apple" frame, which is in FoodFrames; any other frame has to
        // come through _gameAtlas.
        exSprite sprite = Sprite(go, "food", "Apple");
        Box(go, 100f, 100f);
        // The magic child sits at z -1, one unit nearer the cameras at z -1000, so it draws over
        // the food sprite.
        GameObject magic = Obj("magic", go.transform, 0f, 0f, -1f);
        Sprite(magic, "fx", "magic");
        exSpriteAnimation anim = Add<exSpriteAnimation>(magic);
        anim.defaultAnimation = new exSpriteAnimClip("magic", 0.5f, true);
        anim.animations.Add(anim.defaultAnimation);
        // The bomb prefab is made inside this builder, so each call of FlyingFoodPrefab makes its
        // own bomb effect prefab.
        GameObject bomb = World.Prefab(() =>
        {
            GameObject b = Obj("bomb");
            // Particles live 0.5 each. The clip's event name "DestoryObject" must match, spelling
            // included, a method on the object for Unity to call it.
            Particles(b, true, 0.5f).startLifetime = 0.5f;
            b.AddComponent<EmitterAutoDestruction>();
            b.AddComponent<Destroy>();
            Anim(b, Clip("bomb", 1f, 1f, "DestoryObject"));
            return b;
        });
        FlyingFood food = go.AddComponent<FlyingFood>();
        // The atlas is built from FoodFrames, so every frame FlyingFood asks for by name must be
        // listed there; a name left out finds no frame.
        Set(food, "_gameAtlas", Atlas("food", FoodFrames));
        Set(food, "_starAtlas", Atlas("stars", "Star"));
        Set(food, "_updatesAtlas", Atlas("updates", "life", "slow", "umbrella", "light"));
        Set(food, "_bombEffect", bomb);
        Set(food, "_magic", anim);
        Set(food, "_sprite", sprite);
        // 2 s at speed 1: at 30 frames a second its last step before landing stays within 75 of Cheburek up to speed 2
        Set(food, "_travelTime", 2f);
        // The four random lists start empty rather than null, so they already exist, with no
        // entries, when FlyingFood first reads them.
        foreach (string list in new[] { "badItemsRandom", "badNewItemsRandom", "goodItemsRandom", "goodNewItemsRandom" })
            Set(food, list, new List<ItemsRandom>());
        return go;
    }

    // A task: the food's icon, an "x" and the count left.
    static GameObject TaskPrefab(string name, float x, float y)
    {
        // The task root is placed at the given (x, y) with no parent, and its children are laid
        // out around it.
        GameObject go = Obj(name, null, x, y);
        Task task = go.AddComponent<Task>();
        Set(task, "_atlas", Atlas("food", FoodFrames));
        // The icon at x -40 and the count label at x 35 leave the "x" sprite at the center between
        // them, so the row reads icon, x, count.
        Set(task, "_sprite", Sprite("icon", go.transform, "food", "Apple", -40f));
        // Unlike _sprite and _font, which take components, x takes the GameObject itself.
        Set(task, "x", Sprite("x", go.transform, "gui", "x").gameObject);
        Set(task, "_font", Label("count", go.transform, "0", 35f));
        return go;
    }

    // A ScaleButton (it brings its sprite and box collider).
    static ScaleButton ScaleButtonObj(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = Obj(name, parent, x, y);
        // The frame is "btn_" plus the name, so ScaleButtonObj("pause", ...) shows "btn_pause".
        // Every button name used here needs a matching frame in the gui atlas.
        Sprite(go, "gui", "btn_" + name);
        Box(go, 100f, 100f);
        // The ScaleButton is added last, once the sprite and the 100 by 100 box it works with
        // already exist.
        return go.AddComponent<ScaleButton>();
    }

    static GameObject FxSprite(string name, string atlas, string frame)
    {
        GameObject go = Obj(name);
        Sprite(go, atlas, frame);
        return go;
    }

    /// <summary>
    /// Makes a prefab from the builder and registers it under the name, which is how level code
    /// that loads these by name gets them.
    /// </summary>
    static void LevelResource(string name, System.Func<GameObject> build) { World.RegisterResource(name, World.Prefab(build)); }

    static void RegisterLevelResources()
    {
        LevelResource("egg", EggPrefab);
        LevelResource("water_level", () => FxSprite("water_level", "fx", "water"));
        LevelResource("water_drops", () =>
        {
            GameObject go = FxSprite("water_drops", "fx", "rain");
            // The rain particles loop, so the effect keeps raining for as long as the object
            // lives.
            Particles(go, true).loop = true;
            Sprite("drop", go.transform, "fx", "drop", 0f, 300f);   // a drop up the rain's line: its place shows the tilt
            return go;
        });
        LevelResource("bubble", () => FxSprite("bubble", "fx", "bubble"));
        LevelResource("shine", () => FxSprite("shine", "fx", "shine"));
        LevelResource("thunder", () => FxSprite("thunder", "fx", "thunder"));
        LevelResource("getcandy", () =>
        {
            GameObject go = FxSprite("getcandy", "gui", "candy_panel");
            GetCandy g = go.AddComponent<GetCandy>();
            Set(g, "_lblCandy", Label("candy", go.transform, "", 0f, 20f));
            Set(g, "_lblTime", Label("time", go.transform, "", 0f, -20f));
            return go;
        });
        LevelResource("Achivment", () =>
        {
            GameObject go = FxSprite("Achivment", "gui", "achievement_panel");
            Label("text", go.transform);
            return go;
        });
        LevelResource("puk", () =>
        {
            GameObject go = Obj("puk");
            Particles(go, false, 0.5f);
            return go;
        });
        LevelResource("pill_eyes", () => FxSprite("pill_eyes", "fx", "pill_eyes"));
        LevelResource("rainbow", () =>
        {
            GameObject go = FxSprite("rainbow", "fx", "rainbow");
            go.AddComponent<Rainbow>();
            return go;
        });
        LevelResource("magic_Eyes", () => FxSprite("magic_Eyes", "fx", "magic_eyes"));
        LevelResource("smoke", () =>
        {
            GameObject go = FxSprite("smoke", "fx", "smoke");
            Anim(go, null, Clip("smoke_hide", 0.5f));
            return go;
        });
        LevelResource("Clouds", () => FxSprite("Clouds", "level_bg", "clouds"));
        LevelResource("Money&Stars2", () =>
        {
            GameObject go = Obj("Money&Stars2");
            Particles(go, true).loop = true;
            return go;
        });
    }

    // The egg of level 1: five taps break it, Cheburek comes out, talks, then the level starts.
    static GameObject EggPrefab()
    {
        // The egg root stands at y -300, 100 above Cheburek's line at y -400.
        GameObject root = Obj("egg", null, 0f, -300f);
        GameObject egg = FxSprite("shell", "egg", "egg");
        // With worldPositionStays false the shell keeps its local position, so it sits at the
        // root's origin.
        egg.transform.SetParent(root.transform, false);
        Animation eggAnim = Anim(egg, null, Clip("egg_shake", 0.3f), Clip("egg_break", 0.5f));
        // clips[1] is the second clip in the component's list. With playAutomatically off nothing
        // runs on spawn; EggBreaker gets the component and can start clips itself.
        eggAnim.clip = eggAnim.clips[1];
        eggAnim.playAutomatically = false;
        GameObject frames = Sprite("frames", root.transform, "egg", "egg").gameObject;
        exSpriteAnimation eggFrames = Add<exSpriteAnimation>(frames);
        eggFrames.animations.Add(new exSpriteAnimClip("egg", 0.5f));
        // The frame-by-frame egg, the two shell halves, Cheburek and the talk bubble all start
        // hidden; only the shell and "feed me" show at first.
        frames.SetActive(false);
        GameObject[] parts = { Sprite("part1", root.transform, "egg", "egg_part1").gameObject, Sprite("part2", root.transform, "egg", "egg_part2").gameObject };
        foreach (GameObject p in parts) p.SetActive(false);
        GameObject cheb = Sprite("cheburek", root.transform, "char", "body").gameObject;
        exSpriteAnimation talk = Add<exSpriteAnimation>(Sprite("mouth", cheb.transform, "char", "mouth", 0f, -40f).gameObject);
        talk.animations.Add(new exSpriteAnimClip("char_talk", 1f));
        cheb.SetActive(false);
        exSprite feedMe = Sprite("feedMe", root.transform, "egg", "feed_me", 0f, 200f);
        exSprite talkSprite = Sprite("talk", root.transform, "egg", "talk", 0f, 150f);
        talkSprite.gameObject.SetActive(false);
        // EggBreaker gets a reference to every piece built above, the hidden ones included.
        EggBreaker b = root.AddComponent<EggBreaker>();
        Set(b, "_charTalk", talk);
        Set(b, "_cheburek", cheb);
        Set(b, "_egg", egg);
        Set(b, "_eggAnim", eggAnim);
        Set(b, "_eggAtlas", Atlas("egg"));
        Set(b, "_eggFrames", eggFrames);
        Set(b, "_eggParts", parts);
        Set(b, "_feedMe", feedMe);
        Set(b, "_talk", talkSprite);
        return root;
    }
}
