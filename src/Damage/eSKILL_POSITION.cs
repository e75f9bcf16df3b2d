namespace Damage
{
    /// <summary>
    /// スキル位置
    /// </summary>
    public enum eSKILL_POSITION : byte
    {
        /// <summary>
        /// INVALID is 0, so default values read as no position.
        /// </summary>
        INVALID = 0,
        LEFT    = 1,
        RIGHT   = 2,
        /// <summary>
        /// 通常攻撃（デッキから引かない）
        /// </summary>
        NORMAL  = 3,
    }
}
