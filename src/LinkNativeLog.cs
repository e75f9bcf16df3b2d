using UnityEngine;

/// <summary>
/// LINK native log.
/// </summary>
public class LinkNativeLog {
    private static AndroidJavaClass m_adroidLogClass;

    /// <summary>
    /// Show log message.
    /// </summary>
    /// <param name="msg">Message.</param>
    public static void show(string msg) {
        // The Java class handle is created lazily on the first log and reused after that.
        if (m_adroidLogClass == null) {
            m_adroidLogClass = new AndroidJavaClass("android.util.Log");
        }
        // Logged at info level under the tag "LinkWrapper"; the int that comes back is ignored.
        m_adroidLogClass.CallStatic<int>("i", "LinkWrapper", msg);
    }
}
