/*
 * Loads comma-separated tables through DataloadManager and keeps each data row as its raw line,
 * keyed by one column converted to T, along with a map from header names to column positions. A
 * load must finish before lookups. Param and Column re-split the stored line and convert one cell
 * by position with CastUtil.String2Type, while ParamRecord converts cells by header name. isReady
 * is cleared when a load starts and set once a file has been read.
 */
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Paramデータの外部参照を格納する.
/// </summary>
public class ParamHolder<T> {

    public bool isReady;
    public Dictionary<T, string> lineDict;//パラメータの行
    public List<T> idList;//ID番号
    public Dictionary<string, int> headerColumns;
    public string m_dataPath = string.Empty;
    public ParamHolder() {
        isReady = false;
        lineDict = new Dictionary<T, string>();
        idList = new List<T>();
        headerColumns = new Dictionary<string, int>();
    }

    //paramデータをロード
    private void _LoadFromCSV(string folderPath, List<string> dataPaths, byte keyindex) {
        if (dataPaths.Count > 0) {
            this.m_dataPath = dataPaths[0];
        }
        isReady = false;
        lineDict.Clear();
        idList.Clear();
        headerColumns.Clear();
        foreach (var dataPath in dataPaths) {
            var targetFilePath = folderPath + dataPath;
            TextAsset csv = DataloadManager.LoadAsTextAsset(targetFilePath, false);
            // A file that fails to load is logged and skipped; isReady ends true only if at least
            // one file was read.
            if (csv == null)
            {
                TriLogger.LogError("Text loading failure: " + targetFilePath);
                continue;
            }
            string[] lines = csv.text.Split('\n');

            //最初の行を飛ばしてデータを回す
            for (int i = 0; i < lines.Length; i++) {
                // Because every space and tab is stripped, cell values cannot contain them.
                string line = lines[i].Replace("\r", string.Empty)
                                        .Replace("\n", string.Empty)
                                        .Replace("\t", string.Empty)
                                        .Replace(" ", string.Empty);
                string[] entries = line.Split(",".ToCharArray());
                // Blank lines and single-cell lines are skipped, including a header of that shape.
                if (entries.Length < 2) {
                    continue;
                }

                if (i == 0) {
                    //header
                    var columns = line.Replace("//", string.Empty).Split(',');
                    var index = 0;
                    foreach (var columnName in columns) {
                        this.headerColumns[columnName] = index++;
                    }
                }

                if (entries[0] == "//") {
                    //備考列はスルー
                    continue;
                }
                if (entries[0] == "+") {
                    continue;
                }
                // Dictionary.Add throws when two rows share a key, even if they come from
                // different files.
                T id = (T)System.Convert.ChangeType(entries[keyindex], typeof(T));
                this.idList.Add(id);
                this.lineDict.Add(id, line);
            }
            isReady = true;
        }

    }

    public void LoadFromCSV(List<string> dataPaths, byte keyindex = 0) {
        // The prefix is concatenated directly, so dataPaths are relative to "Data/Tables/".
        _LoadFromCSV("Data/Tables/", dataPaths, keyindex);
    }

    public void LoadFromCSV(string dataPath) {
        var paths = new List<string>();
        paths.Add(dataPath);
        this.LoadFromCSV(paths);
    }

    public void LoadFromCSV(string folderPath, string dataPath, byte keyindex = 0) {
        _LoadFromCSV(folderPath, new List<string>{dataPath}, keyindex);
    }

    public int ColumnIndexOf(string columnName) {
        int index = -1;
        if (this.headerColumns.TryGetValue(columnName, out index)) {
            return index;
        }

        return -1;
    }
    
    //データ数取得
    public int RecordCount() {
        return lineDict.Count;
    }

    // ロード済みデータの取得
    public ParamRecord RecordAt(int index) {
        // The index follows load order as kept in idList.
        var id = this.idList[index];
        return new ParamRecord(this, this.lineDict[id]);
    }

    // ロード済みデータの取得
    public string Record(T id) {
        string retStr;
        if (lineDict.TryGetValue(id, out retStr)) {
            return retStr.Replace("\\n", "\n");   // csv内の改行コードで改行してくれないので
        }
        return null;
    }

    // ロード済みのデータをコラム番号で指定した位置のデータを取り出す
    //パラメータで指定するとboxingが起こりそうなので廃止
    public static U Column<U>(string line, int cidx) {
        if (line == null) {
            //オブジェクトのnull比較じゃないと気持ち悪くて無理。
            return default(U);
        } 
        string[] cols = line.Split(",".ToCharArray());
        // An index past the last cell, or a cell that will not convert, is logged and yields
        // default(U).
        if (cidx < cols.Length) {
            U retval;
            if (!CastUtil.String2Type<U>(cols[cidx], out retval)) {
                //数値にキャストできないからエラー投げてdefault返す
                TriLogger.LogError(line);
                return default(U);
            }
            return retval;
        } else {
            //数が異常
            TriLogger.LogError(line);
        }

        return default(U);
    }

    // 指定したIDのレコードの最初の値の列 (1列目) を取り出す
    public U Param<U>(T id) {
        // Column 1 is the one after the default key column 0.
        return Param<U>(id, 1);
    }

    // 指定したIDのレコードから指定した列の値を取り出す
    public U Param<U>(T id, int cidx) {
        return ParamHolder<T>.Column<U>(Record(id), cidx);
    }

    // 指定したレコードの存在を確認
    public bool Exist(T id) {
        if (Record(id) == null) {
            return false;
        }
        return true;
    }

    // データを解放する
    public void Cleanup() {
        // Only lineDict is emptied; idList and headerColumns keep their contents until the next
        // load.
        isReady = false;
        lineDict.Clear();
    }

    public void DebugDisp() {
        string str = string.Empty;
        foreach (var pair in lineDict) {
            str += pair.Key + ":" + pair.Value + "\n";
        }
        TriLogger.Log(str);
    }
    
    public class ParamRecord {
        private ParamHolder<T> parent;
        private string line;
        private string[] entries;

        public ParamRecord(ParamHolder<T> parent, string line) {
            this.parent = parent;
            this.line = line;
            this.entries = line.Split(",".ToCharArray());
        }
    
        /// <summary>
        /// Unlike Column, an unknown column name or a row that is too short returns default(U)
        /// without logging.
        /// </summary>
        public U ValueOf<U>(string columnName) {
            var index = this.parent.ColumnIndexOf(columnName);
            if (index >= 0 && index < this.entries.Length) {
                U retval;
                if (!CastUtil.String2Type<U>(entries[index], out retval)) {
                    //数値にキャストできないからエラー投げてdefault返す
                    TriLogger.LogError(this.line);
                    return default(U);
                }
                return retval;
            }
    
            return default(U);
        }
    }
}
