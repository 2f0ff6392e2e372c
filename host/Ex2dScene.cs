// The "ex2d" scene: the scripts no scene of the game places (the ex2D test scripts, ScoreCounter,
// Test, example, TouchController with Food and ResourceManager, FoodMessage, ItemHat,
// ProVersionSplash, ActiveChild). The camera sits at the origin: a screen point is world + (320, 480).
using UnityEngine;

public static partial class Content
{
    static partial void RegisterEx2d()
    {
        GameObject mover = World.Prefab(() =>
        {
            GameObject go = Obj("Mover");
            Sprite(go, "ex2d", "mover");
            Set(go.AddComponent<Mover>(), "speed", 100f);
            return go;
        });
        GameObject effect = World.Prefab(() =>
        {
            GameObject go = Obj("foodEffect");
            Particles(go, true, 0.5f).startLifetime = 0.5f;
            go.AddComponent<EmitterAutoDestruction>();
            return go;
        });
        World.RegisterScene("ex2d", () => BuildEx2d(mover, effect));
    }

    static void BuildEx2d(GameObject mover, GameObject effect)
    {
        GameObject cam = Obj("MainCamera", null, 0f, 0f, -10f);
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();

        // A tap spawns a pooled Mover, which goes back to the pool after 2 s.
        Set(Obj("Spawner").AddComponent<Spawner>(), "caches", new[] { new ObjectCache { prefab = mover, cacheSize = 2 } });
        Set(Obj("gameTest").AddComponent<GameTest>(), "hh", mover);

        // A vertical drag scrolls the target, kept within y 40..716.
        GameObject target = Obj("target", null, 0f, 300f);
        Set(Obj("moover").AddComponent<Moover>(), "target", target.transform);

        Obj("screenshot").AddComponent<TakeScreenshot>();
        Set(Obj("scoreCounter").AddComponent<ScoreCounter>(), "_label", Label("score", null, "0", 0f, 400f));
        Obj("test").AddComponent<Test>();

        GameObject hat = Sprite("hat", null, "ex2d", "shapka", 0f, -100f).gameObject;
        example ex = hat.AddComponent<example>();
        ex.MaxSpeed = 200f;
        ex.Acceleration = ex.Deceleration = 300f;

        // Touch-dragged food (Android): flies to the top unless dragged; the effect spawns where it ends.
        Set(Obj("touchController").AddComponent<TouchController>(), "_camera", camera);
        Set(Obj("resourceManager").AddComponent<ResourceManager>(), "_effectFoodAnnihilationPrefab", effect);
        exSprite foodSprite = Sprite("food", null, "food", "apple", -200f, -300f);
        Box(foodSprite.gameObject, 100f, 100f);
        Food food = foodSprite.gameObject.AddComponent<Food>();
        Set(food, "_sprite", foodSprite);
        Set(food, "_atlases", new[] { Atlas("food", "apple", "banana") });

        Set(Label("foodMessage", null, "yummy", 0f, 200f).gameObject.AddComponent<FoodMessage>(), "_foodType", FoodType.GOOD);

        GameObject item = Obj("itemHat", null, 200f, -200f);
        Atlas("gui", "BLUE-BTN", "Yellow-BTN");
        ItemHat itemHat = item.AddComponent<ItemHat>();
        Set(itemHat, "button", Button("buy", item.transform, 0f, 0f, "BLUE-BTN"));
        Set(itemHat, "candy", Sprite("candy", item.transform, "gui", "candy", -30f, 0f));
        Set(itemHat, "font", Label("price", item.transform, "300", 10f, 0f));
        Set(itemHat, "price", 300);

        GameObject splash = Sprite("splash", null, "ex2d", "pro_version", 0f, 100f).gameObject;
        splash.transform.localScale = Vector3.one * 0.5f;
        ProVersionSplash pro = splash.AddComponent<ProVersionSplash>();
        pro.closeBtn = ScaleBtn("close", splash.transform, 120f, 120f);
        pro.appstoreBtn = ScaleBtn("appstore", splash.transform, 0f, -80f);

        GameObject active = Obj("activeChild");
        Obj("child", active.transform).SetActive(false);
        active.AddComponent<ActiveChild>();
    }

    static ScaleButton ScaleBtn(string name, Transform parent, float x, float y)
    {
        GameObject go = Sprite(name, parent, "gui", "btn_" + name, x, y).gameObject;
        Box(go, 100f, 60f);
        return go.AddComponent<ScaleButton>();
    }
}
