/*
 * Reads the jeweldrop table into lists of rows keyed by drop ID and looks those lists up in
 * G.jewelDropDataHolder, following the same pattern as ItemDrop. Each row resolves its Jewel
 * master lazily on first access.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
    /// <summary>
    /// ジェムドロップテーブルの1行(ドロップIDごとに複数行)
    /// </summary>
    public class JewelDrop
    {
        public byte drop_id { get; private set; }
        public uint jewel_id { get; private set; }

        private Jewel master;
        public Jewel Master
        {
            get
            {
                // The Jewel is built on the first read and cached, so its table reads happen once
                // per row object. Rows that name the same jewel still build separate masters.
                if (master == null)
                {
                    master = new Jewel(jewel_id);
                }
                return master;
            }
        }

        public static Dictionary<byte, List<JewelDrop>> LoadFromCsv()
        {
            var result = new Dictionary<byte, List<JewelDrop>>();
            var loader = new TableCSVLoader();
            if (!loader.LoadTable("Data/Tables/jeweldrop"))
            {
                // A failed load returns the empty dictionary, not null.
                return result;
            }
            for (; !loader.IsDone(); loader.MoveNextLine())
            {
                var drop = new JewelDrop();
                drop.drop_id = loader.ToByte("drop_id");
                drop.jewel_id = loader.ToUint("jewel_id");
                List<JewelDrop> list;
                if (!result.TryGetValue(drop.drop_id, out list))
                {
                    list = new List<JewelDrop>();
                    result.Add(drop.drop_id, list);
                }
                list.Add(drop);
            }
            return result;
        }

        /// <summary>
        /// ステージのジェムドロップ
        /// </summary>
        public static List<JewelDrop> GetStageDropItems(byte dropId)
        {
            List<JewelDrop> list;
            // A null holder or an unknown ID gives a new empty list. A list that is found is the
            // shared stored list.
            if (G.jewelDropDataHolder != null && G.jewelDropDataHolder.TryGetValue(dropId, out list))
            {
                return list;
            }
            return new List<JewelDrop>();
        }
    }
}
