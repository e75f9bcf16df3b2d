/*
 * Decides which player takes a hit in place of an attacked player and remembers that choice
 * separately for the main and the sub judgment. Initialize must run first, building the
 * GuardianSelector and the id-to-player map from the unit manager's players. DecideGuardian
 * records at most one guardian per attacked unit in the current phase's map, and GetGuardian
 * returns that choice or the unit itself. After ChangeToSub, sub decisions reuse a guardian
 * already chosen in the main phase, and each new choice is reported to the optional listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.Tables;

namespace Damage
{

    /** 防御担当を決定する */
    internal class GuardManager
    {
        private GuardianSelector guardianSelector;
        private DamageInfo damageInfo;

        /** メイン判定かどうか */
        private bool isMain;

        /** プレイヤーの辞書 */
        private Dictionary<byte, PlayerUnitParameter> playerMap;

        /** 防御対象者[攻撃者, 防御者]辞書 */
        private Dictionary<bool, Dictionary<UnitParameter, PlayerUnitParameter>> guards;

        private IGuardListener guardListener;

        public GuardManager()
        {
            this.isMain = true;
            this.guards = new Dictionary<bool, Dictionary<UnitParameter, PlayerUnitParameter>>();
            // Both phase maps exist from construction, so guards[isMain] is always present
            // whichever phase is active.
            this.guards[true] = new Dictionary<UnitParameter, PlayerUnitParameter>();
            this.guards[false] = new Dictionary<UnitParameter, PlayerUnitParameter>();

            guardListener = null;
        }

        /** GuardListenerを格納する */
        public void SetGuardListener(IGuardListener guardListener) {
            this.guardListener = guardListener;
        }

        /** init guardianSelector */
        public void Initialize(UnitParameterManager unitParameterManager)
        {
            this.guardianSelector = new GuardianSelector(ConversionLocalNpcId(unitParameterManager));
            this.playerMap = new Dictionary<byte, PlayerUnitParameter>();
            foreach (var d in unitParameterManager.Players)
            {
                // Each player's lane and guardian list are registered so that Select later finds a
                // counter for every candidate.
                guardianSelector.Register(d.Lane, d.Guardians);
                playerMap.Add(d.LocalNpcId, d);
            }
        }

        /** 指定した対象者で防御が発動されたか */
        public bool IsGuardOccurred(UnitParameter player)
        {
            return guards[isMain].ContainsKey(player);
        }

        /** 指定された対象者の防御担当者を返す */
        public UnitParameter GetGuardian(UnitParameter origin)
        {
            // A unit with no recorded guardian is returned as is, so the result can always be used
            // as the unit that takes the hit.
            return IsGuardOccurred(origin) ? guards[isMain][origin] : origin;
        }

        /** 防御を決定する */
        public void DecideGuardian(UnitParameter origin)
        {
            // Enemies never get a guardian.
            if (origin.IsEnemy())
            {
                return;
            }

            // サブ反撃の防御担当者をメイン反撃からもらう
            if (!isMain && guards[true].ContainsKey(origin)) {
                SetGuardian(origin, guards[true][origin]);
                return;
            }

            var player = (PlayerUnitParameter)origin;

            // 防御担当者が防御に成功している（，つまり，何かしらのダメージを受けた）場合
            if (player.IsGuarding)
            {
                // A player that is already guarding covers itself; the selector is not consulted
                // and its counts stay unchanged.
                SetGuardian(player, player);
                return;
            }

            // 防御チェイン者が存在しない場合
            if (0 >= player.Guardians.Count)
            {
                return;
            }

            // Select increases the chosen guardian's count, which spreads later choices; the
            // indexer throws if the chosen id is not a registered player.
            PlayerUnitParameter decidedGuardian = playerMap[guardianSelector.Select(player.Lane, player.Guardians)];
            SetGuardian(origin, decidedGuardian);
        }

        /// <summary>
        /// Returns 0 when no enemy has conversion; otherwise the Arg1 of the top debuff with effect
        /// type 61 on that enemy, which GuardianSelector then prefers.
        /// </summary>
        private byte ConversionLocalNpcId(UnitParameterManager unitParameterManager)
        {
            UnitParameter enemy = unitParameterManager.EnemyHasConversion();
            if (enemy == null)
                return 0;

            Stack<BuffAndDebuffParameter> debuffs = enemy.SelectDebuffs(new byte[] { 61 });
            return (byte)debuffs.Pop().Arg1;
        }

        /// <summary>
        /// Each player chosen as a guardian in either phase, listed once.
        /// </summary>
        private List<PlayerUnitParameter> GetGuardians()
        {
            return guards[true].Values.Concat(guards[false].Values).Distinct().ToList();
        }

        /** サブ判定に切り替える */
        public void ChangeToSub()
        {
            isMain = false;
        }

        /** 指定した攻撃者・防御者で登録する */
        private void SetGuardian(UnitParameter origin, PlayerUnitParameter guardian)
        {
            // Dictionary.Add throws if this unit already has a guardian in the current phase, so
            // DecideGuardian must not run twice for one unit within a phase.
            guards[isMain].Add(origin, guardian);
            if (guardListener != null) {
                guardListener.guardianDecided(guardian.LocalNpcId, origin.LocalNpcId);
            }
        }
    }
}
