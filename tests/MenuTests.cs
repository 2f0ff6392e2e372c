// J1, J2, J15, J16, J17, J19, J22: the "menu" scene from the start, and the rules they rest on
// (money checks of the purchases, one hat at a time, the unpaid billing answer, saved state).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own Play inside a using block, so Dispose puts the console back. Assertions
/// then read the live host through Host.Find, PlayerPrefs and the Stats and Inventory instances.
/// </summary>
public class MenuTests
{
    // Starts the host on a prefs file that already holds these values (JSON).
    static Play With(string json, string path = null)
    {
        // A new GUID name on each call keeps every run's prefs file apart. J22 passes its own path
        // so that a second start can read the same file.
        path = path ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        // The file has to exist before Play is built, because Play's constructor starts the host
        // on that path straight away.
        File.WriteAllText(path, json);
        // The platform is passed explicitly because it is the parameter that comes before the
        // path.
        return new Play(RuntimePlatform.LinuxPlayer, path);
    }

    /// <summary>
    /// Throws when the object is missing or has no exSpriteFont, so tests that expect absence use
    /// Host.Find with Assert.Null instead.
    /// </summary>
    static string Text(string path) { return Host.Find(path).GetComponent<exSpriteFont>().text; }

    // The hats the menu character wears.
    static string[] Hats()
    {
        // Only the body's direct children count, and only those that are active in the hierarchy
        // and carry a Hat. A deactivated hat is left out, and instantiated hats keep their
        // "(Clone)" name.
        return Host.Find("Cheburek2/body").transform.Cast<Transform>()
            .Where(t => t.gameObject.activeInHierarchy && t.GetComponent<Hat>() != null).Select(t => t.name).ToArray();
    }

    [Fact]
    public void J1_StartShowsTheMainMenuAndPlaysMain2()
    {
        // The default Play uses a fresh prefs path that no test has written, so the menu comes up
        // as on a first start.
        using (var p = new Play())
        {
            // Do returns only what these commands print, because it slices the writer from its
            // length before them. The main2 sound must therefore start within this first second.
            string o = p.Do("wait 1", "look NewMenu");
            Assert.Contains("[sound] main2", o);
            Assert.Contains("Play [btn_Play]", o);
            Assert.Contains("Shop [btn_Shop]", o);
            Assert.True(Host.Find("PopupShop").transform.position.y > Screen.height / 2f);   // parked off screen
            Assert.Null(Host.Find("zone1"));
        }
        // Host.Main returns 2 both for the seed "x" and for an unknown platform name. These calls
        // run after the using block, once the first Play has been disposed.
        foreach (string[] bad in new[] { new[] { "--seed", "x" }, new[] { "--platform", "Nope" } }) Assert.Equal(2, Host.Main(bad));   // usage
    }

