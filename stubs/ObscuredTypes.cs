// Stands in for the anti-cheat toolkit's obscured types: ObscuredPrefs over PlayerPrefs, ObscuredInt, ObscuredString.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        const string defaultKey = "e806f6";
        static string cryptoKey = defaultKey;

        static ObscuredPrefs() { EngineLoop.onReset += () => cryptoKey = defaultKey; }

        public static void SetNewCryptoKey(string key) { cryptoKey = key; }

        // keys and values are stored XORed with the crypto key, as hex
        static byte[] Xor(byte[] b)
        {
            for (int i = 0; i < b.Length; i++) b[i] ^= (byte)cryptoKey[i % cryptoKey.Length];
            return b;
        }
        static string Hide(string s) { return Convert.ToHexString(Xor(Encoding.UTF8.GetBytes(s))); }
        static string Get(string key)
        {
            string k = Hide(key);
            return PlayerPrefs.HasKey(k) ? Encoding.UTF8.GetString(Xor(Convert.FromHexString(PlayerPrefs.GetString(k)))) : null;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(Hide(key), Hide(value)); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(Get(key), out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static bool GetBool(string key, bool defaultValue) { string v = Get(key); return v == null ? defaultValue : v == "1"; }
        public static void SetBool(string key, bool value) { SetString(key, value ? "1" : "0"); }
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(Hide(key)); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(Hide(key)); }
        public static void Save() { PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Holds the plain value. The toolkit's ObscuredInt keeps it encrypted in memory and can detect
    /// tampering.
    /// </summary>
    public struct ObscuredInt
    {
        int value;
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt { value = value }; }
        public static implicit operator int(ObscuredInt o) { return o.value; }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>
    /// The string is likewise kept as is, not encrypted in memory as in the toolkit.
    /// </summary>
    public sealed class ObscuredString
    {
        string value;
        public static implicit operator ObscuredString(string value) { return new ObscuredString { value = value }; }
        public static implicit operator string(ObscuredString o) { return o.value; }
    }
}
