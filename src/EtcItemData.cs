/*
 * Holds one row of the consumable item table, plus the id rules around it. LoadFromCsv splits each
 * line held by a ParamHolder and builds one EtcItemData per row, keyed by its leading id. Get and
 * GetInventoryItemCount then work against shared tables and user state in G, so that data must be
 * loaded first. The nested classes tie currency-like items (free stone, gold, store points,
 * monolith materials, tickets) to fixed ids from Constants. Gold also converts between gold
 * amounts and bundled gold items, and UIIcon turns an item id into a small icon name.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 消費アイテムに関するデータのテーブル.
/// </summary>
public class EtcItemData
{
    public EtcItemData(Dictionary<string, int> headerColumns, string[] codes)
    {
        // Each field is found by header name, so CSV columns may appear in any order. A missing
        // header throws KeyNotFoundException, and a non-numeric cell makes Parse throw.
        Id = uint.Parse(codes[headerColumns[""]]);
        name_str_id = codes[headerColumns["name_str_id"]];
        note_str_id = codes[headerColumns["note_str_id"]];
        rarity = byte.Parse(codes[headerColumns["rarity"]]);
        caution_cost = ushort.Parse(codes[headerColumns["caution_cost"]]);
        // Flags are stored as numbers: any nonzero byte, e.g. 2, becomes true, and a value over
        // 255 fails to parse.
        stage_check = byte.Parse(codes[headerColumns["stage_check"]]) != 0;
        mission_check = byte.Parse(codes[headerColumns["mission_check"]]) != 0;
        message_check = byte.Parse(codes[headerColumns["message_check"]]) != 0;
        arena_check = byte.Parse(codes[headerColumns["arena_check"]]) != 0;
    }

    public uint Id { get; private set; }
    public string name_str_id { get; private set; }
    public string note_str_id { get; private set; }
    public byte rarity { get; private set; }
    public ushort caution_cost { get; private set; }
    public bool stage_check { get; private set; }
    public bool mission_check { get; private set; }
    public bool message_check { get; private set; }
    public bool arena_check { get; private set; }

    public static EtcItemData Get(uint id)
    {
        // Indexes the shared table by id. This method adds no handling of its own for an unknown
        // id.
        return G.etcItemDataParamHolder[id];
    }

    /// <summary>
    /// このインスタンスの個数をインベントリから検索.
    /// </summary>
    public uint GetInventoryItemCount()
    {
        // Free stones and single gold are not counted in the stacked inventory. Stones come from
        // the user's stone total (cast to uint) and gold from the user's gold field. Every other
        // id, gold lump items included, is counted in the stacked inventory.
        if (Id == Stone.IdForFree)
        {
            return (uint)G.UserInfo.stone.GetTotalStone();
        }
        else if (Id == Gold.ItemId)
        {
            return G.UserInfo.gold;
        }
        return G.StackedItemInventory.GetCount(Id);
    }

    /// <summary>
    /// Unityのリソースからlineを全部読み込む.
    /// </summary>
    public static Dictionary<uint, EtcItemData> LoadFromCsv()
    {
        var paramHolder = new ParamHolder<uint>();
        paramHolder.LoadFromCSV("etcitemdata");

        var datas = new Dictionary<uint, EtcItemData>();

        char[] separators = { ',' };
        // Rows are kept as raw text, so each is split again here. The header-to-column map parsed
        // by the holder is shared by every row.
        foreach (var data in paramHolder.lineDict)
        {
            string[] codes = data.Value.Split(separators);
            // The key comes from the first field, not from the header map used in the constructor.
            // A repeated id makes Dictionary.Add throw ArgumentException.
            uint id = uint.Parse(codes[0]);
            datas.Add(id, new EtcItemData(paramHolder.headerColumns, codes));
        }

        return datas;
    }

    #region ヘルパー
    /// <summary>
    /// 進化素材か
    /// </summary>
    /// <returns><c>true</c>, if evolve item was ised, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public static bool IsEvolveItem(uint id)
    {
        // Only the first byte of the decoded id is checked, so any id whose first byte equals the
        // evolution material type counts, whatever its other bytes.
        byte[] bytes = NyIDParser.StackedItemBytesFromId(id);
        return (bytes[0] == Constants.ITEM_TYPE_EVOLUTION_MATERIAL);
    }
    public static bool IsGoldType(uint id)
    {
        // Both the bundled gold items in the lump table and the single gold id count as gold.
        if (Gold.IsLumpItem(id))
        {
            return true;
        }
        return id == Gold.ItemId;
    }
    public static bool IsStoneType(uint id)
    {
        return id == Stone.IdForFree;
    }
    public static bool IsStotePointType(uint id)
    {
        // True only for the hero, guild and PvP store point ids.
        return id == StorePoint.IdForHero || id == StorePoint.IdForGuild || id == StorePoint.IdForPvp;
    }
    /// <summary>
    /// モノリス進化素材（ガチャチケットあつかい)
    /// </summary>
    public static bool IsMonolithType(uint id)
    {
        return id == Monolith.IdForNormal || id == Monolith.IdForLimited1 || id == Monolith.IdForLimited2 || id == Monolith.IdForLimited3;
    }
    /// <summary>
    /// チケット
    /// </summary>
    public static bool IsTicketType(uint id)
    {
        // Exactly the four ticket ids (mix, knight, healer, hunter) give true.
        return id == Constants.STACKED_ITEM_MASTER_ID_TICKET_MIX
            || id == Constants.STACKED_ITEM_MASTER_ID_TICKET_KNIGHT
            || id == Constants.STACKED_ITEM_MASTER_ID_TICKET_HEALER
            || id == Constants.STACKED_ITEM_MASTER_ID_TICKET_HUNTER;
    }
    #endregion
    #region 種別のヘルパー的なもの
    /// <summary>
    /// 金（マルチ指定がなかった場合のデフォルトとして）
    /// </summary>
    public class Gold
    {
        /// <summary>
        /// Ties one bundled gold item id to the gold that a single unit of it is worth.
        /// </summary>
        private class LumpTable
        {
            public uint Id;
            public uint AmountDigit;

            public LumpTable(uint id, uint digit)
            {
                Id = id;
                AmountDigit = digit;
            }
        }

        /// <summary>
        /// Result of Lump: the item id to hand out and how many of it.
        /// </summary>
        public class LumpedItem
        {
            public uint Id;
            public uint Amount;

            public LumpedItem(uint id, uint amount)
            {
                Id = id;
                Amount = amount;
            }
        }
        /// <summary>
        /// 金一単位のときのid
        /// </summary>
        /// <value>The item identifier.</value>
        public static uint ItemId
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_GOLD; }
        }
        //先頭から大きい数のまとめ方で出していき、
        //割り切れなければ、その手前をchoiceしていく
        private static readonly List<LumpTable> lumpGoldItems = new List<LumpTable>()
	    {
            new LumpTable(NyIDParser.StackedItemIdFromMultiId("30_110_005_00"), 10000),//黄金の塊
            new LumpTable(NyIDParser.StackedItemIdFromMultiId("30_110_004_00"), 5000),
            new LumpTable(NyIDParser.StackedItemIdFromMultiId("30_110_003_00"), 3000),
            new LumpTable(NyIDParser.StackedItemIdFromMultiId("30_110_002_00"), 1000),
            new LumpTable(NyIDParser.StackedItemIdFromMultiId("30_110_001_00"), 500),
        };

        /// <summary>
        /// 金という指示にあうアイテムを、数量からまとめ直す
        /// </summary>
        /// <param name="amount">Amount.</param>
        public static LumpedItem Lump(uint amount)
        {
            // Entries are tried from the largest denomination down, and the first one that divides
            // the amount exactly wins. 15000 is not a multiple of 10000 but is one of 5000, giving
            // three of the 5000 item. 2500 gives five of the 500 item, and 750 matches nothing and
            // comes back as 750 single gold. Reordering the table changes the choice.
            foreach (LumpTable item in lumpGoldItems)
            {//5000の塊...みたいなの
                // Denominations larger than the amount are skipped, so an amount of 0 skips them
                // all and returns single gold with amount 0.
                if (amount < item.AmountDigit) continue;
                if (amount % item.AmountDigit == 0)
                {//割り切れる
                    return new LumpedItem(item.Id, amount / item.AmountDigit);
                }
            }
            //残ったアイテムにする
            return new LumpedItem(ItemId, amount);
        }
        /// <summary>
        /// まとまっていると金できない
        /// </summary>
        public static uint LumpToGoldAmount(uint id)
        {
            // Returns the value of one unit of a bundled item, e.g. 5000 for the 5000 entry's id;
            // the count held is not factored in. Any id not in the table, the single gold id
            // included, gives 0, so single gold has to be handled separately.
            foreach (LumpTable item in lumpGoldItems)
            {//5000の塊...みたいなの
                if (item.Id == id)
                {
                    return item.AmountDigit;
                }
            }

            return 0;
        }
        /// <summary>
        ///  金塊であるかの判定。金5000枚相当をあらわすものはマルチでアイテムとして持っているので。
        /// </summary>
        public static bool IsLumpItem(uint id)
        {
            // Linear search over the lump table. The single gold id is not in it and gives false.
            return lumpGoldItems.Exists((LumpTable item) => { return item.Id == id; });
        }
    }
    /// <summary>
    /// フリーストーン
    /// </summary>
    public class Stone
    {
        public static uint IdForFree
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE; }
        }
        public static string ItemName
        {
            get
            {
                // Goes through Get, so the item table must already be loaded. The value returned
                // is the row's name string id.
                EtcItemData freeStoneData = EtcItemData.Get(IdForFree);
                return freeStoneData.name_str_id;
            }
        }
    }
    /// <summary>
    /// ストアポイント系
    /// </summary>
    public class StorePoint
    {
        public static uint IdForHero
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_HERO; }
        }
        public static uint IdForGuild
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_GUILD; }
        }
        public static uint IdForPvp
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_PVP; }
        }
    }
    /// <summary>
    /// モノリス素材
    /// </summary>
    public class Monolith
    {
        public static uint IdForNormal
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_MONOLITH_NORMAL; }
        }

        public static uint IdForLimited1
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_1; }
        }

        public static uint IdForLimited2
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_2; }
        }

        public static uint IdForLimited3
        {
            get { return Constants.STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_3; }
        }
    }
    #region UI

    /// <summary>
    /// UI用
    /// </summary>
    public class UIIcon
    {
        /// <summary>
        /// 消費アイテム用のアイコンを返す。
        /// ハードコードに近い
        /// </summary>
        /// <returns>The item icon path.</returns>
        public static string ConsumeItemIconName(uint itemId)
        {
            //消費アイテムIDになった
            //コインがどういう扱いになるかだよね・・・
            if (itemId == Stone.IdForFree)
            {
                // Stone and single gold have fixed icon names, checked before any id decoding.
                return "ico_small_dia";
            }
            else if (itemId == Gold.ItemId)
            {
                return "ico_small_coin";
            }
            //マルチを稼働させるために今後マルチから取るしかないかも？
            byte[] bytes = NyIDParser.StackedItemBytesFromId(itemId);

            // Other ids need a decoded array longer than three bytes. The name joins bytes 1 and
            // 2, each padded to three digits, so bytes 7 and 12 give ico_small_007_012. A null or
            // short array gives an empty string.
            if (bytes != null && 3 < bytes.Length)
            {
                return "ico_small_" + bytes[1].ToString("000") + "_" + bytes[2].ToString("000");
            }
            return string.Empty;

        }
        /// <summary>
        /// 消費アイテムのx円
        /// </summary>
        /// <returns>The item yen icon name.</returns>
        public static string ConsumeItemYenIconName()
        {
            // Returns the same name whatever the item.
            return "ico_small_JPN";
        }

    }
    #endregion
    #endregion
}