    [Fact]
    public void J2_ZonesThenTheZonesLevelsThenBack()
    {
        using (var p = new Play())
        {
            // Dragging from x 500 to x 100 over one second swipes left onto the second zone, whose
            // lock message and scroll thumb the look then prints.
            string o = p.Do("wait 1", "click Play", "drag 500 500 100 500 1", "wait 1", "look ZoneScroller");
            Assert.Contains("stars \"0/48\"", o);
            Assert.Contains("score \"Record: 0\"", o);
            Assert.Contains("lockMsg \"Finish zone 1 to open\"", o);
            Assert.Contains("scrollThumb_1 [scroll_thumb_full]", o);   // dragged to the second zone
            Assert.True(Host.Find("zone3/soon").GetComponent<exSpriteFont>().enabled);
            Assert.False(Host.Find("zone1/soon").GetComponent<exSpriteFont>().enabled);

            // The reverse drag brings zone 1 back before it is clicked. On a first start only its
            // first icon is enabled and the other 15 show icon_disabled.
            p.Do("drag 100 500 500 500 1", "wait 1", "click zone1");
            GameObject[] icons = World.Live().Where(g => g.activeInHierarchy && g.GetComponent<LevelIcon>() != null).ToArray();
            Assert.Equal(16, icons.Length);
            Assert.Equal(new[] { "icon_main" }.Concat(Enumerable.Repeat("icon_disabled", 15)), icons.Select(g => g.GetComponent<exSprite>().frameName));
            Assert.Equal("little_star_empty", icons[0].transform.Find("star1").GetComponent<exSprite>().frameName);

            // Each back leaves one screen: first the level list for the zones, then the zones for
            // the main menu, where zone1 no longer exists.
            p.Do("click back");
            Assert.NotNull(Host.Find("zone1"));
            p.Do("click back");
            Assert.NotNull(Host.Find("Play"));
            Assert.Null(Host.Find("zone1"));

            p.Do("click Play", "click zone1");
            // The down and up are queued, and each World.Step runs one frame. Two steps must pass
            // before the scene becomes "comix".
            Input.QueuePointer(true, Vector3.zero, true, icons[0]);   // level 1: the newest "icon" is level 16
            Input.QueuePointer(false, Vector3.zero, true, icons[0]);
            World.Step();
            World.Step();
            Assert.Equal("comix", Application.loadedLevelName);
        }
    }

    [Fact]
    public void J15_ALockedLevelOpensForHundredCandy()
    {
        // With 150 candy the price of 100 leaves 50, so both the refusal and the purchase can be
        // checked on one start.
        using (var p = With("{\"money\": 150}"))
        {
            // Saying no leaves the money and the LevelIsOpen15 key untouched, even though the
            // confirm popup showed the price.
            p.Do("wait 1", "click Play", "click zone1", "click icon", "click no");
            Assert.Equal("100", Text("popupConfirmLevel(Clone)/holder/price"));
            Assert.Equal(150, PlayerPrefs.GetInt("money"));
            Assert.False(PlayerPrefs.HasKey("LevelIsOpen15"));

            // Saying yes takes 100 of the 150 and writes the key as 1. The same icon then turns to
            // icon_main, and a click on it loads "test".
            p.Do("click icon", "click yes");
            Assert.Equal(50, PlayerPrefs.GetInt("money"));
            Assert.Equal(1, PlayerPrefs.GetInt("LevelIsOpen15"));
            Assert.Equal("icon_main", Host.Find("icon").GetComponent<exSprite>().frameName);
            p.Do("click icon", "wait 0.2");
            Assert.Equal("test", Application.loadedLevelName);
        }
    }

    [Fact]
    public void WithoutEnoughCandyABuyOpensTheCandyPopupAndChangesNothing()
    {
        // 99 is one candy short of the 100 price, so every buy in this test must be refused.
        using (var p = With("{\"money\": 99}"))
        {
            p.Do("wait 1", "click Play", "click zone1", "click icon", "click yes");
            Assert.NotNull(Host.Find("PopupCandy(Clone)"));
            Assert.False(PlayerPrefs.HasKey("LevelIsOpen15"));

            // The shop path is checked the same way for the shapka hat. The candy popup opens
            // again, and both the money and the hat's Level stay as they were.
            p.Do("click close", "click back", "click back", "click Shop", "click store", "click shapka/buy", "click yes");
            Assert.NotNull(Host.Find("PopupCandy(Clone)"));
            Assert.Equal(99, PlayerPrefs.GetInt("money"));
            Assert.Equal(0, Stats.instance.hats.Find(h => h.name == "shapka").Level);
        }
    }

