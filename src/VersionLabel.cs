/*
 * Lazily reads the bundle version text from the Resources asset System/BundleVersion and caches it
 * in a static field.
 */
using UnityEngine;

public class VersionLabel
{
    static string m_version = string.Empty;

    /// <summary>
    /// "Resources/System/BundleVersion"を取得します.
    /// </summary>
    public static string version {
        get {
            // Empty means not loaded yet; if the asset is missing or its text is empty, "?" is
            // cached, so later reads return it without loading again.
            if (m_version == string.Empty) {
                TextAsset bundle = Resources.Load("System/BundleVersion") as TextAsset;
                if (bundle != null)
                {
                    m_version = bundle.text;
                }

                if (m_version == string.Empty) {
                    // 公開前チェック用
                    // これが表示されるなら何かおかしいので修正が必要.
                    m_version = "?";
                }
            }

            return m_version;
        }
    }
}
