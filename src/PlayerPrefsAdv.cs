using UnityEngine;

/// <summary>Bools kept in PlayerPrefs as ints (1 true, 0 false).</summary>
public static class PlayerPrefsAdv
{
    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
