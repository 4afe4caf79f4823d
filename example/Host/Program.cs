// The start program: plays the engine's part for the game's scripts. It sets the project settings,
// registers a builder for each scene, loads MainMenu and then reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the game from text commands: Main boots the main menu, then Execute runs each input line,
/// mostly by acting through UICamera or EngineHost and then stepping the engine.
/// </summary>
public static class Program
{
    public static readonly string PrefsVariable = "GAME_PREFS";

    public static void Main(string[] args)
    {
        // When the variable is unset or empty, prefs go to .towerdefence.prefs in the user's home
        // folder.
        string prefs = Environment.GetEnvironmentVariable(PrefsVariable);
        if (string.IsNullOrEmpty(prefs))
        {
            prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".towerdefence.prefs");
        }
        Boot(prefs);
        string line;
        // Reads lines until end of input or until Execute returns false.
        // EngineHost.ApplicationQuit runs after the loop in both cases.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Execute(line))
            {
                break;
            }
        }
        EngineHost.ApplicationQuit();
    }

    /// <summary>Starts the game as the engine starts the build: settings, scenes, then the first scene.</summary>
    public static void Boot(string prefsFile)
    {
        // Reset comes first, followed by the prefs path and a fixed seed of 1, all before any
        // scene is registered or built.
        EngineHost.Reset();
        PlayerPrefs.FilePath = prefsFile;
        EngineHost.Seed(1);
        ProjectSettings.Apply();
        // All four builders are registered before the first Load, and one Step follows the load
        // before any command is read.
        EngineHost.RegisterScene(SceneHelper.MainMenu, MainMenuScene.Build);
        EngineHost.RegisterScene(SceneHelper.GameView, GameViewScene.Build);
        EngineHost.RegisterScene(SceneHelper.Credits, CreditsScene.Build);
        EngineHost.RegisterScene(SceneHelper.Comic, ComicScene.Build);
        SceneHelper.Load(SceneHelper.MainMenu);
        EngineHost.Step();
    }

    /// <summary>Runs one typed command; false when the program is to end.</summary>
    public static bool Execute(string line)
    {
        // Splits the line into at most two parts, the command and the rest: "touch 120 -40" gives
        // "touch" and "120 -40". arg is "" for a bare command.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line does not step. It only reports whether the game has asked to quit.
            return !EngineHost.QuitRequested;
        }
        string arg = words.Length > 1 ? words[1].Trim() : "";
        // Command names are case-insensitive. Input commands are followed by one Step, wait runs
        // for the given seconds, show prints without stepping, and quit ends at once.
        switch (words[0].ToLowerInvariant())
        {
            case "click":
                if (!UICamera.Tap(Tappable(arg)))
                {
                    Console.WriteLine("[Host] nothing to tap named '" + arg + "'");
                }
                EngineHost.Step();
                break;
            case "press":
                if (!UICamera.Press(Tappable(arg)))
                {
                    Console.WriteLine("[Host] nothing to press named '" + arg + "'");
                }
                EngineHost.Step();
                break;
            case "touch":
                UICamera.Touch(Point(arg));
                EngineHost.Step();
                break;
            case "move":
                UICamera.Move(Point(arg));
                EngineHost.Step();
                break;
            case "release":
                UICamera.Release();
                EngineHost.Step();
                break;
            case "wait":
                // Parsed with the invariant culture, so "wait 1.5" uses a dot as the decimal
                // separator.
                EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "key":
                // Only escape is recognised; any other key name just steps once.
                if (arg.ToLowerInvariant() == "escape")
                {
                    EngineHost.PressKey(KeyCode.Escape);
                }
                EngineHost.Step();
                break;
            case "focus":
                // "focus on" gives focus, and any other argument takes it away.
                EngineHost.SetFocus(arg.ToLowerInvariant() == "on");
                EngineHost.Step();
                break;
            case "show":
                Console.Write(Status());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("[Host] unknown command: " + words[0]);
                break;
        }
        // Checked after every command, so a quit requested by the game also ends the loop.
        return !EngineHost.QuitRequested;
    }

    /// <summary>The object of that name a finger can reach: active in the hierarchy with an enabled collider.</summary>
    public static GameObject Tappable(string name)
    {
        // Returns the first match in EngineHost.Objects, or null. Two reachable objects with the
        // same name resolve to the earlier one.
        return EngineHost.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.collider != null && o.collider.enabled);
    }

    static Vector3 Point(string arg)
    {
        string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // "120 -40" becomes (120, -40, 0); z is always 0.
        return new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
    }

    /// <summary>One status block: what a player sees of the game's state.</summary>
    public static string Status()
    {
        var s = new System.Text.StringBuilder();
        s.AppendLine("scene: " + Application.loadedLevelName);
        IEnumerable<string> panels = EngineHost.Objects.Where(o => o.activeInHierarchy && o.GetComponent<UIPanel>() != null).Select(o => o.name);
        s.AppendLine("panels: " + string.Join(", ", panels));
        PlayerState player = PlayerState.Instance;
        if (player != null)
        {
            s.AppendLine("coins: " + player.Coins + ", yin-yangs: " + player.Yangs + ", xp: " + player.Xp + ", stage: " + player.StageToLoad + ", difficulty: " + player.Difficulty);
            // The level, wall and mana line needs both a PlayerState and a GameState. Mana is
            // truncated to an int.
            if (GameState.Instance != null)
            {
                s.AppendLine("level: " + LevelManager.Instance.CurrentLevelNum + ", wall HP: " + player.HPCurrent + "/" + player.HPMax + ", mana: " + (int)player.ManaCurrent + "/" + player.ManaMax);
            }
        }
        if (UnitFactory.Instance != null)
        {
            s.AppendLine("enemies: " + UnitFactory.Instance.AliveUnitsCount + ", golems: " + UnitFactory.Instance.AliveGolemCount);
        }
        // Only slot 1 is checked before all three sprite names are read. The main menu build sets
        // all three together.
        if (player != null && player.SpellSlot1 != null)
        {
            s.AppendLine("spell slots: " + player.SpellSlot1.spriteName + ", " + player.SpellSlot2.spriteName + ", " + player.SpellSlot3.spriteName);
        }
        foreach (UILabel label in EngineHost.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<UILabel>()))
        {
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            {
                // Line breaks are flattened so each label takes one line: "a\r\nb" prints as "a |
                // b".
                s.AppendLine(label.name + ": " + label.text.Replace("\r", "").Replace("\n", " | "));
            }
        }
        return s.ToString();
    }
}
