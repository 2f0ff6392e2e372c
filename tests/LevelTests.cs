// J3-J8, J14: a level of the "test" scene from the start, and the rules they rest on (stars,
// saved results, combo, task completion, the bar's bounds, the Spawner's pools).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the "test" scene through a host to check whole levels. Every test starts a host on a
/// fresh prefs file, opens a level through Level, and then presses keys, clicks, waits and reads
/// live objects by path to check the score, the bar, the stars and the saved prefs. Catch plays
/// automatically by steering Cheburek under falling food. Eat builds on Catch to isolate exactly
/// one eaten food and to record the score and bar from the frame before it. Game, Text and Stars
/// look objects up in the running scene, so they only work once a level has been opened.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// The prefs keys count from zero: after a win on level 6, J5 expects Stars5, Score5 and
    /// LevelIsOpen6, so LevelIsOpen5 is level 6's flag.
    /// </summary>
    const string Six = "{\"LevelIsOpen5\": 1}";   // level 6: no tips, no hand, no water

    // Starts the host on a prefs file holding these values, opens zone 1, clicks level n's icon (by
    // its object: the newest "icon" is level 16) and, unless told not to, taps and clicks play.
    static Play Level(int n, string json = Six, bool play = true)
    {
        Play p = Start(json);
        p.Do("wait 0.5", "click Play", "click zone1");
        // Picks the n-th active LevelIcon in the order World.Live lists them, so Level(2) presses
        // ElementAt(1).
        Press(World.Live().Where(g => g.activeInHierarchy && g.GetComponent<LevelIcon>() != null).ElementAt(n - 1));
        p.Do("wait 0.5");
        // The tap brings up the target popup, and after "click play" the 4 s wait outlasts the
        // countdown that J3 sees ending near 2.8 s, so play has begun on return.
        if (play) p.Do("tap", "wait 0.5", "click play", "wait 4");
        return p;
    }

    // Starts the host on a prefs file holding these values.
    static Play Start(string json)
    {
        // A new Guid per call gives every host its own prefs file, so saved results never leak
        // from one test into another.
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        File.WriteAllText(path, json);
        return new Play(RuntimePlatform.LinuxPlayer, path);
    }

    static void Press(GameObject go)
    {
        // Queues a press and then a release on the same object; the object is given directly, so
        // the zero position is not used to find it.
        Input.QueuePointer(true, Vector3.zero, true, go);
        Input.QueuePointer(false, Vector3.zero, true, go);
        // Two frames let the host handle the press and then the release.
        World.Run(2 * World.FrameStep);
    }

    static string Text(string path) { return Host.Find(path).GetComponent<exSpriteFont>().text; }
    static Game Game { get { return Host.Find("Game").GetComponent<Game>(); } }
    /// <summary>
    /// Counts the lines of a look dump that name a star and show the full-star frame.
    /// </summary>
    static int Stars(string look) { return look.Split('\n').Count(l => l.Contains("star") && l.Contains("[star_full]")); }

    // Plays like a player until `done` (at most some seconds): holds the arrow towards where the
    // lowest food that `wanted` picks will land (its x at z = 0, from its last two positions).
    static void Catch(Func<FlyingFood, bool> wanted, Func<bool> done, float seconds = 30f)
    {
        // Each food's position from the previous step; two positions give its direction of travel.
        var last = new System.Collections.Generic.Dictionary<FlyingFood, Vector3>();
        KeyCode held = KeyCode.None;
        // Runs 30 passes per second asked for, each one World.Step, and stops early once done
        // holds.
        for (int i = 0; i < seconds * 30 && !done(); i++)
        {
            World.Step();
            // NaN means no food has been picked yet this step.
            float target = float.NaN, lowest = float.MinValue;
            foreach (FlyingFood f in World.Live().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<FlyingFood>()).Where(f => f != null).ToList())
            {
                Vector3 p = f.transform.position, q;
                // A food qualifies only with a known earlier position, a z that is rising, a z
                // above the best so far, and a yes from wanted.
                if (last.TryGetValue(f, out q) && p.z > q.z && p.z > lowest && wanted(f))
                {
                    lowest = p.z;
                    // Straight-line extension to z = 0: with q = (10, _, -20) and p = (12, _,
                    // -10), target = 10 + 2 * 20 / 10 = 14.
                    target = q.x + (p.x - q.x) * -q.z / (p.z - q.z);
                }
                // Every food is recorded, wanted or not, so each one has a history on the next
                // step.
                last[f] = p;
            }
            float x = Cheburek.Instance.transform.position.x;
            // An 8-unit dead zone stops the arrow keys from flickering: with x = 100, a target of
            // 105 holds no key and a target of 120 holds the right arrow.
            KeyCode k = float.IsNaN(target) || Math.Abs(target - x) < 8f ? KeyCode.None : target > x ? KeyCode.RightArrow : KeyCode.LeftArrow;
            // Key states change only when the choice changes, so a held key stays down across
            // steps.
            if (k == held) continue;
            if (held != KeyCode.None) Input.SetKey(held, false);
            if (k != KeyCode.None) Input.SetKey(k, true);
            held = k;
        }
        if (held != KeyCode.None) Input.SetKey(held, false);
        // One more step lets the release take effect; the assertion then fails the test if time
        // ran out before done held.
        World.Step();
        Assert.True(done());
    }

    // Catches one more food of a kind (counted by `count`), the only one eaten in its frame (a food
    // Game eats leaves its list while still active); gives the score and bar just before.
    static void Eat(Func<FlyingFood, bool> wanted, Func<int> count, out int score, out float bar)
    {
        // Game's _foodList is read once and consulted on each check, so foods that leave it can be
        // spotted.
        var foods = (System.Collections.Generic.List<Transform>)Content.Get(Game, "_foodList");
        Transform[] before = null;
        FlyingFood[] eaten;
        int s = 0;
        float b = 0f;
        do
        {
            // The count before this attempt; an increase means a food of the kind was just eaten.
            int n = count();
            eaten = null;
            Catch(wanted, () =>
            {
                // While the count is unchanged, score, bar and the food list are snapshotted every
                // frame, so they hold the values from just before the eat.
                if (count() == n) { s = Game.score; b = Game.CurrentBar; before = foods.ToArray(); }
                else if (eaten == null) eaten = before.Where(t => !foods.Contains(t) && t.gameObject.activeSelf).Select(t => t.GetComponent<FlyingFood>()).ToArray();
                return count() > n;
            }, 60f);
        } while (eaten.Length != 1 || !wanted(eaten[0]));
        score = s;
        bar = b;
    }

    [Fact]
    public void J3_ALevelShowsItsTargetCountsDownAndFoodFlies()
    {
        using (var p = Level(2, "{\"LevelIsOpen1\": 1}", false))
        {
            Assert.Equal("test", Application.loadedLevelName);
            Assert.Contains("level \"級別 1-2\"", p.Do("tap", "wait 0.5", "look PopupTarget"));
            Assert.Equal(2, Host.Find("PopupTarget").GetComponentsInChildren<Task>().Length);
            // The waits land in each countdown stage: 3 at 1 s after play, 2 at 1.6 s, go at 2.8
            // s, and by 4.3 s the task menu and food are present.
            string o = p.Do("click play", "wait 1", "look countdown", "wait 0.6", "look countdown", "wait 1.2", "look countdown", "wait 1.5", "look");
            foreach (string s in new[] { "countdown [counter3]", "countdown [counter2]", "countdown [go]", "taskMenu(Clone)", "food_" }) Assert.Contains(s, o);
        }
    }

    [Fact]
    public void J4_CheburekMovesEatsAndScores()
    {
        using (var p = Level(6))
        {
            Game g = Game;
            p.Do("down right", "wait 3", "up right");
            // Exact equality after 3 s of holding shows that movement stops at x = 125; the left
            // edge at -125 is checked the same way.
            Assert.Equal(125f, Cheburek.Instance.transform.position.x);
            p.Do("down left", "wait 5", "up left");
            Assert.Equal(-125f, Cheburek.Instance.transform.position.x);

            // Done holds once any task's Count falls below CountFinish, so tasks count down as
            // their food is eaten.
            Catch(f => Game.taskList.Any(t => f.name == "food_" + t.TaskItemName), () => Game.taskList.Any(t => t.Count < t.CountFinish));
            Task task = Game.taskList.First(t => t.Count < t.CountFinish);
            Assert.Equal(task.Count.ToString(), task.transform.Find("count").GetComponent<exSpriteFont>().text);
            int score;
            float bar;
            Eat(f => f.foodType == FoodType.BAD && !f.name.Contains("Bomb"), () => g.nBadFood, out score, out bar);
            // A bad non-bomb food costs 200 points, floored at 0, takes 2 off the bar and sets
            // combo back to 1.
            Assert.Equal(Math.Max(0, score - 200), g.score);
            Assert.Equal(bar - 2f, Game.CurrentBar);
            Assert.Equal(1, g.combo);
            Assert.True(Host.Find("puk(Clone)").GetComponent<ParticleSystem>().isPlaying);
            Assert.NotNull(Host.Find("Cheburek/Fly(Clone)0"));
            Eat(f => f.foodType == FoodType.GOOD, () => g.nGoodFood, out score, out bar);
            // A good food adds 100 times the combo as it stands after the eat, and raises the bar
            // by 1 up to 20.
            Assert.Equal(score + 100 * g.combo, g.score);
            Assert.Equal(g.score.ToString(), Text("GameController/score"));
            Assert.Equal(Math.Min(20f, bar + 1f), Game.CurrentBar);
            Eat(f => f.name.Contains("Bomb"), () => g.nBadFood, out score, out bar);
            // A bomb costs 500 points, floored at 0, and takes 4 off the bar.
            Assert.Equal(Math.Max(0, score - 500), g.score);
            Assert.Equal(bar - 4f, Game.CurrentBar);
            Catch(f => f.foodType == FoodType.GOOD, () => g.combo > 1);
            Assert.Equal("X" + g.combo, Text("comboCount"));
            Assert.NotEqual(Quaternion.identity, Host.Find("clockArrow").transform.localRotation);
            float round = (float)Content.Get(g, "ROUND_TIME");
            GameController._currentTime = round / 2f - 0.1f;   // the arrow is at the bottom half way through the round,
            // Each wait lets the arrow catch up with the time set for the clock; the 80 to 100
            // degree range leaves room for the frames that pass.
            p.Do("wait 0.3");
            GameController._currentTime = round * 0.75f;        // and half way back to the top at 3/4
            p.Do("wait 0.1");
            Assert.InRange(Host.Find("clockArrow").transform.eulerAngles.z, 80f, 100f);
        }
    }

    [Fact]
    public void J5_AWinShowsItsStarsSavesTheResultAndOpensTheNextLevel()
    {
        using (var p = Level(6))
        {
            // The score is set directly on Game's _score field, and W ends the round, giving a
            // result of 700.
            Content.Set(Game, "_score", 700);
            string o = p.Do("down W", "up W", "wait 1.5", "look PopupFinishLevel");
            foreach (string s in new[] { "title \"胜利!\"", "score \"700\"", "next [btn_next]" }) Assert.Contains(s, o);
            Assert.Equal(3, Stars(o));
            Assert.Equal(new[] { 3, 700, 1 }, new[] { "Stars5", "Score5", "LevelIsOpen6" }.Select(k => PlayerPrefs.GetInt(k)));
            // levelsConfig[6] is the same seventh level that LevelIsOpen6 flags.
            Assert.True(Stats.instance.levelsConfig[6].isOpen);
        }
    }

    [Fact]
    public void TheBarStaysWithinItsBoundsAndALossSavesNothing()
    {
        using (var p = Level(6))
        {
            exSoftClip clip = Host.Find("GameController/bar").GetComponent<exSoftClip>();
            Game.SetScore(Game.score, 50f);
            p.Do("wait 0.5");
            // A change of +50 clamps the bar at its top of 20, and the clip then shows its full
            // width of 330.
            Assert.Equal(new[] { 20f, 330f }, new[] { Game.CurrentBar, clip.width });
            Game.SetScore(Game.score, -50f);
            string o = p.Do("wait 1.5", "look PopupFinishLevel");
            // A change of -50 brings the bar and the clip width to a sum of 0, and the round is
            // lost.
            Assert.Equal(0f, Game.CurrentBar + clip.width);
            Assert.Contains("title \"失败!\"", o);
            Assert.DoesNotContain("next", o);
            Assert.Equal(0, Stars(o));
            Assert.False(PlayerPrefs.HasKey("Stars5") || PlayerPrefs.HasKey("Score5") || PlayerPrefs.HasKey("LevelIsOpen6"));
        }
    }

    [Fact]
    public void StarsFollowTheBarAndTheBestScoreIsKept()
    {
        using (var p = Level(6))
        {
            // bar (of 20), score -> stars, best score; W stays held, so each new round ends as it starts
            foreach (int[] r in new[] { new[] { 6, 700, 1, 700 }, new[] { 7, 300, 2, 700 }, new[] { 14, 900, 3, 900 } })
            {
                // The rows show that stars follow the bar whatever the score: a bar of 6 gives 1
                // star, 7 gives 2 and 14 gives 3, while 300 after 700 leaves the best score at
                // 700.
                Game.CurrentBar = r[0];
                Content.Set(Game, "_score", r[1]);
                Assert.Equal(r[2], Stars(p.Do("down W", "up W", "wait 4", "look PopupFinishLevel")));
                Assert.Equal(new[] { r[2], r[3] }, new[] { PlayerPrefs.GetInt("Stars5"), PlayerPrefs.GetInt("Score5") });
                p.Do("click restart", "wait 1.5", "click play", "wait 1");
            }
        }
    }

    [Fact]
    public void FinishingEveryTaskWinsTheLevel()
    {
        using (var p = Level(6))
        {
            Assert.Equal(3, Game.taskList.Count);
            // Zeroing every task except the first and checking them does not finish the level; the
            // win comes only after the last task reaches 0.
            foreach (Task t in Game.taskList.Skip(1)) { t.Count = 0; t.CheckTask(); }
            p.Do("wait 0.5");
            Assert.Null(Host.Find("PopupFinishLevel"));
            Game.taskList[0].Count = 0;
            Game.taskList[0].CheckTask();
            Assert.Contains("title \"胜利!\"", p.Do("wait 1.5", "look PopupFinishLevel"));
            Assert.True(Game.isLevelFinished);
        }
    }

    [Fact]
    public void TheSpawnerPoolsOnlyThePrefabsOfItsCaches()
    {
        using (var p = Level(6, Six, false))
        {
            // Four Fly objects are live once a level is open, before play starts.
            Assert.Equal(4, World.Live().Count(g => g.GetComponent<Fly>() != null));
            foreach (GameObject prefab in new[] { (GameObject)Content.Get(Cheburek.Instance, "_flyPrefab"), (GameObject)Content.Get(Game, "_flyingFoodPrefab") })
            {
                int pooled = World.Live().Count(g => g.name.StartsWith(prefab.name + "(Clone)"));
                GameObject go = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
                Assert.True(Spawner.spawner.activeCachedObjects[go]);
                Spawner.Destroy(go);
                World.Step();
                Assert.True(go != null && !go.activeSelf && !Spawner.spawner.activeCachedObjects[go]);
                // The clone count is unchanged after a spawn and destroy, so the spawn reused a
                // pooled object and the destroy only deactivated it.
                Assert.Equal(pooled, World.Live().Count(g => g.name.StartsWith(prefab.name + "(Clone)")));
            }
            GameObject hand = Spawner.Spawn((GameObject)Content.Get(Game, "_handPrefab"), Vector3.zero, Quaternion.identity);
            Assert.False(Spawner.spawner.activeCachedObjects.ContainsKey(hand));
            Spawner.Destroy(hand);
            World.Step();
            // A prefab outside the caches gets no pool entry, and Destroy really removes it, which
            // Unity's null comparison detects.
            Assert.True(hand == null);   // destroyed, not pooled
        }
    }

    [Fact]
    public void J6_AfterALevelShopAndBackRestartNextAndMenu()
    {
        using (var p = Level(6))
        {
            p.Do("down W", "up W", "wait 1.5", "click shop", "wait 0.5");
            // Opening the shop from the finish popup closes that popup; two closes bring it back.
            Assert.True(Host.Find("PopupFinishLevel") == null && Host.Find("PopupShop/panels/shop") != null);
            p.Do("click close", "click close", "wait 0.5");   // the store, then the inventory
            Assert.True(Host.Find("PopupShop") == null && Host.Find("PopupFinishLevel/next") != null);

            p.Do("click restart", "wait 1.5");
            Assert.True(Text("PopupTarget/level") == "級別 1-6" && Host.Find("PopupFinishLevel") == null);
            p.Do("click play", "wait 5");   // W is still held: the new round ends as it starts
            Assert.NotNull(Host.Find("PopupFinishLevel/next"));

            p.Do("click next", "tap", "wait 0.5");
            Assert.Equal("級別 1-7", Text("PopupTarget/level"));
            p.Do("click play", "wait 4", "down W", "up W", "wait 1.5", "click menu", "wait 0.5");
            Assert.Equal("menu", Application.loadedLevelName);
            // Back in the menu: the seventh icon, for the level just played, shows a full third
            // star, and the eighth shows the icon_main frame.
            LevelIcon[] icons = World.Live().Select(g => g.GetComponent<LevelIcon>()).Where(i => i != null && i.gameObject.activeInHierarchy).ToArray();
            Assert.Equal(16, icons.Length);
            Assert.Equal("little_star_full", icons[6].transform.Find("star3").GetComponent<exSprite>().frameName);
            Assert.Equal("icon_main", icons[7].GetComponent<exSprite>().frameName);
        }
    }

    [Fact]
    public void J7_PauseFreezesTheGameAndItsCheckboxesAreSaved()
    {
        // The saved "草莓" flag makes 1 of the 16 achievements count as unlocked.
        using (var p = Level(6, "{\"LevelIsOpen5\": 1, \"草莓\": 1}"))
        {
            Assert.Contains("achievements \"1 / 16\"", p.Do("click pause", "wait 1", "look PopupPause"));
            float t = Time.time;
            p.Do("wait 1");
            Assert.Equal(0f, Time.timeScale);
            // With a time scale of 0, Time.time stays exactly where it was.
            Assert.Equal(t, Time.time);
            p.Do("click resume", "wait 1");
            Assert.Null(Host.Find("PopupPause"));
            Assert.True(Time.time > t);

            p.Do("click pause", "wait 1", "click sound", "click music", "click controls", "click resume", "wait 1");
            Assert.True(AudioPlayer.instance.SoundMute && AudioPlayer.instance.MusicMute);
            // Turning sound and music off saves 0 for each, and the controls box saves 1, which
            // brings up the on-screen arrows.
            Assert.Equal(0, PlayerPrefs.GetInt("sound_on") + PlayerPrefs.GetInt("music_on"));
            Assert.Equal(1, PlayerPrefs.GetInt("Controls"));
            float x = Cheburek.Instance.transform.position.x;
            Press(Host.Find("ArrowControl/right"));
            Assert.True(Cheburek.Instance.transform.position.x > x);
            Input.QueuePointer(true, Vector3.zero, true, Host.Find("ArrowControl/left"));
            // Hold the left arrow, then let go away from it: buttonPushed clears and Cheburek
            // stays put over the next 0.5 s.
            Input.QueuePointer(false, Vector3.zero, true, null);   // let go off the arrow: Cheburek stops
            p.Do("wait 0.2");
            x = Cheburek.Instance.transform.position.x;
            p.Do("wait 0.5");
            Assert.True(!ArrowControl.buttonPushed && Cheburek.Instance.transform.position.x == x);

            p.Do("click pause", "wait 1", "click restart", "wait 1.5");
            Assert.True(Time.timeScale == 1f && Host.Find("PopupTarget/play") != null);
            p.Do("click play", "wait 4", "click pause", "wait 1", "click menu", "wait 0.5");
            // Both restart and menu, left from the paused state, put the time scale back to 1.
            Assert.True(Application.loadedLevelName == "menu" && Time.timeScale == 1f && Host.Find("levels") != null);
        }
    }

    [Fact]
    public void J8_ATipFreezesTheGameUntilBackAndItsShopButtonOpensTheShop()
    {
        using (var p = Level(2, "{\"LevelIsOpen1\": 1}"))
        {
            p.Do("wait 3");   // level 2's first food is a shoe: tip t2, and t3 4 s after it
            Assert.NotNull(Host.Find("tip_t2(Clone)"));
            Assert.Equal(0f, Time.timeScale);
            p.Do("click tipBack", "wait 1");
            Assert.Null(Host.Find("tip_t2(Clone)"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("tip_t3(Clone)", p.Do("wait 3", "look", "click tipBack", "wait 1"));
            Assert.Equal(1f, Time.timeScale);

            // Shows tip t14 straight away rather than waiting for a food to bring it.
            Stats.instance.Show(TipType.t14);   // an "atomic" tip, which TipPrefabHolder picks on levels 6, 8, ...
            p.Do("wait 1", "click tipShop", "wait 0.5");
            Assert.Null(Host.Find("tip_t14(Clone)"));
            Assert.NotNull(Host.Find("PopupShop/panels/shop/updatesPanel"));
        }
    }

    [Fact]
    public void J14_AnAchievementUnlocksInALevelAndItsRewardIsPaidOnce()
    {
        using (var p = Level(6))
        {
            Achivment strawberry = Stats.instance.achivments.Find(a => a.name == "草莓");
            Catch(f => f.name == "food_Strawberry", () => strawberry.IsGet, 60f);
            Assert.Equal("草莓", Text("Achivment(Clone)/text"));
            Assert.Equal(1, PlayerPrefs.GetInt("草莓"));
            // The good-food counter saved in prefs is at least the number of good foods eaten in
            // this level.
            Assert.True(PlayerPrefs.GetInt("优秀军团") >= Game.nGoodFood);

            p.Do("down W", "up W", "wait 1.5", "click shop", "wait 0.5", "click close", "click achievements", "wait 0.5");
            Assert.EndsWith("1 /16", Text("rank"));
            GameObject entry = World.Live().First(g => g.activeInHierarchy && g.GetComponent<Achievment_menu>() != null);
            Assert.Equal("草莓", entry.transform.Find("name").GetComponent<exSpriteFont>().text);
            Press(entry);
            p.Do("wait 0.5");
            Assert.True(entry.transform.Find("fortext").gameObject.activeSelf);
            int money = PlayerPrefs.GetInt("money");
            Press(entry.transform.Find("reward").gameObject);
            // The reward is pressed twice, but the money rises by only 50 and the isSold flag
            // records the payment.
            Press(entry.transform.Find("reward").gameObject);
            Assert.Equal(money + 50, PlayerPrefs.GetInt("money"));
            Assert.Equal(1, PlayerPrefs.GetInt("草莓isSold"));
        }

        // A restart with saved counters, before any level: the list shows them and pays once.
        using (var p = Start("{\"草莓\": 1, \"100草莓\": 100, \"money\": 5, \"shapkaisBought\": 1, \"shapkaisEquipped\": 1}"))
        {
            // The saved bought-and-equipped hat already shows on the menu's Cheburek.
            Assert.Contains("shapka(Clone)", p.Do("wait 0.5", "look Cheburek2"));
            p.Do("click Shop", "wait 1", "click achievements", "wait 0.5");
            Assert.EndsWith("2 /16", Text("rank"));
            // The saved 100 count fills the progress of the second achievement.
            Assert.Contains("progressLbl \"进度 100/100\"", p.Do("look achPanel"));
            GameObject reward = Host.Find("reward#1");
            Press(reward);
            Press(reward);
            // Two presses pay once: the saved 5 plus 50 makes 55.
            Assert.Equal(55, PlayerPrefs.GetInt("money"));
        }
    }
}
