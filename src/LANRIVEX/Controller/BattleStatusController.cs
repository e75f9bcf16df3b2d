/*
 * Manages the battle status screen that the header menu toggles. It adds the status panel,
 * attaches a BattleStatusComponent with one entry per player, and adds a boss gauge group with HP,
 * fatigue, name and up to eight status icon slots. Open and Close start the component's tweens;
 * IsPlayTween blocks new calls until TweenEnd runs, and only TweenEnd changes IsOpen. On non-arena
 * boss stages the boss gauge is shown while the screen is open and the enemies' own HP display is
 * hidden. ShowGiveUp raises a confirmation dialog and records it in IsShowGiveup so ForceClose can
 * dismiss it, and most remaining methods pass their arguments to the component unchanged.
 */
using LANRIVEX.Task;
using System.Collections.Generic;
using System;
using UnityEngine;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// 戦闘ステータス画面用のコントローラー
    /// </summary>
    public class BattleStatusController
    {
        /// <summary>
        /// Panel ID from addPanel; 0 means the prefab could not be added.
        /// </summary>
        private ushort m_PnlBattleStatus;
        private BattleStatusComponent battleStatusComponent;

        /// <summary>
        /// Named-child lookup for the boss gauge group; it is null when the group has no
        /// Art_GameObjectList, and the UpdateBoss methods then return without effect.
        /// </summary>
        private Art_GameObjectList m_BossGaugeObjectList;
        /// <summary>
        /// Its alpha is 0 while the screen is closed and is set to 1 on a boss stage when opening
        /// finishes.
        /// </summary>
        private UIWidget m_BossGaugeWidget;

        /// <summary>
        /// One slot per iconN child found, icon1 to icon8 in order; missing children are skipped,
        /// so there may be fewer than eight.
        /// </summary>
        private List<StatusIcon> m_Buffs;

        /// <summary>
        /// True from the start of an Open or Close until its tween callback runs TweenEnd.
        /// </summary>
        private bool IsPlayTween;

        /// <summary>
        /// True while the give-up dialog is shown; either of the dialog's buttons clears it.
        /// </summary>
        private bool IsShowGiveup;

        public bool Initialize(Dictionary<eLANETYPE, PlayerController> players)
        {
            m_PnlBattleStatus = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_BattleStatus");
            if (m_PnlBattleStatus == 0)
            {
                TriLogger.Log("pre_Pnl_BattleStatus prefab none");
                return false;
            }

            battleStatusComponent = G.g_stageTask.m_uiManager.getGameObject(m_PnlBattleStatus).AddComponent<BattleStatusComponent>();
            if(battleStatusComponent == null)
            {
                return false;
            }
            foreach (PlayerController player in players.Values)
            {
                battleStatusComponent.AddPlayerStatus(player.userinfo.uilane, player);
            }

            // The gauge group is placed under the component's BossGaugeNode.
            ushort bossnodeid = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_bossGauge", battleStatusComponent.BossGaugeNode.transform, string.Empty);
            m_BossGaugeObjectList = G.g_stageTask.m_uiManager.getTransform(bossnodeid).GetComponent<Art_GameObjectList>();
            if (m_BossGaugeObjectList != null)
            {
                // The gauge starts with node0 full and with node1 and the color3 fatigue bar
                // empty.
                m_BossGaugeObjectList.FindByName("node0").GetComponent<UISprite>().fillAmount = 1.0f;
                m_BossGaugeObjectList.FindByName("node1").GetComponent<UISprite>().fillAmount = 0.0f;
                m_BossGaugeObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>().fillAmount = 0.0f;
                m_Buffs = new List<StatusIcon>();
                for (int icon = 1; icon <= 8; ++icon)
                {
                    if (m_BossGaugeObjectList.FindByName("icon" + icon) == null)
                    {
                        continue;
                    }
                    StatusIcon bufficon = new StatusIcon();
                    bufficon.m_icon = m_BossGaugeObjectList.FindByName("icon" + icon).GetComponent<UISprite>();
                    bufficon.m_turn = m_BossGaugeObjectList.FindByName("icon" + icon).FindChild("count").GetComponent<UISprite>();
                    bufficon.m_icon.gameObject.SetActive(false);
                    bufficon.m_turn.gameObject.SetActive(false);
                    m_Buffs.Add(bufficon);
                }
                m_BossGaugeWidget = G.g_stageTask.m_uiManager.getTransform(bossnodeid).GetComponent<UIWidget>();
                m_BossGaugeWidget.alpha = 0.0f;
            }

            // The give-up button is hidden in the arena and on non-boss ZAKO_RAID stages; only on
            // other stages is its press wired to ShowGiveUp.
            if (G.g_stageTask.IsArena)
            {
                battleStatusComponent.SetActiveGiveup(false);
            }
            else if (G.g_stageTask.m_stage.stage_type == Tables.eSTAGETYPE.ZAKO_RAID && G.g_stageTask.IsBoss == false)
            {
                battleStatusComponent.SetActiveGiveup(false);
            }
            else
            {
                battleStatusComponent.PushGiveup = ShowGiveUp;
            }

            // Back closes the screen; both state flags start false.
            battleStatusComponent.PushBack = Close;
            IsPlayTween = false;
            IsOpen = false;

            return true;
        }

        public void CleanUp()
        {
            G.g_stageTask.m_uiManager.remove(m_PnlBattleStatus);
        }

        /// <summary>
        /// Repeats the give-up rules from Initialize after the blanket change, so enabling never
        /// shows give-up in the arena or on non-boss ZAKO_RAID stages.
        /// </summary>
        private void SetButtonEnable(bool flag)
        {
            battleStatusComponent.SetActiveGiveup(flag);
            battleStatusComponent.SetActiveBack(flag);

            if (G.g_stageTask.IsArena)
            {
                battleStatusComponent.SetActiveGiveup(false);
            }
            else if (G.g_stageTask.m_stage.stage_type == Tables.eSTAGETYPE.ZAKO_RAID && G.g_stageTask.IsBoss == false)
            {
                battleStatusComponent.SetActiveGiveup(false);
            }
        }

        public bool IsOpen
        {
            get;
            private set;
        }

        //アニメーション終了時に実行される処理
        private void TweenEnd(bool flag)
        {
            // A true flag finishes an open and false finishes a close; in both cases IsPlayTween
            // is cleared last, so the next Open or Close is accepted.
            if (flag)
            {
                // On a non-arena boss stage, the gauge is made visible and tween8 is played once
                // the screen is fully open.
                if (G.g_stageTask.IsArena == false && G.g_stageTask.IsBoss)
                {
                    m_BossGaugeWidget.alpha = 1.0f;
                    m_BossGaugeObjectList.FindByName("tween8").GetComponent<Art_UIPlayTweens>().Play();
                }
                SetButtonEnable(true);
                IsOpen = true;
            }
            else
            {
                if (G.g_stageTask.IsArena == false && G.g_stageTask.IsBoss)
                {
                    // The reverse of opening: tween9 plays, the enemies' HP display returns and
                    // the gauge is hidden again.
                    m_BossGaugeObjectList.FindByName("tween9").GetComponent<Art_UIPlayTweens>().Play();
                    G.g_stageTask.m_enemies.SetActiveHp(true);
                    m_BossGaugeWidget.alpha = 0.0f;
                }
                IsOpen = false;
            }
            IsPlayTween = false;
        }

        public void Open()
        {
            // Only a running tween blocks the call; IsOpen is not checked here, so toggling relies
            // on the caller.
            if (IsPlayTween)
                return;
            IsPlayTween = true;
            if (G.g_stageTask.IsArena == false && G.g_stageTask.IsBoss)
            {
                // Enemy HP is hidden as soon as opening starts, while the boss gauge appears only
                // when the tween ends.
                G.g_stageTask.m_enemies.SetActiveHp(false);
            }

            battleStatusComponent.PlayTween(BattleStatusComponent.eAnimationType.OPEN, () =>
            {
                TweenEnd(true);
            });
        }

        public void Close()
        {
            if (IsPlayTween)
                return;
            // Sound effect 1001 plays only when a close actually starts, after the tween check.
            G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
            IsPlayTween = true;
            // Buttons are turned off before the close tween, so neither back nor give-up can be
            // pressed during it.
            SetButtonEnable(false);

            battleStatusComponent.PlayTween(BattleStatusComponent.eAnimationType.CLOSE, () =>
            {
                TweenEnd(false);
            });
        }

        public void ForceClose()
        {
            // Dismisses the give-up dialog first, then closes the screen if it is fully open; a
            // screen that is still opening has IsOpen false and is left as it is.
            if (IsShowGiveup)
            {
                CommonUITask.CloseModalDialog();
            }
            if (IsOpen)
            {
                Close();
            }
        }

        public void UpdateStatus(eUILANE uilane, LANRIVEX.Units.PlayerModel character)
        {
            battleStatusComponent.UpdateStatus(uilane, character);
        }

        public void UpdatePlayerStatus(PlayerController player)
        {
            battleStatusComponent.UpdateBattleStatus(player);
        }
        public void UpdateBattleStatus(List<PlayerController> players)
        {
            battleStatusComponent.UpdateBattleStatus(players);
        }

        public void UpdateBossHp(float LeftHpRatio)
        {
            if (m_BossGaugeObjectList == null) return;
            // LeftHpRatio fills node0, which Initialize started at 1.
            m_BossGaugeObjectList.FindByName("node0").GetComponent<UISprite>().fillAmount = LeftHpRatio;
        }
        public void UpdateBossTired(float LeftTiredRatio)
        {
            if (m_BossGaugeObjectList == null) return;
            m_BossGaugeObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>().fillAmount = LeftTiredRatio;
            // The label is the ratio times 100 with % appended; for example, 0.5 shows 50%.
            m_BossGaugeObjectList.FindByName("text1").GetComponent<UILabel>().text = (LeftTiredRatio * 100.0f).ToString() + "%";
        }
        public void UpdateBossName(string name)
        {
            if (m_BossGaugeObjectList == null) return;
            m_BossGaugeObjectList.FindByName("text0").GetComponent<UILabel>().text = name;
        }
        public void UpdateBossBuffs(UnitModel monster)
        {
            if (m_BossGaugeObjectList == null) return;
            // All slots are hidden first, so icons from an earlier call do not remain.
            foreach (StatusIcon se in m_Buffs)
            {
                se.m_icon.gameObject.SetActive(false);
                se.m_turn.gameObject.SetActive(false);
            }
            int cnt = 0;
            // Buffs fill the slots first, then debuffs. Effects beyond the slots found are not
            // shown.
            foreach (Buff buff in monster.Param.Buffs)
            {
                if (cnt >= m_Buffs.Count) break;
                m_Buffs[cnt].m_icon.gameObject.SetActive(true);
                byte effect_id = (byte)buff.m_effecttype;
                // The name joins a three-digit effect ID with 0 for cancelable or 1 otherwise, so
                // cancelable effect 7 gives ico_status_007_0; the count sprite appends the turn,
                // giving ico_status_nums_3 for turn 3.
                m_Buffs[cnt].m_icon.spriteName = "ico_status_"
                    + effect_id.ToString("D3") + "_" + ((buff.m_cancelable) ? 0 : 1).ToString("D1");
                m_Buffs[cnt].m_turn.gameObject.SetActive(true);
                m_Buffs[cnt].m_turn.spriteName = "ico_status_nums_"
                    + buff.m_turn;
                cnt++;
            }
            foreach (DeBuff debuff in monster.Param.Debuffs)
            {
                if (cnt >= m_Buffs.Count) break;
                m_Buffs[cnt].m_icon.gameObject.SetActive(true);
                byte effect_id = (byte)debuff.m_effecttype;
                m_Buffs[cnt].m_icon.spriteName = "ico_status_"
                    + effect_id.ToString("D3") + "_" + ((debuff.m_cancelable) ? 0 : 1).ToString("D1");
                m_Buffs[cnt].m_turn.gameObject.SetActive(true);
                m_Buffs[cnt].m_turn.spriteName = "ico_status_nums_"
                    + debuff.m_turn;
                cnt++;
            }
            // More than four shown icons plays tween6; four or fewer plays tween7.
            if (cnt > 4)
            {
                m_BossGaugeObjectList.FindByName("tween6").GetComponent<Art_UIPlayTweens>().Play();
            }
            else
            {
                m_BossGaugeObjectList.FindByName("tween7").GetComponent<Art_UIPlayTweens>().Play();
            }
        }

        public void SetAngryIcon(bool flag)
        {
            if (flag)
            {
                // icon0 shows the shield fatigue sprite when flag is true and the base sprite
                // otherwise.
                m_BossGaugeObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_shield";
            }
            else
            {
                m_BossGaugeObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_base";
            }
        }

        public void ShowGiveUp()
        {
            G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
            // Shows text 333681 through the string table; Back only clears the flag, while OK
            // calls the stage task's give-up handler and then clears it.
            Task.CommonUITask.ShowBackOkDialog(Tables.String.ConvertString(333681), () =>
            {
                IsShowGiveup = false;
            }, () =>
            {
                G.g_stageTask.OnPushGiveup();
                IsShowGiveup = false;
            });
            // Set once the dialog has been requested; ForceClose reads it to close the dialog.
            IsShowGiveup = true;
        }

        public void DisablePvP()
        {
            battleStatusComponent.DisablePvP();
        }

        /// <summary>
        /// Enemy entries are keyed by uilane like the players' entries in Initialize, and the
        /// enemy-side update methods below take the same keys.
        /// </summary>
        public void AddEnemyStatus(Dictionary<eLANETYPE, PlayerController> enemies)
        {
            foreach (PlayerController player in enemies.Values)
            {
                battleStatusComponent.AddEnemyStatus(player.userinfo.uilane, player);
            }
        }

        public void UpdateEnemyStatus(eUILANE uilane, LANRIVEX.Units.PlayerModel character)
        {
            battleStatusComponent.UpdateEnemyStatus(uilane, character);
        }

        public void UpdateEnemyBattleStatus(PlayerController player)
        {
            battleStatusComponent.UpdateEnemyBattleStatus(player);
        }
        public void UpdateEnemiesBattleStatus(List<PlayerController> players)
        {
            battleStatusComponent.UpdateEnemyBattleStatus(players);
        }

        public void UpdateKillCount(ushort killcount)
        {
            battleStatusComponent.UpdateKillCount(killcount);
        }

        public void UpdateObeliskTired(float ratio)
        {
            battleStatusComponent.UpdateObeliskTired(ratio);
        }

        public void UpdateObeliskHp(float hp)
        {
            battleStatusComponent.UpdateObeliskHp(hp);
        }

        public void UpdatePvPInfo(ushort killcount, float faint, float hp)
        {
            battleStatusComponent.UpdatePvPInfo(killcount, faint, hp);
        }

        public void UpdateEnemyKillCount(ushort killcount)
        {
            battleStatusComponent.UpdateEnemyKillCount(killcount);
        }

        public void UpdateEnemyObeliskTired(float ratio)
        {
            battleStatusComponent.UpdateEnemyObeliskTired(ratio);
        }

        public void UpdateEnemyObeliskHp(float hp)
        {
            battleStatusComponent.UpdateEnemyObeliskHp(hp);
        }

        public void UpdateEnemyPvPInfo(ushort killcount, float faint, float hp)
        {
            battleStatusComponent.UpdateEnemyPvPInfo(killcount, faint, hp);
        }

        /// <summary>
        /// The large and small icon setters and the ChangeCharacterNode pair each have player and
        /// enemy forms keyed by uilane.
        /// </summary>
        public void SetLargeIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetLargeIcon(uilane, character);
        }

        public void SetEnemyLargeIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetEnemyLargeIcon(uilane, character);
        }

        public void SetSmallIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetSmallIcon(uilane, character);
        }

        public void SetEnemySmallIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetEnemySmallIcon(uilane, character);
        }

        public void ChangeCharacterNode(eUILANE uilane, Tables.eCLASS body, Tables.eCLASS node)
        {
            battleStatusComponent.ChangeCharacterNode(uilane, body, node);
        }

        public void ChangeEnemyCharacterNode(eUILANE uilane, Tables.eCLASS body, Tables.eCLASS node)
        {
            battleStatusComponent.ChangeEnemyCharacterNode(uilane, body, node);
        }
    }
}
