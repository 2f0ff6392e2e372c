// J20, the "ex2d" scene, and the rules it rests on: the Mover pool, Moover's bounds, the
// screenshot's name.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Ex2dTests
{
    static int Number(string output, string pattern)
    {
        // Takes the last match, so the latest report in the output wins. With no match, Last
        // throws and the test fails.
        return int.Parse(Regex.Matches(output, pattern).Last().Groups[1].Value);
    }

    [Fact]
    public void J20_TheEx2dSceneRunsItsScripts()
    {
        using (var p = new Play(RuntimePlatform.Android))
        {
            string loaded = p.Do("scene ex2d", "wait 0.1");
            Assert.Matches(@"\[sound\] good_food\d", loaded);   // FoodMessage's good-food sound
            string o = p.Do("drag 120 180 200 500 0.5", "look food", "down right", "wait 2", "look hat", "up right",
                "tap", "wait 2.5", "gui Roll", "wait 3", "look", "gui player_name", "look", "tap", "look", "click appstore", "click buy", "look itemHat", "click close");
            Assert.Contains("food [apple] at (-120, 20)", o);             // touch-dragged to the finger
            Assert.InRange(Number(o, "hat \\[shapka\\] at \\((-?\\d+), -100\\)"), 360, 420); // right: MaxSpeed 200 from 2/3 s, then a stop
            Assert.InRange(Number(o, "score \"(\\d+)\""), 1000, 100000);
            Assert.Matches(@"\[text field player_name\] name[\s\S]*\[text field player_name \(focused\)\] \n[\s\S]*\[text field player_name\] name", o);
            Assert.Contains("OpenURL: https://itunes.apple.com/", o);
            Assert.Contains("buy [Yellow-BTN]", o);
            Assert.Contains("price \"     Sold\"", o);
            Assert.Equal("", p.Do("look splash"));
            Assert.Contains("child", p.Do("look activeChild"));
            p.Do("wait 2");   // the roll's 5 s are over: it ends on the rolled number
            // Once the roll is over, the label must equal the counter's end value written with no
            // decimals.
            Assert.Equal(((float)Content.Get(Host.Find("scoreCounter").GetComponent<ScoreCounter>(), "_end")).ToString("0"), Host.Find("score").GetComponent<exSpriteFont>().text);
        }
    }

    [Fact]
    public void ATouchDraggedFoodFliesOnFromWhereItIsLeftAndALaterTouchTakesItAgain()
    {
        using (var p = new Play(RuntimePlatform.Android))
        {
            p.Do("scene ex2d", "drag 120 180 120 80 0.3", "wait 0.2");   // let go going down: it flies on down
            Transform food = Host.Find("food").transform;
            // A precision of 0 asks for an exact -200.
            Assert.Equal(-200f, food.position.x, 0);
            p.Do("drag 20 60 420 60 0.5");   // a touch from nothing that meets it on its way takes it along
            Assert.InRange(food.position.x, 50f, 110f);
        }
    }

    [Fact]
    public void AMoverGoesBackToThePoolAfterTwoSeconds()
    {
        using (var p = new Play())
        {
            // 1.9 s is just under the Mover's two seconds; the next 0.2 s passes that mark.
            p.Do("scene ex2d", "tap", "wait 1.9");
            GameObject mover = World.Live().Single(g => g.name == "Mover(Clone)0");
            Assert.True(mover.activeSelf);
            // The pool maps each object it made to whether it is out of the pool.
            Assert.True(Spawner.spawner.activeCachedObjects[mover]);
            p.Do("wait 0.2");
            Assert.False(mover.activeSelf);
            Assert.True(mover);   // pooled, not destroyed
            Assert.False(Spawner.spawner.activeCachedObjects[mover]);
        }
    }

    [Fact]
    public void MooverScrollsItsTargetWithinItsBounds()
    {
        using (var p = new Play())
        {
            p.Do("scene ex2d", "drag 320 100 320 400 0.2", "wait 1.5");   // a fling upwards, then one downwards
            Transform target = Host.Find("target").transform;
            Assert.InRange(target.position.y, 600f, 716f);
            p.Do("drag 320 900 320 300 0.2", "wait 1.5");
            Assert.InRange(target.position.y, 40f, 140f);
            float y = target.position.y;
            p.Do("drag 320 400 320 430 0.5", "wait 1.5");   // a slow one (60 a second) slows by 150 a second: it soon stops
            // Worked figures: about 30 during the drag, plus 60² / (2 · 150) = 12 while it slows,
            // gives about 42.
            Assert.InRange(target.position.y - y, 30f, 45f);
        }
    }

    [Fact]
    public void AScreenshotDoesNotOverwriteAnExistingFile()
    {
        // A fresh directory, so no earlier screenshot or other run shares these files.
        string dir = Path.Combine(Path.GetTempPath(), "shots-" + System.Guid.NewGuid());
        string cwd = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(dir);
        try
        {
            // The screenshot is written relative to the process-wide current directory, which the
            // finally block puts back.
            Directory.SetCurrentDirectory(dir);
            File.WriteAllText("screenshot1.png", "mine");
            using (var p = new Play())
                p.Do("scene ex2d", "down F9", "up F9");
            Assert.Equal("mine", File.ReadAllText("screenshot1.png"));
            // The new screenshot takes the next free number instead.
            Assert.True(File.Exists("screenshot2.png"));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(dir, true);
        }
    }
}
