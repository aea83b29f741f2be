// Stand-in for the PlayerPrefsX add-on: bool and string arrays stored through PlayerPrefs. Empty
// strings survive the round trip.
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBoolArray(string key, bool[] values)
    {
        PlayerPrefs.SetString(key, new string(values.Select(v => v ? '1' : '0').ToArray()));
    }

    public static bool[] GetBoolArray(string key)
    {
        return PlayerPrefs.GetString(key).Select(c => c == '1').ToArray();
    }

    public static void SetStringArray(string key, string[] values)
    {
        PlayerPrefs.SetString(key, JsonSerializer.Serialize(values));
    }

    public static string[] GetStringArray(string key)
    {
        return PlayerPrefs.HasKey(key) ? JsonSerializer.Deserialize<string[]>(PlayerPrefs.GetString(key)) : new string[0];
    }
}
