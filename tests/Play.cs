using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game in the player, with its own data folder: commands go in as typed, printed lines come out.
/// A save can be prepared before the start, as a user's earlier play would have left it. The start resets the engine
/// and the store and ad stand-ins, so a test's own paid call (Services.Store.SetPaid) comes after it.
/// </summary>
public sealed class Play
{
    public readonly StringWriter Out = new StringWriter();
    public readonly string Dir;
    public GamePlayer Player { get; private set; }

    public Play(IDictionary<string, int> save = null, string dir = null)
    {
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        if (save != null)
        {
            Engine.Reset(Dir);
            foreach (var kv in save) PlayerPrefs.SetInt(kv.Key, kv.Value);
            PlayerPrefs.Save();
        }
        BasePageManager.sharedData.Clear();
        Player = new GamePlayer(Dir, Out);
    }

    /// <summary>Starts the game again on the same data folder, as a second run would.</summary>
    public Play Restart() => new Play(null, Dir);

    public Play Do(params string[] commands)
    {
        foreach (string c in commands) Player.Exec(c);
        return this;
    }

    public string[] Lines => Out.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
    public bool Saw(string line) => Lines.Contains(line);
    public int Count(string line) => Lines.Count(l => l == line);

    /// <summary>Forgets what was printed so far.</summary>
    public Play Clear() { Out.GetStringBuilder().Clear(); return this; }

    /// <summary>From launch to the map: the launch, the home intro, Play, the story skipped page by page.</summary>
    public Play ToMap() => Do("wait 18", "tap Play", "wait 9", "tap Skip", "wait 3", "tap Skip", "wait 3", "tap Skip", "wait 5");
}
