using UnityEngine;

/// <summary>
/// Typed settings over PlayerPrefs: a bool is kept as 1 or 0, and every set is saved at once so
/// the settings outlive the program.
/// </summary>
public static class DRALADEXPlayerPrefs
{
    public static bool GetBool(string key, bool defValue)
    {
        return PlayerPrefs.GetInt(key, defValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static int GetInt(string key, int defValue)
    {
        return PlayerPrefs.GetInt(key, defValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
