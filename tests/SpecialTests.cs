// J9-J13, J18: the egg level, the hand and the seagull, water, pills, magic taps and updates,
// survival and the end of a zone, from the start; and the rules they rest on (survival candy,
// survival stars and best time, the hats' effects, updates used up, the zone end's openings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpecialTests : IDisposable
{
    // Static state outlives a test's world: the hand's flags stay set when a round is left while
    // the hand holds Cheburek.
    public SpecialTests() { Dispose(); }
    /// <summary>
    /// Called by the constructor too, so a test starts with the flags cleared even after a test
    /// that failed.
    /// </summary>
    public void Dispose() { Game.isHandHolding = Game._isHand = false; }

    /// <summary>
    /// The ship hat bought, equipped and at level 1.
    /// </summary>
    const string Ship = "\"shipisBought\": 1, \"shipisEquipped\": 1, \"shiplevel\": 1";

    // Starts the host on prefs holding `json`, opens a zone and clicks a level's icon (0: the
    // zone's survival button); with `play`, taps, clicks play and waits out the countdown.
    static Play Enter(string json, string zone, int icon, bool play = true, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        // The braces are added here; an empty `json` gives an empty object.
        File.WriteAllText(path, "{" + json + "}");
        Play p = new Play(platform, path);
        p.Do("wait 0.5", "click Play", "click " + zone, icon > 0 ? "click icon#" + icon : "click survival(Clone)", "wait 1");
        if (play) p.Do("tap", "wait 0.5", "click play", "wait 5");
        return p;
    }

    static Game Game { get { return Host.Find("Game").GetComponent<Game>(); } }
    static bool Has(string path) { return Host.Find(path) != null; }
    static string Text(string path) { return Host.Find(path).GetComponent<exSpriteFont>().text; }
    static List<FlyingFood> Foods() { return World.Live().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<FlyingFood>()).Where(f => f != null).ToList(); }

    // Runs frames until `done` (at most some seconds); false when it never came.
    static bool Until(Func<bool> done, float seconds = 10f) { for (int i = 0; i < seconds * 30 && !done(); i++) World.Step(); return done(); }

    // Waits for a flying food `wanted` picks and puts Cheburek where it lands: its x and y go
    // linearly from (x0, -200) to (x, -400).
    static FlyingFood Meet(Func<FlyingFood, bool> wanted)
    {
        FlyingFood f = null;
        Assert.True(Until(() => (f = Foods().FirstOrDefault(wanted)) != null, 60f));
        World.Step();   // a new one stays a frame where it starts
        Vector3 a = f.transform.position;
        World.Step();
        Vector3 b = f.transform.position;
        // Extends the line through the last two positions to y = -400: from a = (10, -210) to b =
        // (20, -220), x = 20 + (10 / -10) * (-180) = 200.
        Cheburek.Instance.transform.position = new Vector3(b.x + (b.x - a.x) / (b.y - a.y) * (-400f - b.y), -400f, 0f);
        return f;
    }

    static void Press(GameObject go) { Input.QueuePointer(true, Vector3.zero, true, go); Input.QueuePointer(false, Vector3.zero, true, go); World.Run(2 * World.FrameStep); }

    // Waits for a tip, and closes it once its show clip is over.
    static void Back(Play p, string tip) { Assert.True(Until(() => Has(tip + "(Clone)"))); p.Do("wait 0.6", "click tipBack", "wait 0.6"); }

    // A survival round of zone 1 (with the ship hat the hand lets go at once) that can't be lost
    // (Game's `immortal` switch) until Lose empties the bar; its candy tip counts as seen.
    static Play Survival()
    {
        Play p = Enter("\"Surv0Buy\": 1, " + Ship, "zone1", 0);
        Content.Set(Game, "immortal", true);
        // Marked as seen, the candy tip doesn't come to freeze the round.
        Stats.instance.SetTipShown(TipType.t10);
        return p;
    }

    static string Lose(Play p)
    {
        Content.Set(Game, "immortal", false);
        // Taking 50 off always empties the bar, which now ends the round.
        Game.SetScore(Game.score, -50f);
        return p.Do("wait 1.5", "look PopupFinishLevel");
    }

    [Fact]
    public void J9_TheEggBreaksCheburekTalksTheAppleFallsThenTheLevelStarts()
    {
        using (var p = Enter("", "zone1", 1, false))
        {
            Back(p, "tip_t7");   // through "comix": the egg and its tip
            Assert.True(Application.loadedLevelName == "test" && Has("egg(Clone)"));
            p.Do("tap", "tap", "tap");
            Assert.False(Has("egg(Clone)/cheburek"));
            string o = p.Do("tap", "tap", "wait 0.6", "look egg(Clone)");   // five taps break it
            foreach (string s in new[] { "shell [egg] (hidden)", "part1", "cheburek [body]", "playing char_talk" }) Assert.Contains(s, o);
            Back(p, "tip_t8");
            Assert.True(!Has("egg(Clone)") && Has("Player/Cheburek"));
            Assert.True(Until(() => Has("food_Apple")));   // the tutorial's apple, then its tip
            Back(p, "tip_t1");
            p.Do("wait 4");
            Assert.True(Host.Find("PopupTarget").transform.localScale.x > 0.5f && Text("PopupTarget/level") == "級別 1-1");
            p.Do("click play", "wait 6");
            Assert.NotEmpty(Foods());
        }
    }

    [Fact]
    public void J10_TheHandCatchesCheburekDrainsTheBarAndThreeTapsFreeHim()
    {
        using (var p = Enter("\"LevelIsOpen2\": 1", "zone1", 3))
        {
            Assert.True(Has("hand(Clone)") && Has("tip_t5(Clone)"));   // level 3's hand comes at once; its tip
            Cheburek.Instance.transform.position = new Vector3(Host.Find("hand(Clone)").transform.position.x, -400f, 0f);
            Back(p, "tip_t5");
            Back(p, "tip_t6");   // caught: the tip tells what to do
            Assert.True(Game.isHandHolding && !Cheburek.Instance.enabled);
            float bar = Game.CurrentBar;
            p.Do("wait 2");
            // Two seconds drain at least 1.5 of the bar.
            Assert.True(Game.CurrentBar <= bar - 1.5f);   // 7.5% of 20 a second
            p.Do("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3");
            Assert.True(Cheburek.Instance.enabled && PlayerPrefs.GetInt("不能碰这个") == 1);
            p.Do("wait 1");   // the hand goes up
            Assert.False(Game.isHandHolding);
        }
    }

    [Fact]
    public void J11_TheWaterRisesTheRainTiltsAndTheFloodEndsTheLevel()
    {
        // Android, so "tilt" moves Cheburek and the rain.
        using (var p = Enter("\"LevelIsOpen11\": 1", "zone1", 12, true, RuntimePlatform.Android))
        {
            Transform water = Host.Find("water_level(Clone)").transform, drop = Host.Find("water_drops(Clone)/drop").transform;
            float y = water.position.y;
            p.Do("tilt 0.3", "wait 1");
            Assert.True(Cheburek.Instance.transform.position.x > 0f && drop.position.x > 100f);   // the rain turns 30°
            p.Do("tilt 0", "wait 1");
            Assert.InRange(drop.position.x, -10f, 10f);
            p.Do("wait 40");
            Assert.True(water.position.y > y + 80f);
            p.Do("wait 49.5");   // level 12's round: 90 s
            Assert.True(water.position.y > -480f);
            Assert.Contains("title \"失败!\"", p.Do("wait 2.5", "look PopupFinishLevel"));
        }
    }

    [Fact]
    public void J12_APillRainsStarsAndARainbowThenBombsAndATapMakesAFoodVanish()
    {
        using (var p = Enter("\"LevelIsOpen4\": 1", "zone1", 5))
        {
            Back(p, "tip_t9");   // level 5's first food is a pill, and its tip
            FlyingFood pill = Meet(f => f.name == "food_Med");
            Assert.True(Until(() => Has("rainbow(Clone)"), 3f) && Has("Cheburek/body/pill_eyes(Clone)"));
            Assert.All(Foods().Where(f => f != pill), f => Assert.StartsWith("food_tablet", f.name));
            p.Do("wait 6.6");
            Assert.True(!Has("rainbow(Clone)") && Foods().Any(f => f.name == "food_Bomb"));
            p.Do("wait 3");
            FlyingFood food = null;
            Assert.True(Until(() => (food = Foods().FirstOrDefault(f => f.transform.position.z < -1200f)) != null));   // early in its flight
            Game.CurrentBar = 3f;   // 15%: too little for magic
            Press(food.gameObject);
            Assert.False(Has("magic_Eyes(Clone)"));
            Game.CurrentBar = 20f;
            Press(food.gameObject);
            Assert.True(Has("Cheburek/body/eyes/magic_Eyes(Clone)"));
            // A food tapped with enough bar vanishes within 0.6 s.
            Assert.True(Until(() => !food.gameObject.activeSelf, 0.6f));
            Assert.True(Until(() => food.gameObject.activeSelf && food.transform.position.z < -1200f, 30f));   // the pool flies it again
            Game.CurrentBar = 20f;
            Press(food.gameObject);
            Assert.True(food.transform.Find("magic").GetComponent<Renderer>().enabled);
        }
    }

    [Fact]
    public void EatenUpdatesActAndTheirCountsGoDown()
    {
        string[] names = { "life", "slow", "light", "umbrella" };   // the umbrella's bubble holds the others back
        using (var p = Enter("\"LevelIsOpen5\": 1, " + string.Join(", ", names.Select(n => "\"" + n + "isBought\": 1, \"" + n + "count\": 10")), "zone1", 6))
        {
            FlyingFood._randomOffset = -97f;   // every roll under 3: each new food is an equipped update
            foreach (string n in names)
            {
                UpdatesHolder u = Stats.instance.updates.Find(h => h.name == n);
                // Only one update is equipped at a time, so each new food is that one.
                Stats.instance.updates.ForEach(h => h.Equipped = h == u);
                Meet(f => f.name == n);
                // Eating an update uses one of its 10.
                Assert.True(Until(() => u.Count == 9));
                World.Step();
                if (n == "life")
                {
                    Game.SetScore(Game.score, -50f);   // an empty bar takes the life instead of the round
                    p.Do("wait 2.5");
                    Assert.True(Cheburek.Instance.lives == 0 && Game.CurrentBar == 20f && !Has("PopupFinishLevel"));
                }
                if (n == "slow") Assert.Equal(0.5f, Time.timeScale);
                if (n == "light")
                {
                    Assert.True(Has("Cheburek/body/shine(Clone)"));
                    FlyingFood._randomOffset = 0f;   // bad food again, for the thunder to strike
                    var launched = new Dictionary<FlyingFood, float>();
                    var flown = new List<float>();   // how long each struck food had flown in its flight
                    List<FlyingFood> last = Foods();
                    // 300 frames, ten seconds of watching.
                    for (int i = 0; i < 300; i++, World.Step())
                    {
                        List<FlyingFood> now = Foods();
                        foreach (FlyingFood f in now.Except(last)) launched[f] = Time.time;
                        foreach (FlyingFood f in now.Where(f => launched.ContainsKey(f) && f.transform.Find("magic").gameObject.activeSelf)) { flown.Add(Time.time - launched[f]); launched.Remove(f); }
                        last = now;
                    }
                    Assert.NotEmpty(flown);
                    // The thunder strikes only foods that have flown more than a second.
                    Assert.All(flown, t => Assert.True(t > 1f));
                    FlyingFood._randomOffset = -97f;
                }
                if (n == "umbrella") Assert.True(Has("Cheburek/body/bubble(Clone)"));
            }
        }
    }

    [Fact]
    public void HatsShipFreesFromTheSeagullKrugFloatsShapkaTurnsBadFoodGood()
    {
        using (var p = Enter("\"buyZone2\": 1, \"LevelIsOpen18\": 1, " + Ship, "zone2", 3))
        {
            p.Do("down Z", "up Z");   // the seagull attacks at once
            int held = 0;
            for (int i = 0; i < 90; i++, World.Step()) if (Game.isHandHolding) held++;
            Assert.InRange(held, 1, 4);   // caught, let go after 0.1 s
        }
        using (var p = Enter("\"LevelIsOpen11\": 1, \"krugisBought\": 1, \"krugisEquipped\": 1", "zone1", 12, false))
        {
            Content.Set(Game, "ROUND_TIME", 5f);
            p.Do("tap", "wait 0.5", "click play", "wait 10");
            Assert.True(Cheburek.Instance.transform.localPosition.y > -130f && !Has("PopupFinishLevel"));
        }
        using (var p = Enter("\"LevelIsOpen5\": 1, \"shapkaisBought\": 1, \"shapkaisEquipped\": 1, \"shapkalevel\": 1", "zone1", 6))
        {
            p.Do("wait 8");   // the pooled foods have all started (a Start restarts the hat's cooldown)
            FlyingFood bad = null;
            // Only a bad food between z -1600 and -700 is picked for the tap.
            Assert.True(Until(() => (bad = Foods().FirstOrDefault(f => f.foodType == FoodType.BAD && f.transform.position.z > -1600f && f.transform.position.z < -700f)) != null, 30f));
            Press(bad.gameObject);
            p.Do("wait 0.3");
            // The tapped bad food becomes a good one from level 6's list of good foods.
            Assert.True(bad != null && bad.foodType == FoodType.GOOD && Stats.instance.levelsConfig[5].itemsGoodRandoms.Any(r => bad.name == "food_" + r.name));
        }
    }

    [Fact]
    public void J13_SurvivalClimbsEvery40SecondsPaysCandyAndSavesItsResult()
    {
        using (var p = Survival())
        {
            Assert.True(Stats.instance.currentZone == "surv" && Stats.instance.currentLevel == 4);
            Assert.Matches("^00:0[0-9]$", Text("Timer"));
            p.Do("wait 37");   // 40 s from the round's start (before the countdown)
            Assert.Equal(5, Stats.instance.currentLevel);
            p.Do("wait 5");    // the clock (from "go") passes 40 s: the next food is faster
            // After 40 s the food is 10% faster.
            Assert.Equal(1.1f, FlyingFood.moveSpeed, 3);
            GameController._currentTime = 180f;
            p.Do("wait 0.5");
            Assert.Equal(new[] { "+10", "03:00" }, new[] { Text("getcandy(Clone)/candy"), Text("getcandy(Clone)/time") });
            // 10 candy from the popup plus those eaten.
            Assert.Equal(10 + Game.candyCollect, PlayerPrefs.GetInt("money"));   // the popup's and the candy eaten
            string o = Lose(p);
            foreach (string s in new[] { "title \"生存\"", "time \"03:0", "candy \"+" + (10 + Game.candyCollect) + "\"" }) Assert.Contains(s, o);
            Assert.True(PlayerPrefs.GetInt("SurvTime0") >= 180 && PlayerPrefs.GetInt("ScoreSurv0") == Game.score && PlayerPrefs.GetInt("SurvStar0") == 1);
        }
    }

    [Fact]
    public void SurvivalCandyComesAtItsTimeLines()
    {
        using (var p = Survival())
        {
            // minutes -> candy: 3 -> 10, 5 -> 20, 7 -> 30, 10 -> 40, then 10 more each minute
            foreach (int[] l in new[] { new[] { 2, 0 }, new[] { 3, 10 }, new[] { 5, 20 }, new[] { 7, 30 }, new[] { 9, 0 }, new[] { 10, 40 }, new[] { 11, 50 }, new[] { 12, 60 } })
            {
                int money = PlayerPrefs.GetInt("money") - Game.candyCollect;   // less the candy eaten
                // One second past each minute line, so the award has come.
                GameController._currentTime = l[0] * 60f + 1f;
                p.Do("wait 0.2");
                Assert.Equal(l[1], PlayerPrefs.GetInt("money") - Game.candyCollect - money);
                if (l[1] > 0) Assert.Equal("+" + l[1], Text("getcandy(Clone)/candy"));
                p.Do("wait 2");
            }
            GameController._currentTime = 30 * 60f;   // past the last time line (21 minutes) the award stops growing
            p.Do("wait 2");
            int awarded = Game.candyAwarded;
            p.Do("wait 1");
            Assert.Equal(awarded, Game.candyAwarded);
        }
    }

    [Fact]
    public void SurvivalKeepsTheBestTimeScoreAndStars()
    {
        using (var p = Survival())
        {
            int best = 0;
            // time reached (s) -> best time, stars shown, stars kept
            foreach (int[] r in new[] { new[] { 310, 310, 2, 2 }, new[] { 100, 310, 0, 2 }, new[] { 430, 430, 3, 3 } })
            {
                // A time of 310 s shows 2 stars, 430 s three; 100 s shows none but the saved 2
                // stars and 310 s stay.
                GameController._currentTime = r[0];
                Content.Set(Game, "_score", 1000 + r[0]);
                string o = Lose(p);
                best = Math.Max(best, Game.score);
                Assert.Equal(r[2], o.Split('\n').Count(l => l.Contains("[star_full]")));
                // The time may run up to 2 s on during Lose's wait.
                Assert.InRange(PlayerPrefs.GetInt("SurvTime0"), r[1], r[1] + 2);
                Assert.Equal(new[] { r[3], best }, new[] { "SurvStar0", "ScoreSurv0" }.Select(k => PlayerPrefs.GetInt(k)));
                p.Do("click restart", "wait 1.5", "click play", "wait 6");
                // The restart brings a new round, so the switch is set again.
                Content.Set(Game, "immortal", true);
            }
        }
    }

    [Fact]
    public void J18_WinningTheZoneShowsZoneUnlockedWhoseSurvivalButtonStartsSurvival()
    {
        using (var p = Enter("\"LevelIsOpen15\": 1", "zone1", 16))
        {
            // Winning level 16 with W shows that zone 2 is open.
            Assert.Contains("text \"Zone 2 unlocked!\"", p.Do("down W", "up W", "wait 2", "look ZoneUnlocked(Clone)"));
            Assert.Equal(Vector3.one, Host.Find("ZoneUnlocked(Clone)").transform.localScale);
            p.Do("click ZoneUnlocked(Clone)/survival", "wait 1", "tap", "wait 0.5");
            Assert.True(Stats.instance.currentZone == "surv" && Text("PopupTarget/level") == "生存");
        }
    }

    [Fact]
    public void TheZoneEndOpensZone2AndTheZoneSurvival()
    {
        using (var p = Enter("\"LevelIsOpen15\": 1", "zone1", 16))
        {
            p.Do("down W", "up W", "wait 2", "click zone2", "wait 0.5");
            // "buyZone2" and "Surv0Buy" are saved by the zone's end even when the popup is left
            // through zone 2.
            Assert.True(!Has("ZoneUnlocked(Clone)") && !Has("PopupFinishLevel/next") && PlayerPrefs.GetInt("buyZone2") == 1 && PlayerPrefs.GetInt("Surv0Buy") == 1);
            p.Do("click menu", "wait 1");   // back on zone 1's levels
            Assert.True(Has("levels/survival(Clone)"));
            Assert.DoesNotContain("lock", p.Do("click back", "wait 0.5", "look zone2"));
        }
    }
}
