/*
 * Drives the battle header panel: it adds the header prefab, attaches a BattleHeaderComponent to
 * it and passes turn, gold, treasure, wing and PvP gauge updates to that component. Its menu
 * button toggles a BattleStatusController, which this class creates in AddBattleStatus. That call
 * must come before the menu is pushed or a CLOSE tween is played, since both use BattleStatus
 * directly. The component is set only by Initialize, so every update method needs Initialize to
 * have succeeded.
 */
using System;
using UnityEngine;
using LANRIVEX.Units;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// 戦闘画面ヘッダー用のコントローラー
    /// 状態での表示場所やターンの変化に対応するためのクラス
    /// </summary>
    public class BattleHeaderController
    {
        /// <summary>
        /// パネルID
        /// </summary>
        private ushort m_PnlBattleHeader;
        private Art_GameObjectList m_GameObjectList;
        /// <summary>
        /// Added to the panel's root object by Initialize; every display change goes through it.
        /// </summary>
        private BattleHeaderComponent component;
        /// <summary>
        /// Assigned only in AddBattleStatus, and kept there even when its Initialize returns false.
        /// </summary>
        public BattleStatusController BattleStatus;

        public enum eBATTLEHEADER_TWEEN : byte
        {
            OPEN = 0,
            CLOSE,
        }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="nowturn">現在ターン</param>
        /// <param name="maxturn">総ターン</param>
        /// <param name="gold">総ゴールド</param>
        /// <param name="dropnum">総トレジャー</param>
        /// <param name="wingnum">総バード</param>
        /// <returns></returns>
        public bool Initialize(byte nowturn, byte maxturn, uint gold, byte dropnum, byte wingnum)
        {
            m_PnlBattleHeader = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_BattleHeader");
            if (m_PnlBattleHeader == 0)
            {
                TriLogger.Log("Pre_Pnl_BattleHeader prefab none");
                return false;
            }

            component = G.g_stageTask.m_uiManager.getGameObject(m_PnlBattleHeader).AddComponent<BattleHeaderComponent>();

            // UpdateNowTurn also plays the TURNCHANGE tween, so that animation plays once during
            // setup as well.
            UpdateNowTurn(nowturn);
            UpdateMaxTurn(maxturn);

            UpdateGold(gold);
            UpdateDropNum(dropnum);
            UpdateWingNum(wingnum);

            // The menu button's callback is hooked only after all labels are filled.
            component.OnPushMenu = OpenBattleStatus;
            return true;
        }
        /// <summary>
        /// BattleStatusControllerを呼び出す
        /// </summary>
        private void OpenBattleStatus()
        {
            // Chooses by IsOpen; while a status tween is running, the status controller ignores
            // both calls.
            if (BattleStatus.IsOpen)
            {
                BattleStatus.Close();
            }
            else
            {
                BattleStatus.Open();
            }
        }
        public bool AddBattleStatus(Dictionary<eLANETYPE, PlayerController> players)
        {
            // Each call builds a new status controller with its own panel.
            BattleStatus = new BattleStatusController();
            if (!BattleStatus.Initialize(players))
            {
                return false;
            }
            // Outside the arena, the PvP part of the status screen is turned off.
            if (G.g_stageTask.IsArena == false)
            {
                BattleStatus.DisablePvP();
            }
            return true;
        }

        public void UpdateNowTurn(byte turn)
        {
            component.UpdateLabel(BattleHeaderComponent.eLabel.NOWTURN, turn.ToString());
            component.PlayTween(BattleHeaderComponent.eAnimationType.TURNCHANGE);
        }

        private void UpdateMaxTurn(byte turn)
        {
            component.UpdateLabel(BattleHeaderComponent.eLabel.MAXTURN, turn.ToString());
        }
        public void UpdateGold(uint gold)
        {
            // Gold, treasure and wing counts go to the PvE labels, while UpdateTired and
            // UpdatePvPGauge update the PvP side per team.
            component.UpdatePvELabel(BattleHeaderPvEComponent.eLabel.GOLD, gold.ToString());
        }
        public void UpdateDropNum(byte dropnum)
        {
            component.UpdatePvELabel(BattleHeaderPvEComponent.eLabel.TREASURE, dropnum.ToString());
        }
        public void UpdateWingNum(byte wingnum)
        {
            component.UpdatePvELabel(BattleHeaderPvEComponent.eLabel.WING, wingnum.ToString());
        }

        /// <summary>
        /// アニメーションを再生する
        /// </summary>
        /// <param name="tween">animation type</param>
        /// <param name="action">アニメーション終了時に実行するコールバック</param>
        public void PlayTween(BattleHeaderComponent.eAnimationType tween, Action action = null)
        {
            // A CLOSE first closes an open status screen, then plays the header's own tween with
            // action.
            if (tween == BattleHeaderComponent.eAnimationType.CLOSE)
            {
                if (BattleStatus.IsOpen)
                {
                    BattleStatus.Close();
                }
            }
            component.PlayTween(tween, action);
        }

        public void CleanUp()
        {
            // Removes only the header panel; BattleStatusController.CleanUp removes the status
            // panel.
            G.g_stageTask.m_uiManager.remove(m_PnlBattleHeader);
        }

        public void SetMenuActive(bool flag)
        {
            component.SetMenuActive(flag);
        }

        public void SetBattleHeader(BattleHeaderComponent.eHeaderType type)
        {
            component.SetHeaderType(type);
        }

        /// <summary>
        /// オベリスク疲労情報を更新する
        /// </summary>
        /// <param name="team">team</param>
        /// <param name="ratio">疲労ゲージの割合(0.0f - 1.0f)</param>
        public void UpdateTired(BattleHeaderPvPComponent.eTeamColor team, float ratio)
        {
            component.UpdateTired(team, ratio);
        }

        /// <summary>
        /// chaseゲージを更新する
        /// </summary>
        /// <param name="team">team</param>
        /// <param name="ratio">chaseゲージの割合(0.0f - 1.0f)</param>
        public void UpdatePvPGauge(BattleHeaderPvPComponent.eTeamColor team,float ratio)
        {
            component.UpdatePvPGauge(team, ratio);
        }

        public Transform GetTiredGauge(BattleHeaderPvPComponent.eTeamColor team)
        {
            return component.GetTiredGauge(team);
        }

        public void SetLimitTurn(byte turn)
        {
            component.SetLimitTurn(turn);
            // A limit of exactly 1 turn blinks strongly; any other value, including 0, uses the
            // small blink.
            if(turn != 1)
            {
                component.SetBlink(BattleHeaderComponent.eBlink.SMALL);
            }
            else
            {
                component.SetBlink(BattleHeaderComponent.eBlink.STRONG);
            }
        }
    }
}
