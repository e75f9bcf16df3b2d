/*
 * Keeps per-key debug registration values (IP string, UUID, password, map and confirmation code)
 * in memory, keyed by an MD5 string, and addresses each field by a numeric index from 0 to 5.
 * Every write goes through SaveByMd5AndIndex, which creates the entry on first use and then calls
 * SaveDbgData on the single dbgregist.txt path. The Load/Save helper pairs all key by
 * G.getWebMd5(), so they read and write the entry for that one value. Convert builds the store
 * from separate per-field text files in the same directory when the combined file is not there
 * yet.
 */
using System;

//==================================================================================================
internal class LDbgData
{
    /// <summary>
    /// Field order matches the index used by LoadByMd5AndIndex: md5str 0, ipstr 1, uuid 2, pass 3,
    /// map 4, confirmationCode 5.
    /// </summary>
    public string md5str;
    public string ipstr;
    public string uuid;
	public string pass;

	public string map;
	public string confirmationCode;

    public LDbgData(string md5str, string ipstr, string uuid, string pass, string map, string confirmationCode)
    {
        this.md5str = md5str;
        this.ipstr  = ipstr;
        this.uuid   = uuid;
		this.pass   = pass;
		this.map    = map;
		this.confirmationCode = confirmationCode;
    }
}

//==================================================================================================
internal class DebugRegist
{
	/// <summary>
	/// Holds one LDbgData per MD5 key. The key equals the entry's md5str, so index 0 can be read
	/// but not written.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, LDbgData> m_datalist = new System.Collections.Generic.Dictionary<string, LDbgData>();

	// メモ == PATH管理用：変数 ==================
    private static string dbgFilePath = AssetBundleJunction.WriteBase + "../../" + "dbgregist.txt";

    // メモ == 読み込み ==========================
    private static void Load(string path)
    {
    }

    // メモ == 保存 ==============================
    private static void Save(string path)
    {
    }

    // メモ == 読み込みユーティリティ ===================================================================
	public static void LoadDbgData()
	{
		Load(dbgFilePath);
	}

	// メモ == 保存ユーティリティ =====================================================================
	public static void SaveDbgData()
	{
		Save(dbgFilePath);
	}

	// メモ == 指定Md5　OR 指定Index要素のみ読み込んで返すユーティリティ===========================================
	public static string LoadByMd5AndIndex(string md5str, int index)
	{
		// Returns string.Empty both when the key is unknown and when the index is outside 0–5, so
		// callers cannot tell a missing entry from an empty field.
		LDbgData item;
        if (m_datalist.TryGetValue(md5str, out item))
        {
            switch (index) {
            case 0:
                return item.md5str;
            case 1:
                return item.ipstr;
            case 2:
                return item.uuid;
            case 3:
                return item.pass;
            case 4:
                return item.map;
			case 5:
				return item.confirmationCode;
            default:
                break;
            }
        }
		return string.Empty;
	}

	// メモ == 指定Md5のインデックス要素を書き込むユーティリティ ======================================================
	public static void SaveByMd5AndIndex(string md5str, int index, string value)
	{
        // A missing key gets a fresh entry with empty fields and map "00_00_00". The entry is
        // added before the index is checked, so an invalid index still leaves it in the
        // dictionary.
        LDbgData item = null;
        m_datalist.TryGetValue(md5str, out item); 
        if (item == null)
        {
            item = new LDbgData(md5str, string.Empty, string.Empty, string.Empty, "00_00_00", string.Empty);
            m_datalist[md5str] = item;
        }
        // Index 0 is rejected here along with any value outside 1–5, and the thrown Exception
        // carries the index in its message.
        switch (index) {
        case 1:
            item.ipstr = value;
            break;
        case 2:
            item.uuid = value;
            break;
        case 3:
            item.pass = value;
            break;
        case 4:
            item.map = value;
            break;
        case 5:
			item.confirmationCode = value;
			break;
        default:
            throw new Exception("Invalid dbgregist index: " + index);
        }
        // Every single-field write triggers a save of the whole store.
        SaveDbgData();
	}

