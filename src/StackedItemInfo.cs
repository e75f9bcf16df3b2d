/*
 * Record of one owned stackable item: a master id plus a count. The count is held in a
 * ReactiveProperty, so subscribers see each change made through Count. Instances come from raw
 * values, an API StackedItem, or unpacked dictionary or list data. Extension methods look items up
 * by id in a list of these records.
 */
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.Api;
using UniRx;

/// <summary>
/// 所持スタックアイテム情報
/// </summary>
public class StackedItemInfo
{
    /// <summary>支援装備ポイントの所持箱ID</summary>
    public static uint SupportEquipBagItemId = 16138240u;

    public uint MasterStackedItemId { get; set; }

    /// <summary>
    /// Count reads and writes this property, so assigning Count notifies observers.
    /// </summary>
    public ReactiveProperty<uint> rpCount = new ReactiveProperty<uint>();
    public uint Count
    {
        get { return rpCount.Value; }
        set { rpCount.Value = value; }
    }

    public StackedItemInfo(uint id, uint count)
    {
        MasterStackedItemId = id;
        Count = count;
        TriLogger.Log("StackedItemInfo: " + MasterStackedItemId + ", " + Count);
    }

    /// <summary>
    /// Unlike the other constructor, this one does not log.
    /// </summary>
    public StackedItemInfo(StackedItem stackedItem)
    {
        MasterStackedItemId = (uint)stackedItem.MasterStackedItemId;
        Count = (uint)stackedItem.Count;
    }

    public static StackedItemInfo Unpack(IDictionary<string, object> hash)
    {
        // Each value must be boxed as a long, because the unboxing cast throws on any other boxed
        // type.
        return new StackedItemInfo((uint)(long)hash["master_stacked_item_id"], (uint)(long)hash["count"]);
    }

    public static StackedItemInfo Unpack(IList hash)
    {
        // Positional form: index 0 is the id and index 1 is the count.
        return new StackedItemInfo((uint)(long)hash[0], (uint)(long)hash[1]);
    }
}

public static class StackedItemInfoExtensions
{
    /// <summary>
    /// アイテムIDからスタックアイテムを取得する拡張メソッド
    /// </summary>
    /// <returns>The stacked item.</returns>
    /// <param name="list">List.</param>
    /// <param name="id">Identifier.</param>
    public static StackedItemInfo GetStackedItemInfoById(this List<StackedItemInfo> list, uint id)
    {
        // Returns the first match, or null if no item has this id.
        return list.FirstOrDefault (item => item.MasterStackedItemId == id);
    }

    /// <summary>
    /// モノリスの総個数の取得
    /// </summary>
    public static uint GetMonolithTotalCount(this List<StackedItemInfo> list)
    {
        const uint id = 15736832u;
        var s = GetStackedItemInfoById(list, id);
        // A missing item counts as 0.
        return s == null ? 0 : s.Count;
    }
}
