// The "test" scene (a level) and the "comix" scene (the comic before level 1).
// Layout: a flying food ends at (x, -400, 0); Cheburek's parent stands at y -215 and Game puts him
// at local y -185, so he eats what lands within 75 of him.
using UnityEngine;

public static partial class Content
{
    /// <summary>
    /// Prefabs are registered before the resources and the scenes, because the scene builders read
    /// the prefab fields that step sets.
    /// </summary>
    static partial void RegisterLevel()
    {
        RegisterLevelPrefabs();
        RegisterLevelResources();
        // Each scene is registered with its builder, under the keys "test" and "comix".
        World.RegisterScene("test", BuildLevel);
        World.RegisterScene("comix", BuildComix);
    }

    static void BuildComix()
    {
        // The MainCamera tag is what Unity's Camera.main looks for. At z -1000 the camera stands
        // in front of everything built at z 0 and of the popups at -100 to -300.
        Add<Camera>(Obj("MainCamera", null, 0f, 0f, -1000f)).tag = "MainCamera";
        Sprite("comix", null, "comix", "comix_page");
        exSpriteFont tap = Label("TapToStart", null, "Tap to start", 0f, -400f);
        // The looping blink clip plays on the label and is also handed to TapToStart as
        // _animation, so both refer to one clip.
        AnimationClip blink = Clip("tap_blink", 1f);
        blink.loop = true;
        Anim(tap.gameObject, null, blink);
        Set(tap.gameObject.AddComponent<TapToStart>(), "_animation", blink);
        // The levelName "test" makes the comic lead into the level scene.
        Add<LoadingScreen>(Obj("LoadingScreen")).levelName = "test";
    }

