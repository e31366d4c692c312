using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// PlayerPrefs with a verification hash per key: a value edited outside the game reads back as the default.
public class PlayerPrefsElite
{
    const string HASH_SUFFIX = "_elite";
    const string SECRET = "FTK-PlayerPrefsElite";

    static string Hash(string _key, string _value)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(SECRET + "|" + _key + "|" + _value));
            return Convert.ToBase64String(hash);
        }
    }

    static bool Verify(string _key, string _value)
    {
        return PlayerPrefs.HasKey(_key) && PlayerPrefs.GetString(_key + HASH_SUFFIX, string.Empty) == Hash(_key, _value);
    }

    public static void SetInt(string _key, int _value)
    {
        PlayerPrefs.SetInt(_key, _value);
        PlayerPrefs.SetString(_key + HASH_SUFFIX, Hash(_key, _value.ToString()));
    }

    public static int GetInt(string _key)
    {
        int value = PlayerPrefs.GetInt(_key, 0);
        return Verify(_key, value.ToString()) ? value : 0;
    }

    public static void SetString(string _key, string _value)
    {
        _value = _value ?? string.Empty;
        PlayerPrefs.SetString(_key, _value);
        PlayerPrefs.SetString(_key + HASH_SUFFIX, Hash(_key, _value));
    }

    public static string GetString(string _key)
    {
        string value = PlayerPrefs.GetString(_key, string.Empty);
        return Verify(_key, value) ? value : string.Empty;
    }
}