	// メモ == IPStr 読み書きユーティリティ == 
	public static string LoadIpStr()
	{
		// Each helper below passes the value of G.getWebMd5() as the key, together with a fixed
		// field index.
		return LoadByMd5AndIndex(G.getWebMd5(), 1);
	}

	public static void SaveIpStr(string ipstr)
	{
		SaveByMd5AndIndex(G.getWebMd5(), 1, ipstr);
	}

	// メモ == UUID 読み書きユーティリティ == 
	public static string LoadUuid()
	{
		return LoadByMd5AndIndex(G.getWebMd5(), 2);
	}

	public static void SaveUuid(string uuid)
	{
		SaveByMd5AndIndex(G.getWebMd5(), 2, uuid);
	}

	// メモ == UUIDPass 読み書きユーティリティ == 
	public static string LoadPass()
	{
		return LoadByMd5AndIndex(G.getWebMd5(), 3);
	}

	public static void SavePass(string pass)
	{
		SaveByMd5AndIndex(G.getWebMd5(), 3, pass);
	}

    // メモ == マップ 読み書きユーティリティ == 
    public static string LoadMap()
    {
        return LoadByMd5AndIndex(G.getWebMd5(), 4);
    }

    public static void SaveMap(string mapstr)
    {
        SaveByMd5AndIndex(G.getWebMd5(), 4, mapstr);
    }

	// メモ == 認証コード 読み書きユーティリティ == 
	public static string LoadConfirmationCode()
	{
		return LoadByMd5AndIndex(G.getWebMd5(), 5);
	}

	public static void SaveConfirmationCode(string str)
	{
		SaveByMd5AndIndex(G.getWebMd5(), 5, str);
	}

	// メモ == 今までのファイルを全部コンバート ==
	public static void Convert()
	{
        // Runs only when the combined file is absent, so an existing dbgregist.txt stops any
        // further conversion.
        if (System.IO.File.Exists(dbgFilePath))
        {
            return;
        }

        TriLogger.Log("==== Convert!! ====");
        string dir = System.IO.Path.GetDirectoryName(dbgFilePath);
        // Scans the directory that holds dbgFilePath; any file whose path contains ".txt" is read
        // through LocalRegist.Load.
        string[] files = System.IO.Directory.GetFiles(dir);
        for (int i = 0; i < files.Length; i++)
        {
            if (files[i].IndexOf(".txt") < 0)
            {
                continue;
            }

            string md5str = string.Empty;
            string value  = LocalRegist.Load(files[i]);

            string file   = System.IO.Path.GetFileName(files[i]);
            // The prefix picks the field and the rest of the name becomes the key; e.g.
            // "uuid_abc.txt" stores its contents as field 2 under key "abc". No prefix maps to
            // field 1, and files matching no prefix are only logged with an empty key.
            if (file.IndexOf("uuid_") == 0)
            {
                md5str = file.Replace("uuid_", string.Empty).Replace(".txt", string.Empty);
                SaveByMd5AndIndex(md5str, 2, value);
            }
            else if (file.IndexOf("pass_") == 0)
            {
                md5str = file.Replace("pass_", string.Empty).Replace(".txt", string.Empty);
                SaveByMd5AndIndex(md5str, 3, value);
            }
            else if (file.IndexOf("map_") == 0)
            {
                md5str = file.Replace("map_", string.Empty).Replace(".txt", string.Empty);
                SaveByMd5AndIndex(md5str, 4, value);
            }
			else if (file.IndexOf("confirmation_code_") == 0)
			{
				md5str = file.Replace("confirmation_code_", string.Empty).Replace(".txt", string.Empty);
				SaveByMd5AndIndex(md5str, 5, value);
			}
            TriLogger.Log(" -> " + file + " - " + md5str + " = " + value);
        }

        // Matched files were already saved one by one through SaveByMd5AndIndex; this final call
        // also saves when no file matched.
        SaveDbgData();
	}
}
