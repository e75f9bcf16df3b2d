using UnityEngine;

namespace Damage
{
    /// <summary>
    /// 装備区分
    /// </summary>
    public enum eEQUIPMENT_REGION : byte
    {
        /// <summary>
        /// WEAPON is 0, so an unset region reads as weapon.
        /// </summary>
        WEAPON     = 0, // 武器
        HEAD       = 1, // 頭部
        BODY       = 2, // 胴体
        ACCESSORY  = 3, // アクセサリ
        ASSIST     = 4, // 補助
    }

}
