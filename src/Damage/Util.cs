/*
 * Converts between lane and slot pairs and local NPC ids, with three ids per lane, and decides
 * whether a lane lies in a given reach after rotating the lane by boss direction.
 */
namespace Damage
{
    public class Util
    {
        /// <summary>
        /// g1_formation_id, g2_formation_idから計算されたlocalNpcIdを返す.
        /// </summary>
        public static byte ToLocalNpcId(byte lane, byte index)
        {
            // Lane counts from 1 and index from 0: lane 2, index 1 gives (1)*3 + 1 + 1 = 5, so
            // lanes 1 to 3 with indexes 0 to 2 give ids 1 to 9.
            return (byte)((lane - 1) * 3 + index + 1);
        }
        
        /// <summary>
        /// localNpcIdからlaneを計算して返す.
        /// </summary>
        public static byte ToLane(byte localNpcId)
        {
            // Inverse of ToLocalNpcId: id 5 gives (4)/3 + 1 = 2, and ids 7 to 9 give lane 3.
            return (byte) ((localNpcId - 1) / 3 + 1);
        }

        /// <summary>
        /// ターゲットが指定レーンから対象になるかどうか
        /// </summary>
        /// <param name="lane">ターゲットのレーン</param>
        /// <param name="reachLane">指定レーン</param>
        /// <returns>対象ならtrue</returns>
        public static bool Targetable(byte lane, byte reachLane, byte bossDirection)
        {
            // Direction 2 maps lanes 1, 2, 3 to 3, 1, 2 and direction 3 maps them to 2, 3, 1; any
            // other direction leaves the lane as it is.
            switch (bossDirection)
            {
                case 1:
                break;

                case 2:
                switch (lane)
                {
                    case 1: lane = 3; break;
                    case 2: lane = 1; break;
                    case 3: lane = 2; break;
                }
                break;

                case 3:
                switch (lane)
                {
                    case 1: lane = 2; break;
                    case 2: lane = 3; break;
                    case 3: lane = 1; break;
                }
                break;
            }

            // Reach 4 covers every lane from 1 to 3, reaches 5, 6 and 7 each cover two lanes, and
            // reaches 1 to 3 cover only their own lane. For example, with direction 2, lane 1
            // becomes 3, so reach 7 is true. A lane outside 1 to 3 is never targetable.
            switch (lane)
            {
                case 1:
                    if (reachLane == 1) return true;
                    if (reachLane == 5) return true;
                    if (reachLane == 6) return true;
                    if (reachLane == 4) return true;
                    break;
                case 3:
                    if (reachLane == 6) return true;
                    if (reachLane == 7) return true;
                    if (reachLane == 3) return true;
                    if (reachLane == 4) return true;
                    break;
                case 2:
                    if (reachLane == 5) return true;
                    if (reachLane == 2) return true;
                    if (reachLane == 7) return true;
                    if (reachLane == 4) return true;
                    break;
            }

            return false;
        }
    }
}
