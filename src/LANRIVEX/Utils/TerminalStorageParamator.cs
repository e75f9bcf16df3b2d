/*
 * Keeps small string, int and float values on the device through Unity's PlayerPrefs, so they
 * never need a server round trip. Every Save, Load and DeleteKey overload first sends its key
 * through GeneratePrefsKey, which adds a world prefix. Values saved here can therefore only be
 * found again through this class, not through PlayerPrefs with the bare key.
 */
using UnityEngine;

namespace LANRIVEX.Utils
{
    /// <summary>
    /// 端末単位でのデータの保存を行うクラス<br />
    /// 通信回数を増やしたくない一時的なデータを保存する際に使用する
    /// </summary>
    public static class TerminalStorageParamator
    {
        /// <summary>
        /// The world name is fixed at "w1", so every key gets that same prefix.
        /// </summary>
        public static string CurrentWorld { get { return "w1"; } }

        /// <summary>
        /// For example, key "level" is stored under "w1_level".
        /// </summary>
        static string GeneratePrefsKey(string key)
        {
            return CurrentWorld + "_" + key;
        }

        /// <summary>
        /// 指定したキーに文字列を保存する
        /// </summary>
        public static void Save(string key, string param)
        {
            PlayerPrefs.SetString(GeneratePrefsKey(key), param);
        }

        /// <summary>
        /// Each value type has its own Save and Load pair, and callers must load a key with the
        /// same type they saved it with.
        /// </summary>
        public static void Save(string key, int param)
        {
            PlayerPrefs.SetInt(GeneratePrefsKey(key), param);
        }

        public static void Save(string key, float param)
        {
            PlayerPrefs.SetFloat(GeneratePrefsKey(key), param);
        }

        /// <summary>
        /// 指定したキーに保存された文字列を取得する<para />
        /// 保存されていない場合はdefaultParamを代わりに返す
        /// </summary>
        public static string Load(string key, string defaultParam)
        {
            return PlayerPrefs.GetString(GeneratePrefsKey(key), defaultParam);
        }

        public static int Load(string key, int defaultParam)
        {
           return PlayerPrefs.GetInt(GeneratePrefsKey(key), defaultParam);
        }

        public static float Load(string key, float defaultParam)
        {
            return PlayerPrefs.GetFloat(GeneratePrefsKey(key), defaultParam);
        }

        /// <summary>
        /// Removes only the prefixed entry. No method here calls PlayerPrefs.Save, so writes reach
        /// disk only when Unity flushes them.
        /// </summary>
        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(GeneratePrefsKey(key));
        }
    }
}
