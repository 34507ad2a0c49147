/*
 * Wraps PlayerPrefs so that every key is stored in encoded form. The key's UTF-8 bytes go through
 * AESEncrypt.Encode with fixed key and IV bytes and are saved as Base64. Int and float values are
 * stored unchanged under the encoded key, while string values are encoded the same way and decoded
 * on read. Lookups depend on EncryptString returning the same text for the same key on every call.
 */
using System;
using System.Text;
using UnityEngine;
using Common.Util;

public static class EncryptedPlayerPrefs
{
    private static readonly byte[] s_key = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
    private static readonly byte[] s_iv = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");

    public static void SetInt(string key, int value)
    {
        // Only the empty string is rejected; the method logs an error and writes nothing. Every
        // key-taking method below repeats this check.
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return;
        }

        PlayerPrefs.SetInt(EncryptString(key), value);
    }

    public static void SetFloat(string key, float value)
    {
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return;
        }

        PlayerPrefs.SetFloat(EncryptString(key), value);
    }

    public static void SetString(string key, string value)
    {
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return;
        }

        // Empty values are refused too, so this method never stores an empty string.
        if (string.Empty == value)
        {
            DalnoTix.LogError("value is empty.", true);
            return;
        }

        PlayerPrefs.SetString(EncryptString(key), EncryptString(value));
    }

    public static int GetInt(string key)
    {
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return 0;
        }

        // A key that was never set yields PlayerPrefs' default of 0.
        return PlayerPrefs.GetInt(EncryptString(key));
    }

    public static float GetFloat(string key)
    {
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return 0.0f;
        }

        return PlayerPrefs.GetFloat(EncryptString(key));
    }

    public static string GetString(string key)
    {
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return string.Empty;
        }

        // Reverses both steps: the stored text is Base64-decoded, passed through
        // AESEncrypt.Decode, then read as UTF-8.
        return DecryptString(PlayerPrefs.GetString(EncryptString(key)));
    }

    public static bool HasKey(string key)
    {
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return false;
        }

        return PlayerPrefs.HasKey(EncryptString(key));
    }

    public static void DeleteKey(string key)
    {
        if (string.Empty == key)
        {
            DalnoTix.LogError("key is empty.", true);
            return;
        }

        PlayerPrefs.DeleteKey(EncryptString(key));
    }

    /// <summary>
    /// Writes PlayerPrefs to disk now instead of waiting for Unity's own save on quit.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Base64 turns the encoded bytes into printable text that PlayerPrefs accepts as a key or
    /// value.
    /// </summary>
    private static string EncryptString(string toEncrypt)
    {
        var bToEncrypt = Encoding.UTF8.GetBytes(toEncrypt);

        var bEncrypt = AESEncrypt.Encode(bToEncrypt, 0, bToEncrypt.Length, s_key, s_iv);
        return Convert.ToBase64String(bEncrypt, 0, bEncrypt.Length);
    }

    /// <summary>
    /// Convert.FromBase64String throws FormatException if the stored text is not valid Base64.
    /// </summary>
    private static string DecryptString(string toDecrypt)
    {
        var bToDecrypt = Convert.FromBase64String(toDecrypt);

        var bDecrypted = AESEncrypt.Decode(bToDecrypt, 0, bToDecrypt.Length, s_key, s_iv);
        return Encoding.UTF8.GetString(bDecrypted);
    }
}