    static void BuildLevel()
    {
        Add<Camera>(Obj("MainCamera", null, 0f, 0f, -1000f)).tag = "MainCamera";
        // A second camera at the same spot is tagged FoodCamera; Unity throws if that tag is not
        // defined in the project.
        Add<Camera>(Obj("FoodCamera", null, 0f, 0f, -1000f)).tag = "FoodCamera";
        // the backgrounds ChangeZones dresses are Cheburek's parallax: roots, so that he moves them within +-40 and +-22
        exSprite bg = Sprite("bg", null, "level_bg", "bg", 0f, 0f);
        // The foreground sits 300 below the background, and both stay roots, as the comment above
        // requires.
        exSprite fg = Sprite("fg", null, "level_bg", "fg", 0f, -300f);
        GameObject foodBack = Sprite("foodBack", null, "level_bg", "food_back").gameObject;
        // foodBack starts inactive; Game receives it below as _foodBack.
        foodBack.SetActive(false);
        ChangeZones zones = Add<ChangeZones>(Obj("ChangeZones"));
        // The atlas holds both background pairs, "bg"/"fg" and "bg2"/"fg2", so ChangeZones can set
        // either pair's frames on the two sprites it holds.
        Set(zones, "atlas", Atlas("level_bg", "bg", "fg", "bg2", "fg2"));
        Set(zones, "bg", bg);
        Set(zones, "bg2", fg);

        // The bg and fg transforms go to Cheburek as his parallax targets.
        Cheburek cheburek = BuildCheburek(bg.transform, fg.transform);
        // The countdown starts hidden on "counter3"; its frames are in the atlas Game gets below.
        GameObject countdown = Sprite("countdown", null, "countdown", "counter3", 0f, 100f).gameObject;
        Anim(countdown, null, Clip("counter", 0.5f));
        countdown.SetActive(false);

        // Game, GameController and ArrowControl begin as empty objects that the Set calls then
        // fill. The arrow bar stands at y -400, on Cheburek's line.
        Game game = Add<Game>(Obj("Game"));
        GameController gc = Add<GameController>(Obj("GameController"));
        ArrowControl arrows = Add<ArrowControl>(Obj("ArrowControl", null, 0f, -400f));
        Set(arrows, "_cheburek", cheburek);
        Set(arrows, "_leftArrow", Set(ScaleButtonObj("left", arrows.transform, -250f), "ControlButton", true));   // the arrows make no tap sound
        Set(arrows, "_rightArrow", Set(ScaleButtonObj("right", arrows.transform, 250f), "ControlButton", true));

        PopupTarget target = BuildPopupTarget(game);
        PopupPause pause = BuildPopupPause(game);
        PopupFinishLevel finish = BuildPopupFinish(game);
        // The shop and the finish popup point at each other, so both links can only be set after
        // both exist.
        PopupShop shop = BuildShop(null, true);
        Set(shop, "finish", finish.gameObject);
        Set(finish, "_popupShop", shop);

        // The timer sits at y 430, just under the HUD row at 440. Its font is added to the same
        // object and stored in ff.
        Timer timer = Add<Timer>(Obj("Timer", null, 0f, 430f));
        timer.ff = Add<exSpriteFont>(timer.gameObject);
        // Each entry of Tips becomes its GameObject in the holder's array, in the same order.
        Set(Add<TipPrefabHolder>(Obj("TipPrefabHolder")), "tips", Tips.ConvertAll(t => t.gameObject).ToArray());
        // The Spawner pools 4 flies and 4 flying foods, made from the prefabs registered earlier.
        Set(Add<Spawner>(Obj("Spawner")), "caches", new[] { new ObjectCache { prefab = _flyPrefab, cacheSize = 4 },
            new ObjectCache { prefab = _flyingFoodPrefab, cacheSize = 4 } });

        Set(game, "_isSurvival", false);
        // The curve has two keyframes with zero tangents: -750 at time 0 and -520 at time 1. At
        // time 0.5 it gives -635, since the smooth step there is exactly halfway.
        Set(game, "_animCurve", new AnimationCurve(new Keyframe(0f, -750f), new Keyframe(1f, -520f)));
        Set(game, "_arrowControl", arrows.gameObject);
        Set(game, "_cheburek", cheburek.transform);
        Set(game, "_cheburekBody", cheburek.GetBody());
        // BuildCheburek sets _eyes to a GameObject, so the cast holds. Game stores that object's
        // transform.
        Set(game, "_cheburekEyes", ((GameObject)Get(cheburek, "_eyes")).transform);
        Set(game, "_cheburekPlayer", cheburek);
        Set(game, "_countdown", countdown.GetComponent<exSprite>());
        Set(game, "_countdownAtlas", Atlas("countdown", "counter1", "counter2", "counter3", "go"));
        Set(game, "_flyingFoodPrefab", _flyingFoodPrefab);
        Set(game, "_foodBack", foodBack);
        Set(game, "_handAtlas", Atlas("hand", "HAND1", "HAND2"));
        Set(game, "_handPrefab", _handPrefab);
        Set(game, "_chaikaPrefab", _chaikaPrefab);
        // The mouth foreground and the open/close animation handed to Game are the same objects
        // Cheburek holds.
        Set(game, "_mouthFg", Get(cheburek, "_mouthForeground"));
        Set(game, "_openMouth", Get(cheburek, "_openCloseAnim"));
        Set(game, "_popupTarget", target);
        // Game gets the Task component on the menu prefab itself, not a spawned copy.
        Set(game, "_taskMenuPrefab", _taskMenuPrefab.GetComponent<Task>());
        Set(game, "pauseMenu", pause);

        // The HUD is built last because it needs the game and all three popups.
        BuildHud(gc, game, target, pause, finish);
    }

