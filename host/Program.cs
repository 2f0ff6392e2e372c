// The game's start: Unity's player would load the first scene and run frames; here the host
// registers the prefabs, Resources and scene builders (Content), loads "start", whose first frame
// loads "menu", and reads typed commands, one a line, until end of input or `quit`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Resets the world before prefs are opened, so each Start begins empty. The seed is set before
    /// Content.Register and the first scene load, so draws from UnityEngine.Random from then on
    /// repeat for the same seed.
    /// </summary>
    public static void Start(string prefsPath, int? seed, RuntimePlatform platform)
    {
        World.Reset();
        PlayerPrefs.Open(prefsPath);
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Application.platform = platform;
        Content.Register();
        World.LoadScene("start");
        // Runs one frame, so the start scene's first frame has happened before any command is
        // read.
        World.Step();
    }

    public static int Main(string[] args)
    {
        string prefs = "playerprefs.json";
        int? seed = null;
        RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        // Arguments are read as name and value pairs; a lone last argument has no pair and is not
        // read.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            // A seed or platform that does not parse falls through to the usage line, so `--seed
            // x` exits with 2.
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--seed" && int.TryParse(args[i + 1], out int n)) seed = n;
            else if (args[i] == "--platform" && Enum.TryParse(args[i + 1], true, out RuntimePlatform p)) platform = p;
            else
            {
                Console.Error.WriteLine("usage: host [--prefs FILE] [--seed N] [--platform Android]");
                return 2;
            }
        }
        Start(prefs, seed, platform);
        string line;
        // At end of input World.Quit runs here; after `quit` Execute has already called it, so
        // Main just returns 0.
        while ((line = Console.ReadLine()) != null)
            if (!Execute(line)) return 0;
        World.Quit();
        return 0;
    }

    // Runs one typed command; false after `quit`.
    public static bool Execute(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # are skipped as comments.
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        // rest keeps inner spaces, so names with spaces work for click, gui, look, prefs and
        // scene; the numeric commands use the split words in w.
        string rest = line.Trim().Substring(w[0].Length).Trim();
        // A missing argument, as in a bare `wait`, throws IndexOutOfRangeException and a
        // non-number throws FormatException; the catch below reports both, and the loop goes on.
        try
        {
            switch (w[0])
            {
                case "wait": World.Run(F(w[1])); break;
                case "click": Click(rest); break;
                // Presses the centre of the screen with no target object.
                case "tap": Press(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), true, null); break;
                case "down": Key(w[1], true); break;
                case "up": Key(w[1], false); break;
                case "drag": Drag(new Vector3(F(w[1]), F(w[2]), 0f), new Vector3(F(w[3]), F(w[4]), 0f), F(w[5])); break;
                // Replaces only x of the acceleration and keeps y and z.
                case "tilt": Input.acceleration = new Vector3(F(w[1]), Input.acceleration.y, Input.acceleration.z); break;
                case "gui": GUI.Press(rest); World.Step(); World.Step(); break;   // the press, then a repaint
                case "look": Look(rest); break;
                case "prefs": Prefs(rest); break;
                case "scene":
                    if (World.HasScene(rest)) World.LoadScene(rest);
                    else Console.WriteLine("no scene named " + rest);
                    break;
                case "quit": World.Quit(); return false;
                default: Console.WriteLine("commands: wait S, click NAME, tap, down KEY, up KEY, drag X1 Y1 X2 Y2 S, tilt X, gui LABEL, look [NAME], prefs [KEY], scene NAME, quit"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
        return true;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Key(string name, bool held)
    {
        Input.SetKey(Input.ParseKey(name), held);
        World.Step();
    }

    // The active object of that name, or of that path "A/B" (each name the parent of the next);
    // the newest where several match, or the Nth made with "NAME#N".
    public static GameObject Find(string path)
    {
        int n = 0;
        int hash = path.LastIndexOf('#');
        // hash > 0 keeps a name that starts with # whole, and a suffix that is not a number stays
        // part of the name. For example, "Button#2" gives path "Button" and n = 2.
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash);
        string[] names = path.Split('/');
        // Names are matched from the last one upward, so "A/B" finds a B whose parent is A; A need
        // not be a root.
        GameObject[] found = World.Live().Where(g => g.activeInHierarchy && Matches(g.transform, names, names.Length - 1)).ToArray();
        // Gives null when fewer than n objects match.
        return n > 0 ? found.ElementAtOrDefault(n - 1) : found.LastOrDefault();
    }

    static bool Matches(Transform t, string[] names, int i)
    {
        if (t == null || t.name != names[i]) return false;
        // A missing parent before index 0 is reached fails the match, so "A/B" does not match a
        // root B.
        return i == 0 || Matches(t.parent, names, i - 1);
    }

    static void Click(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Console.WriteLine("no active object named " + path);
            return;
        }
        Camera cam = Camera.main;
        // Without a main camera the point is the origin, but the object itself is still passed
        // with the press.
        Press(cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero, true, go);
    }

    static void Press(Vector3 at, bool forcing, GameObject target)
    {
        Input.QueuePointer(true, at, forcing, target);
        Input.QueuePointer(false, at, forcing, target);
        World.Step();
        // Runs as many frames as events were queued, two here; Drag follows the same rule.
        World.Step();
    }

    static void Drag(Vector3 from, Vector3 to, float seconds)
    {
        // Moves are spread over the time given. With a FrameStep of 0.02, 0.5 s gives 25 moves,
        // and 0 s still gives 1.
        int frames = Math.Max(1, (int)Math.Round(seconds / World.FrameStep));
        Input.QueuePointer(true, from, false, null);
        // Points run from i/frames up to 1, so the last move lands exactly on `to`.
        for (int i = 1; i <= frames; i++) Input.QueuePointer(true, Vector3.Lerp(from, to, (float)i / frames), false, null);
        Input.QueuePointer(false, to, false, null);
        // One frame for each queued event: the press, each move and the release.
        for (int i = 0; i < frames + 2; i++) World.Step();
    }

    static void Prefs(string key)
    {
        // An empty key lists every pref.
        foreach (KeyValuePair<string, object> p in PlayerPrefs.All)
            if (key == "" || p.Key == key) Console.WriteLine(p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
    }

    static void Look(string path)
    {
        // With no name every root is walked. With a name only the found object is walked, or
        // nothing if it is not found.
        IEnumerable<GameObject> roots = path == ""
            ? World.Live().Where(g => g.transform.parent == null)
            : new[] { Find(path) }.Where(g => g != null);
        foreach (GameObject g in roots) Print(g, 0);
        if (path == "")
            foreach (string control in GUI.Drawn) Console.WriteLine(control);
    }

    static void Print(GameObject go, int depth)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!go.activeInHierarchy) return;
        Vector3 at = go.transform.position;
        Console.WriteLine(new string(' ', depth * 2) + go.name + Content.Describe(go) + " at (" + Mathf.RoundToInt(at.x) + ", " + Mathf.RoundToInt(at.y) + ")");
        foreach (Transform c in go.transform) Print(c.gameObject, depth + 1);
    }
}
