// Test helper: starts the host from the start with an empty temporary PlayerPrefs file and a
// fixed seed, types its commands and collects what it prints.
using System;
using System.IO;
using UnityEngine;

public sealed class Play : IDisposable
{
    readonly StringWriter _out = new StringWriter();
    readonly TextWriter _console = Console.Out;
    /// <summary>
    /// A unique file in the temp folder when no path is given.
    /// </summary>
    public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public Play(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefsPath = null)
    {
        if (prefsPath != null) PrefsPath = prefsPath;
        // Everything the host prints goes into _out until Dispose puts the console back.
        Console.SetOut(_out);
        // Seed 1 makes every run's randomness the same.
        Host.Start(PrefsPath, 1, platform);
    }

    // Types the commands, one a line; returns what they printed.
    public string Do(params string[] commands)
    {
        // Do returns only what its own commands printed, not the earlier output.
        int from = _out.GetStringBuilder().Length;
        foreach (string c in commands) Host.Execute(c);
        return _out.ToString().Substring(from);
    }

    public string Output { get { return _out.ToString(); } }

    public void Dispose()
    {
        Console.SetOut(_console);
        // GetTempPath ends with a separator and GetDirectoryName doesn't, so one is trimmed; a
        // file in any other folder is left for its owner to delete.
        if (Path.GetDirectoryName(PrefsPath) == Path.GetTempPath().TrimEnd('/') && File.Exists(PrefsPath)) File.Delete(PrefsPath);
    }
}