    // Cheburek under his parent at y -215: body (the rotator) with eyes, mouth animation (CharAnim
    // hides the mouth's foreground on its clips' events), mouth foreground and eating animation.
    static Cheburek BuildCheburek(Transform parallaxBg, Transform parallaxJunk)
    {
        // His world y adds up to -215 + -185 = -400, so his origin sits exactly on the y where
        // flying food ends.
        GameObject parent = Obj("Player", null, 0f, -215f);
        GameObject go = Obj("Cheburek", parent.transform, 0f, -185f);
        AnimationClip walk = Clip("walk", 0.5f);
        walk.loop = true;
        // One Animation holds both the looping walk and the swallow clip. Walk is the default, but
        // nothing plays until code starts it.
        Animation anim = Anim(go, null, walk, Clip("swallow", 0.5f));
        anim.clip = walk;
        anim.playAutomatically = false;
        // The body sits 100 up from Cheburek's origin. The eyes and mouth parts hang off the body,
        // so they move with the rotator.
        GameObject body = Sprite("body", go.transform, "char", "body", 0f, 100f).gameObject;
        GameObject eyes = Obj("eyes", body.transform, 0f, 60f, -12f);
        exSprite open = Sprite("eyesOpen", eyes.transform, "char", "eyes_open");
        exSprite closed = Sprite("eyesClosed", eyes.transform, "char", "eyes_closed");
        // The closed-eyes sprite starts fully transparent, so only the open eyes show at first;
        // Blink holds both sprites.
        closed.color = new Color(1f, 1f, 1f, 0f);
        GameObject fg = Sprite("mouthFg", body.transform, "char", "mouth_fg", 0f, -40f).gameObject;
        GameObject mouth = Sprite("mouth", body.transform, "char", "mouth", 0f, -40f).gameObject;
        exSpriteAnimation openClose = Add<exSpriteAnimation>(mouth);
        // Each clip fires "ShowFg" at time 0, so CharAnim on the same object is called at the
        // start of every open, close and bite clip.
        openClose.animations.Add(new exSpriteAnimClip("char_open", 0.5f).AddEvent(0f, "ShowFg"));
        openClose.animations.Add(new exSpriteAnimClip("char_close", 0.5f).AddEvent(0f, "ShowFg"));
        openClose.animations.Add(new exSpriteAnimClip("char_bite", 0.3f).AddEvent(0f, "ShowFg"));
        Set(mouth.AddComponent<CharAnim>(), "_foreground", fg);
        GameObject eat = Sprite("eat", body.transform, "char", "mouth_eat", 0f, -40f).gameObject;
        exSpriteAnimation eatAnim = Add<exSpriteAnimation>(eat);
        // The eating clip is both the default and the only entry.
        eatAnim.defaultAnimation = new exSpriteAnimClip("char_eat", 0.4f);
        eatAnim.animations.Add(eatAnim.defaultAnimation);

        Cheburek c = go.AddComponent<Cheburek>();
        Blink blink = go.AddComponent<Blink>();
        Set(blink, "_frameOpened", open);
        Set(blink, "_frameClosed", closed);
        // _body and _rotator get the same transform, and _swallow and _walk below both get the one
        // Animation.
        Set(c, "_body", body.transform);
        Set(c, "_rotator", body.transform);
        Set(c, "_eyes", eyes);
        Set(c, "_cheburekEat", eatAnim);
        Set(c, "_openCloseAnim", openClose);
        Set(c, "_mouthForeground", fg);
        Set(c, "_flyPrefab", _flyPrefab);
        Set(c, "_spitPrefab", _spitPrefab);
        Set(c, "_parallaxBackground", parallaxBg);
        Set(c, "_parallaxJunk", parallaxJunk);
        Set(c, "_swallow", anim);
        Set(c, "_walk", anim);
        go.SetActive(false); // Game.Start shows him (or the egg does, on level 1)
        return c;
    }

    // Score, status bar, clock, pause button and combo group, wired into GameController.
    static void BuildHud(GameController gc, Game game, PopupTarget target, PopupPause pause, PopupFinishLevel finish)
    {
        Transform hud = gc.transform;
        exAtlas barAtlas = Atlas("hud", "progress_bar", "progress_bar_good", "progress_bar_bad");
        // The clipper stands at x -165 and the bar inside it at local 165, so the bar's center
        // lands at x 0 of the HUD while the clipper can crop it.
        exSoftClip clip = Add<exSoftClip>(Obj("bar", hud, -165f, 440f));
        exSprite bar = Sprite("progress", clip.transform, "hud", "progress_bar", 165f);
        GameObject clock = Sprite("clock", hud, "hud", "clock", 250f, 440f).gameObject;
        Animation clockAnim = Anim(clock, null, Clip("clock_ring", 0.5f));
        // The arrow is a child of the clock at (250, 440), so it moves with the clock and its ring
        // clip.
        Transform arrow = Sprite("clockArrow", clock.transform, "hud", "clock_arrow").transform;
        GameObject combo = Obj("combo", hud, 0f, 250f);
        exSprite comboLabel = Sprite("comboLabel", combo.transform, "hud", "combo");
        exSpriteFont comboCount = Label("comboCount", combo.transform, "", 60f);
        ParticleSystem comboStars = Particles(Obj("comboStars", combo.transform), false);
        // The combo group starts hidden. It holds the label, the count at x 60 and the star
        // emitter.
        combo.SetActive(false);

        Set(gc, "_atlas", barAtlas);
        Set(gc, "_buttonPause", ScaleButtonObj("pause", hud, -270f, 440f));
        Set(gc, "_clock", clockAnim);
        Set(gc, "_clockArrow", arrow);
        Set(gc, "_comboGroup", combo);
        Set(gc, "_comboStarsEmitter", comboStars);
        Set(gc, "_counterCombo", comboCount);
        Set(gc, "_game", game);
        Set(gc, "_labelCombo", comboLabel);
        // The score label sits at y 400, under the row at y 440 that holds the pause button, the
        // bar and the clock.
        Set(gc, "_labelScore", Label("score", hud, "0", 0f, 400f));
        Set(gc, "_popupFinishLevel", finish);
        Set(gc, "_popupPause", pause);
        Set(gc, "_popupTarget", target);
        Set(gc, "_progressBar", bar);
        Set(gc, "_progressClipper", clip);
        Set(gc, "zoneFinishedPrefab", _zoneUnlockedPrefab);
        Set(gc, "_starSpawn", Particles(Obj("starSpawn", hud, 0f, 250f), false));
        // GameController and Game both get _isSurvival false, so both treat this scene as a normal
        // level.
        Set(gc, "_isSurvival", false);
    }

