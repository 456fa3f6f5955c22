using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Starts the host on its own saved-progress file and plays commands, as the README does.</summary>
public sealed class Play : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    public readonly Host Host;

    /// <summary>A fresh profile; with tutorialDone the first run's tutorial is marked as played.</summary>
    public Play(bool tutorialDone = true, int coins = 0)
    {
        if (tutorialDone || coins > 0)
        {
            Engine.Reset();
            PlayerPrefs.LoadFrom(prefs);
            if (tutorialDone) DataRecord.SetBool("tutorial", false);
            if (coins > 0) DataRecord.SetItem(ItemType.金币, coins);
            PlayerPrefs.Save();
        }
        Host = new Host(prefs);
    }

    /// <summary>Runs the lines and returns what they printed.</summary>
    public string Run(params string[] lines) { return string.Concat(lines.Select(Host.Run)); }

    public static GameObject Panel(string name) { return UIManager.Instance.GetPanel(name); }
    public static bool Shown(string name) { return UIManager.Instance.IsPanelActive(name); }
    public static string TextOf(GameObject root, string path) { return root.transform.FindChild(path).GetComponent<Text>().text; }

    public void Dispose() { File.Delete(prefs); }
}
