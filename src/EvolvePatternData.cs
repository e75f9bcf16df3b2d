/*
 * Reads one evolution pattern row from the shared evolve pattern table: an id, then four item id
 * and count pairs, each kept as an EvolveItemData in RequiredItems.
 */
using System.Collections.Generic;
/// <summary>
/// 進化項目のデータ
/// </summary>
public class EvolvePatternData
{
    public List<EvolveItemData> RequiredItems= new List<EvolveItemData>();
    /// <summary>
    /// csv 1行で初期化
    /// </summary>
    /// <param name="dataId"></param>
    public EvolvePatternData(uint dataId)
    {
        int column = 0;
        Id = G.evolvePatternDataParamHolder.Param<uint>(dataId, column++);
        const int MAX = 4;
        // Columns are read strictly in order: id at 0, then pairs at 1–2, 3–4, 5–6 and 7–8. All
        // four pairs are added whatever their values, so each construction adds four entries.
        for (int i = 0; i < MAX; i++)
        {
            uint itemId =G.evolvePatternDataParamHolder.Param<uint>(dataId, column++);
            byte count =G.evolvePatternDataParamHolder.Param<byte>(dataId, column++);
            RequiredItems.Add(new EvolveItemData(itemId, count));
        }
    }

    public uint Id { get; private set; }
}
/// <summary>
/// 進化用データ.
/// </summary>
public class EvolveItemData
{
    /// <summary>
    /// 初期化.
    /// </summary>
    public EvolveItemData(uint id, byte count)
    {
        ItemId = id;
        Count = count;
    }
	/// <summary>
    /// 種類を表すフルのMulti-ID
	/// </summary>
	public uint ItemId { get; private set; }
    /// <summary>
    /// 量
    /// </summary>
    public byte Count { get; private set; }
}