    [Fact]
    public void J16_TheShopSellsHatsAndUpdatesAndBillingRefusesCandyPacks()
    {
        using (var p = With("{\"money\": 700}"))
        {
            // Clicking the hat itself, rather than its buy button, opens its details.
            p.Do("wait 1", "click Shop", "click store", "click shapka", "wait 0.5");
            Assert.NotNull(Host.Find("shapka/details"));

            p.Do("click shapka/buy", "click yes", "click updates", "click life/buy", "click yes", "click slow/buy", "click yes");
            // The cost is summed from the catalog prices, so the check holds whatever they are:
            // 700 minus the three prices must equal the saved money.
            int spent = new[] { "shapka" }.Sum(n => Stats.instance.hats.Find(h => h.name == n).price)
                + new[] { "life", "slow" }.Sum(n => Stats.instance.updates.Find(u => u.name == n).price);
            Assert.Equal(700 - spent, PlayerPrefs.GetInt("money"));
            Assert.Equal(1, PlayerPrefs.GetInt("shapkalevel"));
            Assert.Equal(2, PlayerPrefs.GetInt("lifecount"));
            Assert.Equal(10, PlayerPrefs.GetInt("slowcount"));
            // The inventory lists items in the order they were bought.
            Assert.Equal(new[] { "shapka", "life", "slow" }, Inventory.instance.inventory.Select(i => i.itemName));

            // The candy pack goes to billing, which prints its refusal on this platform. The money
            // afterwards still equals the value after the three earlier buys.
            string o = p.Do("click hats", "click ship/buy", "click yes", "click candy3000");
            Assert.Contains("result : False ,reason  : Billing is not available", o);
            Assert.Equal(700 - spent, PlayerPrefs.GetInt("money"));
        }
    }

    [Fact]
    public void J17_TheInventoryPutsOneHatAtATimeOnTheMenuCharacter()
    {
        using (var p = With("{\"money\": 2000}"))
        {
            // With 2000 candy both hats can be bought. After krug, only krug is worn and flagged
            // Equipped, and shapka's inventory entry is no longer equipped.
            p.Do("wait 1", "click Shop", "click store", "click shapka/buy", "click yes", "click krug/buy", "click yes", "click close");
            Assert.Equal(new[] { "krug(Clone)" }, Hats());
            Assert.Equal(new[] { "krug" }, Stats.instance.hats.Where(h => h.Equipped).Select(h => h.name));
            Assert.Equal(new[] { false, true }, Inventory.instance.inventory.Select(i => i.IsEquipped));

            p.Do("click equip");   // the newest entry, krug: off
            Assert.Empty(Hats());
            Assert.DoesNotContain(Stats.instance.hats, h => h.Equipped);

            // A second equip puts krug back on. itemIcon opens its popup, and hats show no count
            // label there.
            p.Do("click equip", "click itemIcon", "wait 1");
            Assert.Equal(new[] { "krug(Clone)" }, Hats());
            Assert.Equal(Stats.instance.itemsList.Find(i => i.name == "krug").title, Text("popupItem(Clone)/title"));
            Assert.Equal("级别: 4", Text("popupItem(Clone)/level"));
            Assert.Null(Host.Find("popupItem(Clone)/count"));
            p.Do("click popupItem(Clone)/close", "wait 1", "click itemIcon#1", "wait 1");   // shapka, bought once
            Assert.Equal("级别: 1", Text("popupItem(Clone)/level"));
        }
    }

