/*
 * Reads a drop table CSV into lists of rows keyed by drop ID, then looks those lists up in the
 * global holders. Rows that share a drop ID are appended in file order. A failed load yields an
 * empty dictionary rather than null.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
    /// <summary>
    /// アイテムドロップテーブルの1行(ドロップIDごとに複数行)
    /// </summary>
    public class ItemDrop
    {
        public byte drop_id { get; private set; }
        public uint item_id { get; private set; }
        /// <summary>
        /// 報酬一覧に表示するか
        /// </summary>
        public bool pickup { get; private set; }

        public static Dictionary<byte, List<ItemDrop>> LoadFromCsv(string fileName)
        {
            var result = new Dictionary<byte, List<ItemDrop>>();
            var loader = new TableCSVLoader();
            // The folder is fixed here, so fileName is only the table name under Data/Tables.
            if (!loader.LoadTable("Data/Tables/" + fileName))
            {
                return result;
            }
            for (; !loader.IsDone(); loader.MoveNextLine())
            {
                var drop = new ItemDrop();
                drop.drop_id = loader.ToByte("drop_id");
                drop.item_id = loader.ToUint("item_id");
                // Any nonzero pickup byte marks the row as shown in the reward list.
                drop.pickup = loader.ToByte("pickup") != 0;
                List<ItemDrop> list;
                // The first row of a drop ID creates its list, and later rows with the same ID
                // join that list.
                if (!result.TryGetValue(drop.drop_id, out list))
                {
                    list = new List<ItemDrop>();
                    result.Add(drop.drop_id, list);
                }
                list.Add(drop);
            }
            return result;
        }

        /// <summary>
        /// ステージクリア報酬
        /// </summary>
        public static List<ItemDrop> GetStageClearDropItems(byte dropId)
        {
            return GetDropItems(G.clearItemDropDataHolder, dropId);
        }

        /// <summary>
        /// エリアドロップ
        /// </summary>
        public static List<ItemDrop> GetStageRegionDropItems(byte dropId)
        {
            return GetDropItems(G.regionItemDropDataHolder, dropId);
        }

        static List<ItemDrop> GetDropItems(Dictionary<byte, List<ItemDrop>> holder, byte dropId)
        {
            List<ItemDrop> list;
            // A holder that is still null or an unknown drop ID gives a new empty list, so callers
            // never receive null. A list that is found is the stored one, so changing it changes
            // the holder.
            if (holder != null && holder.TryGetValue(dropId, out list))
            {
                return list;
            }
            return new List<ItemDrop>();
        }

        /// <summary>
        /// 表示対象のアイテムを抜き出す
        /// </summary>
        public static List<ItemDrop> ChoicePickupItem(List<ItemDrop> items)
        {
            // FindAll returns a new list in the original order; a null items argument throws.
            return items.FindAll(item => item.pickup);
        }
    }
}
