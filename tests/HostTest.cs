using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays on a fresh world and a fresh prefs file, through the same host as the console.</summary>
public abstract class HostTest : IDisposable
{
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    protected readonly StringWriter Log = new StringWriter();
    protected GameHost Host;

    protected HostTest() { Start(); }

    public void Dispose() { File.Delete(Prefs); }

    /// <summary>A new start of the program on the same prefs file.</summary>
    protected void Start() { Host = new GameHost(Prefs, Log); }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands) Host.Command(command);
    }

    protected static List<string> Labels { get { return GameHost.Labels(); } }
    protected static List<string> Buttons { get { return GameHost.VisibleButtons().Select(b => b.gameObject.name + (b.enable ? "" : " (off)")).ToList(); } }
    protected static IEnumerable<T> All<T>() where T : class { return Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null); }
    protected static GameController Game { get { return GameController.Instance; } }

    protected void SkipTutorial() { Run("tap next", "tap next", "tap ok"); }

    protected void ToCharacters()
    {
        SkipTutorial();
        Run("tap start");
    }

    protected void ToBullets(params string[] players)
    {
        ToCharacters();
        foreach (var player in players) Run("tap " + player);
        Run("tap next");
    }

    /// <summary>Bullets, the turn screen, Gun.</summary>
    protected void ToGun(string bullet, params string[] players)
    {
        ToBullets(players);
        Run("tap " + bullet, "tap next", "tap next");
    }

    /// <summary>Fires for each player in turn until the drawn one is hit.</summary>
    protected void FireUntilHit()
    {
        while (true)
        {
            Run("drag trigger -3 0");
            if (Game.currentCharacterIndex == Game.luckyCharacterIndex) return;
            Run("tap next", "tap next");
        }
    }
}
