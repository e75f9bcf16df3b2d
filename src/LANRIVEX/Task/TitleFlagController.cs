/*
 * Stores visited flags as bits of one integer saved under the key "title" through
 * TerminalStorageParamator, reading storage on every call without caching.
 */
namespace LANRIVEX.Task
{
    /// <summary>
    /// タイトルフラグ管理用インスタンス
    /// </summary>
    public static class TitleFlagController
    {
        private const string flagName = "title";

        /// <summary>
        /// 指定したタイトルフラグが立っているかチェック.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsVisited(eTITLEFLAG id)
        {
            int flags = LANRIVEX.Utils.TerminalStorageParamator.Load(flagName, 0);
            // Each id selects bit (byte)id of the stored value, which is 0 if nothing was saved;
            // for example, id 3 tests mask 8.
            return ((flags & (1 << (byte)id)) != 0);
        }


        /// <summary>
        /// 指定したタイトルフラグを立てる
        /// </summary>
        /// <param name="id"></param>
        public static void SetVisited(eTITLEFLAG id)
        {
            int flags = LANRIVEX.Utils.TerminalStorageParamator.Load(flagName, 0);
            // ORing keeps every flag set earlier; nothing here ever clears a flag.
            flags |= (1 << (byte)id);

            LANRIVEX.Utils.TerminalStorageParamator.Save(flagName, flags);
        }
    }
}
