/*
 * Holds one mission's progress as read from the server, with fields mapped by their serialized key
 * names. Status folds the completed and reward flags into one value, Master and IsValid look the
 * mission up in the mission table by ID, and RemainingTime measures to the end time. EqualsValue
 * and its comparer compare by value so two received copies can be matched.
 */
using System;
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ユーザーのミッション進行状況(サーバーから届く)
    /// </summary>
    [Serializable]
    public class ActiveMasterMission
    {
        public enum eSTATUS
        {
            INPROGRESS,
            CLEARED,
            REWORD_RECEIVED,
        }

        public ActiveMasterMission()
        {
        }

        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("progress", false)]
        public MissionProgress Progress { get; set; }

        [SerializeInfo("completed", false)]
        public bool Completed { get; set; }

        [SerializeInfo("reward_received", false)]
        public bool RewardReceived { get; set; }

        [SerializeInfo("viewed", false)]
        public bool Viewed { get; set; }

        [SerializeInfo("end_at", false)]
        public int? EndAtNullable { get; set; }

        /// <summary>
        /// 前提ミッションの報酬が未受け取り(一覧に出さない)
        /// </summary>
        public bool IsConditionMissionInprogress { get; set; }

        public bool IsHide { get { return IsConditionMissionInprogress; } }

        public eSTATUS Status
        {
            get
            {
                // A received reward wins over completion: completed with the reward received is
                // REWORD_RECEIVED, completed without it is CLEARED.
                if (RewardReceived) return eSTATUS.REWORD_RECEIVED;
                return Completed ? eSTATUS.CLEARED : eSTATUS.INPROGRESS;
            }
        }

        public LANRIVEX.Tables.Mission Master
        {
            get
            {
                LANRIVEX.Tables.Mission master;
                // The ID is cast to ushort for the lookup; when no row exists, master stays null
                // and null is returned.
                G.missionDataHolder.TryGetValue((ushort)Id, out master);
                return master;
            }
        }

        /// <summary>
        /// マスターにあるミッションか
        /// </summary>
        public bool IsValid { get { return G.missionDataHolder.ContainsKey((ushort)Id); } }

        /// <summary>
        /// 終了までの残り時間(期限なしは0)
        /// </summary>
        public TimeSpan RemainingTime
        {
            get
            {
                // No end time means no limit and gives a zero span.
                if (EndAtNullable == null) return new TimeSpan(0);
                return G.gameDateTime.RemainingTimeFromServerTime(EndAtNullable.Value);
            }
        }

        public bool EqualsValue(ActiveMasterMission activeMasterMission)
        {
            if (Id != activeMasterMission.Id) return false;
            if (Completed != activeMasterMission.Completed) return false;
            if (RewardReceived != activeMasterMission.RewardReceived) return false;
            if (Viewed != activeMasterMission.Viewed) return false;
            if (EndAtNullable != activeMasterMission.EndAtNullable) return false;
            // Progress is compared only when both are set; two null progresses count as equal, one
            // null against one set does not.
            if (Progress == null) return activeMasterMission.Progress == null;
            return activeMasterMission.Progress != null && Progress.EqualsValue(activeMasterMission.Progress);
        }

        public class ActiveMasterMissionEqualityComparer : EqualityComparer<ActiveMasterMission>
        {
            public override bool Equals(ActiveMasterMission v1, ActiveMasterMission v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(ActiveMasterMission activeMasterMission)
            {
                // Hashes by ID only, so entries with the same ID but other fields share a bucket
                // and are then told apart by EqualsValue.
                return activeMasterMission.Id;
            }
        }
    }
}
