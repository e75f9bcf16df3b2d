/*
 * Holds a unit's LocalNpcId and an effect type, and ToA turns them into a two-element ArrayList.
 */
using System.Collections;

namespace Damage
{
	/// <summary>
	/// 意図的に無敵を消したことを示すデータ構造。
	/// </summary>
    public class ShieldEnd
    {
        public ShieldEnd(byte localNpcId, byte effectType)
        {
            this.localNpcId = localNpcId;
            this.effectType = effectType;

        }

        /// <summary>
        /// 対象のプレイヤー
        /// </summary>
        private byte localNpcId;

        /// <summary>
        /// バッドエフェクトタイプ
        /// </summary>
        private byte effectType;

        /// <summary>
        /// 配列に変換
        /// </summary>
        /// <returns></returns>
        public ArrayList ToA()
        {
            ArrayList arr = new ArrayList();
            // The order is fixed for readers of the list: id first, effect type second.
            arr.Add(localNpcId);
            arr.Add(effectType);
            return arr;
        }

    }

}