    [Fact]
    public void J19_FallingFoodBlinkingAnimationsHatAndLabels()
    {
        // Saved flags for bought, equipped and level 1 make the menu character wear shapka from
        // the start, with no purchase.
        using (var p = With("{\"shapkaisBought\": 1, \"shapkaisEquipped\": 1, \"shapkalevel\": 1}"))
        {
            exSprite eyes = Host.Find("eyes/opened").GetComponent<exSprite>();
            bool blinked = false;
            // Runs at most 120 frames. A blink shows as the open eyes' alpha falling below 0.5.
            for (int i = 0; i < 120 && !blinked; i++)
            {
                World.Step();
                blinked = eyes.color.a < 0.5f;
            }
            Assert.True(blinked);
            eyes.transform.parent.gameObject.SetActive(false);   // put away mid-blink: it blinks again when back
            World.Step();
            eyes.transform.parent.gameObject.SetActive(true);
            // After reactivation the alpha must reach exactly 1 within 120 frames, so a blink cut
            // off while hidden does not stay half-faded.
            Assert.Contains(Enumerable.Range(0, 120).Select(i => { World.Step(); return eyes.color.a; }).ToList(), a => a == 1f);

            // Four seconds is enough for the spawner to have made a falling food clone.
            string o = p.Do("wait 4", "look FallingFoodSpawner", "look version", "look fps");
            Assert.Contains("fallingFood(Clone)", o);
            Assert.Contains("version \"Version: " + Stats.instance.Version + "\"", o);
            Assert.Contains("fps \"30.00\"", o);
            Assert.Equal(new[] { "shapka(Clone)" }, Hats());

            // Pressing and releasing Space must leave the mouth in one of four clips, and the test
            // accepts any of them.
            p.Do("down Space", "up Space");
            Assert.Contains(Host.Find("mouth").GetComponent<exSpriteAnimation>().currentClipName, new[] { "mouth_open", "mouth_smile", "mouth_chew", "mouth_tongue" });
        }
    }

    [Fact]
    public void J22_SavedStateIsReadBackOnTheNextStart()
    {
        // A private directory is used because Play.Dispose deletes prefs only when they sit
        // directly in the temp directory. The file therefore outlives the first Play, and the
        // finally block removes it.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "menutests-" + Guid.NewGuid())).FullName;
        string path = Path.Combine(dir, "prefs.json");
        try
        {
            // Stars0 at 2 shows two full stars on the first icon, LevelIsOpen1 opens the second
            // icon, and Controls at 1 turns on arrow control.
            using (var p = With("{\"money\": 1000, \"Stars0\": 2, \"LevelIsOpen1\": 1, \"Controls\": 1}", path))
            {
                p.Do("wait 1", "click Shop", "click store", "click shapka/buy", "click yes", "click updates", "click slow/buy", "click yes", "click close", "click close");
                // The mutes are set before quit so that the second start can find them in the
                // saved state.
                AudioPlayer.instance.SoundMute = true;   // as the pause popup's checkboxes do
                AudioPlayer.instance.MusicMute = true;
                p.Do("quit");
            }
            // The same path, not rewritten, so this start sees only what the first one left.
            using (var p = new Play(RuntimePlatform.LinuxPlayer, path))
            {
                string o = p.Do("wait 1", "click Play", "click zone1");
                Assert.DoesNotContain("[sound]", o);
                Assert.True(AudioPlayer.instance.SoundMute && AudioPlayer.instance.MusicMute);
                Assert.True(Stats.instance.enableArrowControl);
                // The expected money subtracts hats[0] and updates[1] from the catalog, which the
                // test takes to be shapka and slow, the two items bought above.
                Assert.Equal(1000 - Stats.instance.hats[0].price - Stats.instance.updates[1].price, (int)Content.Get(Stats.instance, "money"));
                Assert.Equal(new[] { "shapka(Clone)" }, Hats());
                GameObject[] icons = World.Live().Where(g => g.activeInHierarchy && g.GetComponent<LevelIcon>() != null).ToArray();
                Assert.Equal(new[] { "icon_main", "icon_main", "icon_disabled" }, icons.Take(3).Select(g => g.GetComponent<exSprite>().frameName));
                Assert.Equal("little_star_full", icons[0].transform.Find("star2").GetComponent<exSprite>().frameName);
                Assert.Equal("little_star_empty", icons[0].transform.Find("star3").GetComponent<exSprite>().frameName);
                p.Do("click back", "click back", "click Shop");
                Assert.Equal(new[] { "shapka", "slow" }, Inventory.instance.inventory.Select(i => i.itemName));
                // The shop shows a count of 10 for slow after a single purchase.
                Assert.Equal("10", Text("count"));
            }
        }
        finally
        {
            // Recursive, so the prefs file goes with the directory.
            Directory.Delete(dir, true);
        }
    }
}
