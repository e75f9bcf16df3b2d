/*
 * Reads the areadata CSV through ParamHolder<byte> and builds one AreaData per line, keyed by the
 * first column. Get looks areas up in G.areaParamHolder. When the holder is missing or lacks the
 * id, it returns a shared empty instance instead of null, and IsNull recognises that instance.
 */
using System.Collections.Generic;
using System;
using UniRx;
namespace LANRIVEX.Tables
{
  /// <summary>
  /// エリアデータクラス
  /// </summary>
  public class AreaData
  {
    public enum eCATEGORY : byte
    {
      TEST = 0,                           // ﾃｽﾄ
      NORMAL = 1,                           // 通常
      EVENT = 2,                           // ｲﾍﾞﾝﾄ
    }
    public byte areaId;
    public string name;
    public ushort sortOrder;
    public eCATEGORY areaCategory;
    public byte area_model_id;

    //クラスロード時のコンストラクタ
    public AreaData(Dictionary<string, int> headerColumns, string[] codes)
    {
      // byte.Parse throws on text that is not a number between 0 and 255, and so does ushort.Parse
      // for its range.
      areaId = byte.Parse(codes[headerColumns[""]]);          // エリアID
      name = codes[headerColumns["name"]];
      sortOrder = ushort.Parse(codes[headerColumns["sort_order"]]);
      areaCategory = (eCATEGORY)byte.Parse(codes[headerColumns["area_category"]]);
      area_model_id = byte.Parse(codes[headerColumns["area_model_id"]]);
    }

    // コンストラクタ
    AreaData()
    {
    }
    /// <summary>
    /// Built with the private constructor, so all its fields keep their default values.
    /// </summary>
    static AreaData nullObject = new AreaData();

    //AreaDataテーブルを読んでDictionaryにして返す
    public static Dictionary<byte, AreaData> LoadFromCsv()
    {
      var listLoader = new ParamHolder<byte>();
      listLoader.LoadFromCSV("areadata");

      var areaList = new Dictionary<byte, AreaData>();

      char[] charArray = { ',' };
      foreach (KeyValuePair<byte, string> line in listLoader.lineDict)
      {
        var codeArray = line.Value.Split(charArray);
        var areaId = byte.Parse(codeArray[0]);

        // Dictionary.Add throws when two lines share an area id.
        areaList.Add(areaId,new AreaData(listLoader.headerColumns, codeArray));
      }
      return areaList;
    }
    //キーによる参照
    public static AreaData Get(byte areaId)
    {
      if (G.areaParamHolder != null && G.areaParamHolder.ContainsKey(areaId))
        return G.areaParamHolder[areaId];

      return nullObject;
    }
    public bool IsNull
    {
      // Compares references, so a loaded area whose fields are all zero still reports false.
      get { return ReferenceEquals(nullObject, this); }
    }

  }
}
