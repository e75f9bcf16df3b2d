/*
 * Loads the mission table into a dictionary keyed by mission ID and exposes each row read-only.
 * Enums name the mission kind, the reward kind and the screen a mission links to. The transition
 * and stage-release accessors reread existing row fields under other names. GetRewardStageID is
 * meaningful only for a stage-release reward.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
    /// <summary>
    /// ミッションマスター(missionテーブルの1行)
    /// </summary>
    public class Mission
    {
        /// <summary>
        /// NORMAL_MISSION_ID shares the value of NORM. A switch therefore cannot have a case for
        /// both, and either name may come back when the value is turned into a string.
        /// </summary>
        public enum eTYPE : byte
        {
            NONE = 0,
            NORMAL,
            DAILY,
            EVENT,
            NORM,
            ARENA_NORM,
            GUIDE_MISSION,
            // メインのノルマミッション
            NORMAL_MISSION_ID = NORM,
        }

        /// <summary>
        /// The values are fixed and jump from 3 to 21, so the reward_type byte in the table must
        /// use these exact numbers. A byte matching no member still casts without error.
        /// </summary>
        public enum eREWARD_TYPE : byte
        {
            NONE = 0,
            EQUIPMENT = 1,
            STACKED = 2,
            STAGE_RELEASE = 3,
            TRANSITION_OK = 21,
            TRANSITION_OK_CANCEL = 22,
        }

        public enum eLINK : byte
        {
            NONE = 0,
            QUEST_TOP,
            QUEST_13,
            QUEST_KNIGHT_FIRST_TRAINING,
            QUEST_KNIGHT_SECOND_TRAINING,
            QUEST_HUNTER_FIRST_TRAINING,
            QUEST_HUNTER_SECOND_TRAINING,
            QUEST_HEALER_FIRST_TRAINING,
            QUEST_HEALER_SECOND_TRAINING,
            CHARACTER_TOP,
            CHARACTER_ENHANCE,
            CHARACTER_EVOLUTION,
            CHARACTER_INVENTRY,
            CHARACTER_JEWEL,
            EQUIPMENT_TOP_AND_MAIN_TAB,
            EQUIPMENT_TOP_AND_SUB_TAB,
            EQUIPMENT_TOP_AND_EQUIPMENT_SET,
            GACHA_TOP,
            ARENA_TOP,
            ENQUETE,
        }

        /// <summary>
        /// ミッション一覧に出す種別
        /// </summary>
        public static readonly eTYPE[] MissionListShowingTypes = { eTYPE.NORMAL, eTYPE.DAILY, eTYPE.EVENT };

        public ushort id { get; private set; }
        public eTYPE mission_type { get; private set; }
        public eTYPE mission_type_for_tab { get; private set; }
        public string title { get; private set; }
        public string Explanation { get; private set; }
        public byte clear_type { get; private set; }
        public ushort clear_stage_id { get; private set; }
        public ushort clear_arena_stage_id { get; private set; }
        public ushort condition_mission_id { get; private set; }
        public eREWARD_TYPE reward_type { get; private set; }
        public uint reward_item_id { get; private set; }
        public uint reward_amount { get; private set; }
        public eLINK link_type { get; private set; }
        private bool progress_show;

        /// <summary>
        /// The explanation text also serves as the transition message, so both read the same
        /// column.
        /// </summary>
        public string TransitionMessage { get { return Explanation; } }
        public eLINK TransitionLink { get { return link_type; } }

        public bool IsProgressShow()
        {
            return progress_show;
        }

        /// <summary>
        /// 報酬で開放されるステージID(ステージ開放でなければ0)
        /// </summary>
        public ushort GetRewardStageID()
        {
            // Only a stage-release reward reuses reward_item_id as a stage ID, cast to ushort so
            // only the low 16 bits are kept. Every other reward type gives 0.
            return (reward_type == eREWARD_TYPE.STAGE_RELEASE) ? (ushort)reward_item_id : (ushort)0;
        }

        /// <summary>
        /// ナビゲーターがカスに切り替わっているか
        /// </summary>
        public static bool IsCassNavigation()
        {
            // Reads a global restriction flag and nothing from any mission row, which is why it is
            // static.
            return G.RestrictionFeature.IsUnlockCassNavigation;
        }

        public static Dictionary<ushort, Mission> LoadFromCsv()
        {
            var paramHolder = new ParamHolder<ushort>();
            paramHolder.LoadFromCSV("mission");

            var result = new Dictionary<ushort, Mission>();
            for (int i = 0; i < paramHolder.RecordCount(); i++)
            {
                var record = paramHolder.RecordAt(i);
                var mission = new Mission();
                mission.id = record.ValueOf<ushort>("");
                // Each type byte is cast to its enum unchecked, so a byte with no matching member
                // is kept as that number.
                mission.mission_type = (eTYPE)record.ValueOf<byte>("mission_type");
                mission.mission_type_for_tab = (eTYPE)record.ValueOf<byte>("mission_type_for_tab");
                mission.title = record.ValueOf<string>("title");
                mission.Explanation = record.ValueOf<string>("explanation");
                mission.clear_type = record.ValueOf<byte>("clear_type");
                mission.clear_stage_id = record.ValueOf<ushort>("clear_stage_id");
                mission.clear_arena_stage_id = record.ValueOf<ushort>("clear_arena_stage_id");
                mission.condition_mission_id = record.ValueOf<ushort>("condition_mission_id");
                mission.reward_type = (eREWARD_TYPE)record.ValueOf<byte>("reward_type");
                mission.reward_item_id = record.ValueOf<uint>("reward_item_id");
                mission.reward_amount = record.ValueOf<uint>("reward_amount");
                mission.link_type = (eLINK)record.ValueOf<byte>("link_type");
                // Any nonzero byte turns the progress display on.
                mission.progress_show = record.ValueOf<byte>("progress_show") != 0;
                // Dictionary.Add throws ArgumentException on a repeated mission ID, so the table
                // must not repeat an ID.
                result.Add(mission.id, mission);
            }
            return result;
        }
    }
}