    // The level's goal: level label, the tasks (Task prefabs it places itself), best score, play.
    // It stands active but at scale 0 until a tap shows it.
    static PopupTarget BuildPopupTarget(Game game)
    {
        // z -100 puts this popup in front of the level and behind the pause (-200) and finish
        // (-300) popups.
        GameObject go = Obj("PopupTarget", null, 0f, 0f, -100f);
        go.transform.localScale = Vector3.zero;
        Sprite(go, "gui", "popup_target");
        PopupTarget p = go.AddComponent<PopupTarget>();
        GameObject panel = Obj("scorePanel", go.transform, 0f, -150f);
        Set(p, "_game", game);
        Set(p, "_level", Label("level", go.transform, "", 0f, 150f));
        Set(p, "_leveltarget", Label("target", go.transform, "", 0f, 60f));
        Set(p, "_play", ScaleButtonObj("play", go.transform, 0f, -250f));
        Set(p, "_scorePanel", panel);
        Set(p, "_taskPrefab", _taskPrefab.GetComponent<Task>());
        Set(p, "_taskMenuPrefab", _taskMenuPrefab.GetComponent<Task>());
        Set(p, "lblHighscore", Label("highscore", go.transform, "", 0f, -120f));
        Set(p, "lblSurvival", Label("survival", go.transform, "", 0f, 100f));
        Set(p, "panelLbl", Label("panelLabel", panel.transform, "Best"));
        Set(p, "panelMedal", Sprite("medal", panel.transform, "gui", "medal", -80f));
        Set(p, "panelScore", Label("panelScore", panel.transform, "0", 80f));
        // The popup moves its own transform.
        Set(p, "_moveTarget", go.transform);
        return p;
    }

    static Checkbox CheckboxObj(string name, Transform parent, float y)
    {
        // The box sits at x 80 and its label 160 to the left, so the text reads at x -80 of the
        // parent.
        GameObject go = Obj(name, parent, 80f, y);
        Sprite(go, "gui", "checkbox");
        Box(go, 60f, 60f);
        Label("label", go.transform, name, -160f);
        Checkbox c = go.AddComponent<Checkbox>();
        Set(c, "_atlas", Atlas("gui", "check_on", "check_off"));
        Set(c, "_overlay", Sprite("mark", go.transform, "gui", "check_on", 0f, 0f));
        // The on and off names match the two frames given to the atlas above.
        Set(c, "_textureOn", "check_on");
        Set(c, "_textureOff", "check_off");
        return c;
    }

    static PopupPause BuildPopupPause(Game game)
    {
        // The pause popup starts at y 860, above the top HUD row, and inactive. Its three
        // checkboxes stack 80 apart at y 150, 70 and -10.
        GameObject go = Obj("PopupPause", null, 0f, 860f, -200f);
        Sprite(go, "gui", "popup_pause");
        PopupPause p = go.AddComponent<PopupPause>();
        Set(p, "_game", game);
        Set(p, "_lblAchievements", Label("achievements", go.transform, "", 0f, 250f));
        Set(p, "_chkSound", CheckboxObj("sound", go.transform, 150f));
        Set(p, "_chkMusic", CheckboxObj("music", go.transform, 70f));
        Set(p, "_chkControls", CheckboxObj("controls", go.transform, -10f));
        Set(p, "_btnResume", ScaleButtonObj("resume", go.transform, 0f, -120f));
        Set(p, "_btnRestart", ScaleButtonObj("restart", go.transform, -120f, -250f));
        Set(p, "_btnMenu", ScaleButtonObj("menu", go.transform, 120f, -250f));
        Set(p, "_moveTarget", go.transform);
        go.SetActive(false);
        return p;
    }

