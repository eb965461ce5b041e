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

    // held XORed with a random key, as the real type keeps it out of plain sight in memory
    public struct ObscuredInt
    {
        int key, hidden;

        public static implicit operator ObscuredInt(int value)
        {
            int k = System.Random.Shared.Next();
            return new ObscuredInt { key = k, hidden = value ^ k };
        }
        public static implicit operator int(ObscuredInt o) { return o.hidden ^ o.key; }
        public override string ToString() { return ((int)this).ToString(); }
    }

    public sealed class ObscuredString
    {
        readonly char key;
        readonly char[] hidden;

        ObscuredString(string value)
        {
            key = (char)System.Random.Shared.Next(1, char.MaxValue);
            hidden = Xor(value.ToCharArray(), key);
        }
        static char[] Xor(char[] c, char k)
        {
            for (int i = 0; i < c.Length; i++) c[i] ^= k;
            return c;
        }

        public static implicit operator ObscuredString(string value) { return value is null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString o) { return o is null ? null : new string(Xor((char[])o.hidden.Clone(), o.key)); }
        public override string ToString() { return this; }
    }
}
