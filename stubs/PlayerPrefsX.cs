// Replacement for the PlayerPrefsX array helper: a float array kept in PlayerPrefs as one string.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetFloatArray(string key, float[] floatArray)
    {
        PlayerPrefs.SetString(key, string.Join(";", floatArray.Select(f => f.ToString(CultureInfo.InvariantCulture))));
    }

    // A missing key gives an empty array.
    public static float[] GetFloatArray(string key)
    {
        string saved = PlayerPrefs.GetString(key);
        return saved == "" ? new float[0] : saved.Split(';').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }
}