    // The end of a level: title, score, stars, survival time and candy, buttons, and the
    // character (Cheburek3 with 4 clips for Space, HatToFinish wearing the equipped hat).
    static PopupFinishLevel BuildPopupFinish(Game game)
    {
        // Same start height as the pause popup, but at z -300, the nearest to the camera of the
        // three popups.
        GameObject go = Obj("PopupFinishLevel", null, 0f, 860f, -300f);
        Sprite(go, "gui", "popup_finish");
        PopupFinishLevel p = go.AddComponent<PopupFinishLevel>();
        Set(p, "_game", game);
        Set(p, "_lblTitle", Label("title", go.transform, "", 0f, 330f));
        Set(p, "_lblScore", Label("score", go.transform, "", 0f, 260f));
        Set(p, "_atlas", Atlas("gui", "star_full", "star_empty"));
        // Three stars stand at x -90, 0 and 90, the middle one 10 higher. All start on
        // "star_empty"; the atlas above also holds "star_full".
        Set(p, "_stars", new[] { Sprite("star1", go.transform, "gui", "star_empty", -90f, 190f),
            Sprite("star2", go.transform, "gui", "star_empty", 0f, 200f), Sprite("star3", go.transform, "gui", "star_empty", 90f, 190f) });
        GameObject surv = Obj("survivalPanel", go.transform, 0f, 120f);
        Set(p, "_survivalPanel", surv);
        Set(p, "_lblTime", Label("time", surv.transform, "", -80f));
        Set(p, "_lblCandy", Label("candy", surv.transform, "", 80f));
        // Four buttons stand 100 apart, from x -150 to x 150.
        Set(p, "_btnRestart", ScaleButtonObj("restart", go.transform, -150f, -300f));
        Set(p, "_btnMenu", ScaleButtonObj("menu", go.transform, -50f, -300f));
        Set(p, "_btnShop", ScaleButtonObj("shop", go.transform, 50f, -300f));
        Set(p, "_btnNext", ScaleButtonObj("next", go.transform, 150f, -300f));
        Set(p, "_moveTarget", go.transform);

        GameObject ch = Obj("Cheburek3", go.transform, 0f, -80f);
        GameObject body = Sprite("body", ch.transform, "char", "body").gameObject;
        body.AddComponent<HatToFinish>();
        GameObject eyes = Sprite("eyes", body.transform, "char", "eyes_open", 0f, 60f).gameObject;
        GameObject fg = Sprite("mouthFg", body.transform, "char", "mouth_fg", 0f, -40f).gameObject;
        exSpriteAnimation mouth = Add<exSpriteAnimation>(Sprite("mouth", body.transform, "char", "mouth", 0f, -40f).gameObject);
        // The four mouth clips are added with the same 0.5 value.
        foreach (string clip in new[] { "char_talk", "char_open", "char_close", "char_bite" }) mouth.animations.Add(new exSpriteAnimClip(clip, 0.5f));
        exSpriteAnimation eat = Add<exSpriteAnimation>(Sprite("eat", body.transform, "char", "mouth_eat", 0f, -40f).gameObject);
        eat.animations.Add(new exSpriteAnimClip("char_eat", 0.4f));
        // The 300 by 400 box goes on the character's root, not on the body.
        Box(ch, 300f, 400f);
        Cheburek3 c3 = ch.AddComponent<Cheburek3>();
        Set(c3, "_rotator", body.transform);
        Set(c3, "_eyes", eyes);
        Set(c3, "_mouthForeground", fg);
        Set(c3, "_openCloseAnim", mouth);
        Set(c3, "_cheburekEat", eat);
        // Both of Cheburek3's parallax targets point at its own root transform.
        Set(c3, "_parallaxBackground", ch.transform);
        Set(c3, "_parallaxJunk", ch.transform);
        return p;
    }
}
