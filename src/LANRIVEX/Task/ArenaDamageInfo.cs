/*
 * Turns one arena damage protocol message into lookup tables used for playback: commands grouped
 * by scene group, guard results, combo damage by team, tiredness records, DoT/HoT lists and shield
 * effects. The protocol constructor fills each table in a single pass and writes it to TriLogger
 * as it goes. Along the way it totals per-key attack numbers for scene group 8 and counts scene
 * group 4 casters per team. Scene group lookup, team membership and the friend obelisk all come
 * from G.g_stageTask, so it must be set up before a message is converted.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Task
{
    //--------------------------------------------------------------------------------
    //  アリーナ情報クラス
    //--------------------------------------------------------------------------------
    public class ArenaDamageInfo
    {
        //--------------------------------------
        //  変数宣言
        //--------------------------------------
        public Dictionary<byte, List<Command>> arenaCommands;       //各アクションのダメージ
        public Dictionary<byte, GuardSkillInfo> guardDamages;       //ガード効果
        /// <summary>
        /// Keyed by team rather than by unit. A combo whose npcid is the friend obelisk is filed
        /// under the enemy team ID, and any other combo is filed under my team ID.
        /// </summary>
        public Dictionary<eTEAM, CommandSKillDamageInfoAndTarget> privavanDamages;    //トリリンクコンボ
        public Dictionary<byte, List<Protocol.ProtocolTirednessRecord>> tiredness;  //疲労ダメージ
        public Dictionary<byte, List<DotDamageInfo>> dothotDamages; //DoT、HoT
        /// <summary>
        /// Sums AttackNum values per key over every command in scene group 8. A key appears only
        /// when such a command names it.
        /// </summary>
        public Dictionary<byte, int> PlayerDamageNums = new Dictionary<byte, int>(); //守備対象
        public ShieldEndInfo shieldEnds;                            //防御膜効果終了
        public List<ShieldBase> shields;                            //防御膜効果

        /// <summary>
        /// Counts the scene group 4 commands whose caster is on my team. EnemyTeamGuardNum counts
        /// the rest, so together they equal the number of group 4 commands.
        /// </summary>
        public byte MyTeamGuardNum;
        public byte EnemyTeamGuardNum;
       
        //--------------------------------------
        //  コンストラクタ
        //--------------------------------------
        public ArenaDamageInfo()
        {
            // The default constructor leaves dothotDamages, shieldEnds and shields null and both
            // guard counters at zero, so code reading an instance built this way must allow for
            // that.
            arenaCommands = new Dictionary<byte, List<Command>>();
            PlayerDamageNums = new Dictionary<byte, int>();
            guardDamages = new Dictionary<byte, GuardSkillInfo>();
            privavanDamages = new Dictionary<eTEAM, CommandSKillDamageInfoAndTarget>();
            tiredness = new Dictionary<byte, List<Protocol.ProtocolTirednessRecord>>();
        }
        //--------------------------------------
        //  コンストラクタ
        //--------------------------------------
        public ArenaDamageInfo(Protocol.ProtocolDamageInfoArena protocol, bool isTier = false)
        {
            arenaCommands = new Dictionary<byte, List<Command>>();
            PlayerDamageNums = new Dictionary<byte, int>();
            guardDamages = new Dictionary<byte, GuardSkillInfo>();
            privavanDamages = new Dictionary<eTEAM, CommandSKillDamageInfoAndTarget>();

            MyTeamGuardNum = 0;
            EnemyTeamGuardNum = 0;

            //Command群
            foreach (var c in protocol.commands)
            {
                //プロトコルCommandを、クラスCommandに変換する。
                var command = new Command(c);
                // When isTier is true, every command skips the skill table lookup and goes to
                // bucket 255. Those commands never reach the group 8 or group 4 handling below.
                byte sceneGroupID = 0;

                //リアカが退場している場合は相手がリア狙いしても、前に当たるため、絶対にトリガーしない。
                if (!isTier)
                {
                    // m_tier records which path was taken. The bucket comes only from the effect
                    // type of the skill's first effect parameter, mapped through G.g_stageTask.
                    command.m_tier = false;
                    //スキルIDからスキルデータを受け取る。
                    LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(command.m_skillid);
                    //シーングループIDを取得（エフェクト種類）
                    sceneGroupID = G.g_stageTask.GetSkillEffectTypeToSceneGroup(skill.effect_param[0].effect_type);
                }
                else
                {
                    command.m_tier = true;
                    sceneGroupID = 255; //特殊処理用
                }

                //防御膜カウンター判定
                if (sceneGroupID == 8)
                {
                    foreach (var v in command.AttackNum)
                    {
                        // The first time a key is seen, its total starts at 0, so the += below
                        // adds to it instead of failing. Example: two group 8 commands with
                        // AttackNum {3:2} and {3:5} leave PlayerDamageNums[3] at 7.
                        if (!PlayerDamageNums.ContainsKey(v.Key))
                        {
                            PlayerDamageNums.Add(v.Key, 0);
                        }
                        PlayerDamageNums[v.Key] += v.Value;
                    }
                }

                if (sceneGroupID == 4)
                {
                    // Any caster that is not recognised as a member of my team counts toward the
                    // enemy total.
                    if (G.g_stageTask.IsMyTeamMember(command.m_casterid))
                    {
                        MyTeamGuardNum++;
                    }
                    else
                    {
                        EnemyTeamGuardNum++;
                    }
                }

                // A bucket's list is created on first use, and commands keep their protocol order
                // within each bucket.
                if (arenaCommands.ContainsKey(sceneGroupID))
                {
                    arenaCommands[sceneGroupID].Add(command);
                }
                else
                {
                    arenaCommands.Add(sceneGroupID, new List<Command>());
                    arenaCommands[sceneGroupID].Add(command);
                }


            }


            //デバッグ出力
            foreach (var command in arenaCommands)
            {
                TriLogger.Log("commands:" + command.Key + ",");
                foreach (var v in command.Value)
                {
                    TriLogger.Log(v.ToString() + ",");
                }
            }


            //ガードコマンド
            foreach (var guard in protocol.guardDamages)
            {
                var info = new GuardSkillInfo(guard.Value);
                // Dictionary.Add throws on a repeated key, so each guard key may appear only once
                // in the protocol.
                guardDamages.Add(guard.Key, info);
            }

            //デバッグ出力
            foreach (var v in guardDamages)
            {
                TriLogger.Log("guard:" + v.Key + ",");
                TriLogger.Log(v.Value.ToString() + ",");
            }

            //トリリンク
            foreach (var skillDamage in protocol.privavanCombos)
            {
                var info = new CommandSKillDamageInfoAndTarget(skillDamage);
                // At most one combo can resolve to each team. A second combo landing on the same
                // team makes Add throw.
                if (G.g_stageTask.GetFriendObelisk() == info.npcid)
                {
                    privavanDamages.Add(G.g_stageTask.GetEnemyTeamID(), info);
                }
                else
                {
                    privavanDamages.Add(G.g_stageTask.GetMyTeamID(), info);
                }
            }

            //デバッグ出力
            foreach (var v in privavanDamages)
            {
                TriLogger.Log("privavan:" + v.Key + "," + v.Value.npcid + "," + v.Value.damage.ToString() + ",");
            }

            //疲労コマンド
            tiredness = new Dictionary<byte, List<Protocol.ProtocolTirednessRecord>>(protocol.tirednessRecords);

            //デバッグ出力
            foreach (var v in tiredness)
            {
                TriLogger.Log("caster:" + v.Key);
                foreach (var v2 in v.Value)
                {
                    TriLogger.Log("tiredness:" + v2.dead + "," + v2.increment + "," + v2.after);
                }
            }

            //DotHot
            dothotDamages = new Dictionary<byte, List<DotDamageInfo>>();
            // Each protocol list is converted element by element into a new DotDamageInfo list
            // under the same key. An empty list stays as an empty entry.
            foreach (var skillDamageL in protocol.dotAndHotDamages)
            {
                List<DotDamageInfo> l = new List<DotDamageInfo>();
                foreach (var skillDamage in skillDamageL.Value)
                {
                    var info = new DotDamageInfo(skillDamage);
                    l.Add(info);
                }
                dothotDamages.Add(skillDamageL.Key, l);
            }

            //デバッグ出力
            foreach (var loop in dothotDamages)
            {
                TriLogger.Log("dothot:" + loop.Key);
                foreach (var v in loop.Value)
                {
                    TriLogger.Log("[" + v.ToString() + "],");
                }
            }

            //防御膜効果終了
            shieldEnds = new ShieldEndInfo(protocol.shieldEnds);
            // Shield end info and the shield list are logged through LogW, while the other tables
            // use Log.
            TriLogger.LogW(
                "ShieldEndInfo:" + shieldEnds.ToString()
                );

            //防御膜効果
            shields = new List<ShieldBase>();
            // shields holds all four kinds in a fixed order: every counter shield, then heal, then
            // rebirth, then stun. Each one is built from its protocol entry's key and value.
            foreach (var item in protocol.shieldCounters)
            {
                shields.Add(new CounterShield(item.Key, item.Value));
            }
            foreach (var item in protocol.shieldHeals)
            {
                shields.Add(new HealShield(item.Key, item.Value));
            }
            foreach (var item in protocol.shieldRebirths)
            {
                shields.Add(new RebirthShield(item.Key, item.Value));
            }
            foreach (var item in protocol.shieldStuns)
            {
                shields.Add(new StunShield(item.Key, item.Value));
            }

            foreach (var item in shields)
            {
                TriLogger.LogW("[" + item.ToString() + "]");
            }

        }
    }
}
