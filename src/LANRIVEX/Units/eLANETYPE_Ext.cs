///
/// レーンのタイプ
///
namespace LANRIVEX.Units
{
    using System;

    /// <summary>
    /// レーン順の中央 左 右
    /// </summary>
    public static class eLANETYPE_Ext
    {
        /// <summary>
        /// 中央 左 右の配列
        /// </summary>
        /// <returns></returns>
        public static eLANETYPE[] CenterLeftRight()
        {
            // A new array is built on each call, so a caller can change it without affecting other
            // callers.
            return new eLANETYPE[] {
                eLANETYPE.CENTER,
                eLANETYPE.LEFT,
                eLANETYPE.RIGHT
            };
        }

        /// <summary>
        /// 左 右の配列
        /// </summary>
        /// <returns></returns>
        public static eLANETYPE[] LeftRight()
        {
            return new eLANETYPE[] {
                eLANETYPE.LEFT,
                eLANETYPE.RIGHT
            };
        }

        /// <summary>
        /// 自分の位置からみた絶対位置に変換する
        /// </summary>
        public static string AbsolutePos( this eLANETYPE lane )
        {
            // 友達の参加ではnullが入ってくるので
            var myLane = G.g_stageTask != null ? G.g_stageTask.m_myLane : eLANETYPE.CENTER;
            // The result names the lane as seen from the local player's lane by rotating the three
            // lanes. A null stage task counts as standing in the center. BOSS is always placed
            // where CENTER would be.
            switch ( myLane )
            {
                case eLANETYPE.CENTER:
                    // BOSSは特別処理し、常にセンターの位置で出す。
                    switch ( lane )
                    {
                        case eLANETYPE.CENTER:
                        case eLANETYPE.BOSS:
                            return "center";
                        case eLANETYPE.LEFT:
                            return "left";
                        case eLANETYPE.RIGHT:
                            return "right";
                    }
                    break;

                // From the left lane, the center lane appears on the right and the right lane
                // appears on the left.
                case eLANETYPE.LEFT:
                    switch ( lane )
                    {
                        case eLANETYPE.CENTER:
                        case eLANETYPE.BOSS:
                            return "right";
                        case eLANETYPE.LEFT:
                            return "center";
                        case eLANETYPE.RIGHT:
                            return "left";
                    }
                    break;

                case eLANETYPE.RIGHT:
                    switch ( lane )
                    {
                        case eLANETYPE.CENTER:
                        case eLANETYPE.BOSS:
                            return "left";
                        case eLANETYPE.LEFT:
                            return "right";
                        case eLANETYPE.RIGHT:
                            return "center";
                    }
                    break;
            }

            // Reached when myLane or lane holds a value that no case handles, such as BOSS as
            // myLane.
            throw new Exception( "no support convertion. myLane:" + myLane + " lane:" + lane );
        }
    }
}
