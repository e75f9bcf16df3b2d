/*
 * Holds one NPC AI record: a pattern, a byte parameter and five signed scores, read from one
 * ParamHolder row. NpcAiScore can be summed with another score. Its Priorities property ranks the
 * five actions by score, highest first.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;

namespace LANRIVEX {
    namespace Controller {
        /// <summary>
        /// AIスコア
        /// </summary>
        public class NpcAiScore {
            public NpcAiScore() {
            }
            public short Attack {
                get;
                set;
            }
            public short Heal {
                get;
                set;
            }
            public short Block {
                get;
                set;
            }
            public short Assist {
                get;
                set;
            }
            public short Rebirth {
                get;
                set;
            }

            /// <summary>
            /// Builds a new list on every read. Example: Attack 5, Heal 10, Block 0, Assist 3 and
            /// Rebirth -1 give Heal, Attack, Assist, Block, Rebirth.
            /// </summary>
            public List<eNpcAiPriority> Priorities {
                get {
                    Dictionary<eNpcAiPriority, short> lookup = new Dictionary<eNpcAiPriority, short>();
                    lookup[eNpcAiPriority.Attack] = Attack;
                    lookup[eNpcAiPriority.Heal] = Heal;
                    lookup[eNpcAiPriority.Block] = Block;
                    lookup[eNpcAiPriority.Assist] = Assist;
                    lookup[eNpcAiPriority.Rebirth] = Rebirth;
                    return (from x in (from x in lookup
                                       orderby x.Value descending
                                       select x)
                            select x.Key).ToList();
                }
            }
            /// <summary>
            /// Adds each of the five scores field by field. The sums are narrowed back to short, so
            /// in the default unchecked context 30000 + 10000 wraps to -25536.
            /// </summary>
            public void Add(NpcAiScore score) {
                this.Attack += score.Attack;
                this.Heal += score.Heal;
                this.Block += score.Block;
                this.Assist += score.Assist;
                this.Rebirth += score.Rebirth;
            }
        }
        /// <summary>
        /// NpcのAI用データ
        /// </summary>
        public class NpcAi {
            public NpcAi( ParamHolder<byte> table , byte id )
            {
                // Reading starts at column 1. Pattern is column 1 and Parameter column 2, then the
                // scores take columns 3 to 7 in the order Attack, Heal, Block, Assist, Rebirth.
                int index = 1;
                Id = id;
                Pattern = (eNpcAiPattern)table.Param<byte>(id, index++);
                Parameter = table.Param<byte>(id, index++);
                Score = new NpcAiScore();
                Score.Attack = table.Param<short>(id, index++);
                Score.Heal = table.Param<short>(id, index++);
                Score.Block = table.Param<short>(id, index++);
                Score.Assist = table.Param<short>(id, index++);
                Score.Rebirth = table.Param<short>(id, index++);
            }

            public byte Id {
                get;
                set;
            }
            public eNpcAiPattern Pattern {
                get;
                set;
            }
            public byte Parameter {
                get;
                set;
            }
            public NpcAiScore Score {
                get;
                set;
            }
        }

    }
}
