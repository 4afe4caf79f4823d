using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Starts the game through the start program with a fresh prefs file and types commands as a player does.</summary>
public sealed class Driver : IDisposable
{
    /// <summary>Prefs of a player who has seen the parental notice already.</summary>
    public const string Returning = "PopupParental\tint\t1\n";

    readonly string m_prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    readonly StringWriter m_out = new StringWriter();
    readonly TextWriter m_console = Console.Out;

    public Driver(string prefsText = null)
    {
        if (prefsText != null)
        {
            File.WriteAllText(m_prefs, prefsText);
        }
        Console.SetOut(m_out);
        ResetStatics();
        Program.Boot(m_prefs);
    }

    static List<KeyValuePair<FieldInfo, object>> s_fresh;

    /// <summary>A new run of the program starts with the scripts' static state as a new process has it.</summary>
    static void ResetStatics()
    {
        if (s_fresh == null)
        {
            s_fresh = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in typeof(PlayerState).Assembly.GetTypes())
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!t.ContainsGenericParameters && !f.IsLiteral && !f.IsInitOnly)
                    {
                        s_fresh.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> f in s_fresh)
        {
            f.Key.SetValue(null, f.Value);
        }
    }

    /// <summary>Types the commands, one a line; returns what the game printed meanwhile.</summary>
    public string Type(params string[] commands)
    {
        int start = m_out.GetStringBuilder().Length;
        foreach (string c in commands)
        {
            Program.Execute(c);
        }
        return m_out.ToString().Substring(start);
    }

    /// <summary>Ends the program and starts it again on the same prefs file.</summary>
    public void Restart()
    {
        EngineHost.ApplicationQuit();
        ResetStatics();
        Program.Boot(m_prefs);
    }

    public string Output { get { return m_out.ToString(); } }

    public void Dispose()
    {
        Console.SetOut(m_console);
        EngineHost.Reset();
        File.Delete(m_prefs);
    }
}
