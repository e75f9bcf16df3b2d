/*
 * Drives the battle footer panel: a row of cost sprites with a remaining-cost label, an auto
 * button, and a shuffle button with a reload gauge. Initialize must run first, because it loads
 * the panel, caches its named-child lists and wires both buttons to the stage task. SelectCost
 * blinks the sprites that a pending choice would spend, UseCost hides them and UpdateCost shows
 * them again. PlayShuffleTween opens or closes the shuffle panel, records the direction in
 * LastTween and uses the current turn's reload count to decide whether the shuffle button is
 * usable.
 */
using UnityEngine;
using System;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// 戦闘画面フッター用のコントローラー
    /// 状態やコストの変化に対応するためのクラス
    /// </summary>
    public class BattleFooterController
    {
        /// <summary>
        /// パネルID
        /// </summary>
        private ushort m_PnlBattleFooter;
        private Art_GameObjectList m_GameObjectList;
        /// <summary>
        /// Set to the pos0 child as the last step of Initialize; it stays null if Initialize fails
        /// earlier.
        /// </summary>
        public GameObject FriendObeliskNode { get; private set; }

        /// <summary>
        /// Child list of list0, holding the cost sprites spr1 to spr10 and the text2 remaining-cost
        /// label.
        /// </summary>
        private Art_GameObjectList m_CostGameObjectList;
        public enum eSHUFFLE_TWEEN : byte
        {
            OPEN = 0,
            CLOSE,
        }
        /// <summary>
        /// Starts as OPEN, the enum's zero value, so the CLOSE played by Initialize is not skipped
        /// as a repeat.
        /// </summary>
        private eSHUFFLE_TWEEN LastTween;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="cost">総コスト</param>
        /// <returns></returns>
        public bool Initialize(byte cost)
        {
            // A panel ID of 0 means the prefab could not be added; later failures also return
            // false, and fields already set are kept.
            m_PnlBattleFooter = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_BattleFooter");
            if (m_PnlBattleFooter == 0)
            {
                TriLogger.Log("Pre_Pnl_BattleFooter prefab none");
                return false;
            }

            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_PnlBattleFooter).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.Log("Pre_Pnl_BattleFooter GameObjectList none");
                return false;
            }

            m_CostGameObjectList = m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>();
            if (m_CostGameObjectList == null)
            {
                TriLogger.Log("Pre_Pnl_BattleFooter list0 none");
                return false;
            }
            // All ten slots are hidden with their blink tweens stopped, then the first cost slots
            // are shown; for example, cost 6 shows spr1 to spr6.
            for (byte i = 1; i <= 10; ++i)
            {
                m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().enabled = false;
                m_CostGameObjectList.FindByName("spr" + i).SetActive(false);
            }
            for (byte i = 1; i <= cost; ++i)
            {
                m_CostGameObjectList.FindByName("spr" + i).SetActive(true);
            }
            m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = cost.ToString();
            
            // Taps go to the stage task's auto and shuffle handlers; this class only changes how
            // the buttons look and whether they take input.
            EventDelegate.Add(m_GameObjectList.FindByName("button0").GetComponent<UIButton>().onClick, new EventDelegate.Callback(G.g_stageTask.OnPushAuto));
            EventDelegate.Add(m_GameObjectList.FindByName("button1").GetComponent<UIButton>().onClick, new EventDelegate.Callback(G.g_stageTask.OnPushShuffle));

            SetShuffleReloadTurn(0);

            PlayShuffleTween(eSHUFFLE_TWEEN.CLOSE);

            FriendObeliskNode = m_GameObjectList.FindByName("pos0");
            return true;
        }
        /// <summary>
        /// Switches the UIButton and its BoxCollider together and sets the matching Normal or
        /// Disabled visual state immediately.
        /// </summary>
        private void SetShuffleButtonEnable(bool flag)
        {
            if (flag)
            {
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().enabled = true;
                m_GameObjectList.FindByName("button1").GetComponent<BoxCollider>().enabled = true;
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().enabled = false;
                m_GameObjectList.FindByName("button1").GetComponent<BoxCollider>().enabled = false;
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            }
        }
        public void SetShuffleReloadTurn(byte turn)
        {
            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = turn.ToString();
            // The gauge loses a third per pending turn: turn 0 fills 0.999, turn 1 fills 0.666,
            // turn 2 fills 0.333 and turn 3 fills 0.
            float temp = 0.333f * (3.0f - (float)turn);
            m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().fillAmount = temp;
        }

        public void PlayShuffleTween(eSHUFFLE_TWEEN tween,Action action = null)
        {
            switch (tween)
            {
                case eSHUFFLE_TWEEN.OPEN:
                    m_GameObjectList.FindByName("tween2").GetComponent<Art_UIPlayTweens>().Play(() =>
                    {
                        // Runs when tween2 finishes: the button is usable only once the current
                        // reload count is 0 or less, and the caller's action runs after that
                        // choice, so the action can override it.
                        if (G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn <= 0)
                        {
                            SetShuffleButtonEnable(true);
                        }
                        else
                        {
                            SetShuffleButtonEnable(false);
                        }
                        if (action != null)
                        {
                            action();
                        }
                    });
                    break;
                case eSHUFFLE_TWEEN.CLOSE:
                    // OPEN always replays, but a repeated CLOSE returns at once without playing
                    // tween3, running action or updating LastTween.
                    if (LastTween == tween)
                    {
                        return;
                    }
                    // The button is disabled before tween3 starts, so it cannot be pushed while
                    // the panel is closing.
                    SetShuffleButtonEnable(false);
                    m_GameObjectList.FindByName("tween3").GetComponent<Art_UIPlayTweens>().Play(action);
                    break;
            }
            LastTween = tween;
        }

        /// <summary>
        /// Stops blinking on spr1 to spr{cost}, then blinks the top selectcost sprites; for
        /// example, cost 5 and selectcost 2 give remain 3 and blink spr4 and spr5.
        /// </summary>
        public void SelectCost(byte cost,byte selectcost)
        {
            for (byte i = 1; i <= cost; ++i)
            {
                m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().enabled = false;
            }
            byte remain = (byte)(cost - selectcost);

            for (byte i = 1; i <= selectcost; ++i)
            {
                if (m_CostGameObjectList.FindByName("spr" + (remain + i)).activeSelf == false)
                    continue;
                m_CostGameObjectList.FindByName("spr" + (remain + i)).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + (remain + i)).GetComponent<TweenAlpha>().enabled = true;
            }
            m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = remain.ToString();
        }

        /// <summary>
        /// Hides the same top slots that SelectCost blinked; for example, cost 5 and selectcost 2
        /// hide spr4 and spr5 and show 3.
        /// </summary>
        public void UseCost(byte cost, byte selectcost)
        {
            byte remain = (byte)(cost - selectcost);
            for (byte i = 1; i <= selectcost; ++i)
            {
                if (m_CostGameObjectList.FindByName("spr" + (remain + i)).activeSelf == false)
                    continue;
                m_CostGameObjectList.FindByName("spr" + (remain + i)).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + (remain + i)).GetComponent<TweenAlpha>().enabled = false;
                m_CostGameObjectList.FindByName("spr" + (remain + i)).SetActive(false);
            }
            m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = remain.ToString();
        }
        /// <summary>
        /// Shows spr1 to spr{cost} again with their alpha reset; sprites above cost and the tweens'
        /// enabled state are not touched.
        /// </summary>
        public void UpdateCost(byte cost)
        {
            for (byte i = 1; i <= cost; ++i)
            {
                m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + i).SetActive(true);
            }
            m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = cost.ToString();
        }

        /// <summary>
        /// Auto機能に関する表記変更
        /// </summary>
        public void AutoOff()
        {
            {
                // Greys out the auto button and stops its input, whereas AutoDisable hides the
                // button0 object altogether.
                m_GameObjectList.FindByName("button0").GetComponent<UIButton>().enabled = false;
                m_GameObjectList.FindByName("button0").GetComponent<BoxCollider>().enabled = false;
                m_GameObjectList.FindByName("button0").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            }
        }
        public void ShuffleOff()
        {
            {
                // The OPEN handler first sets the button by reload count, then this action
                // disables it, so the panel opens with the shuffle button always off.
                PlayShuffleTween(eSHUFFLE_TWEEN.OPEN, () => SetShuffleButtonEnable(false));
            }
        }

        public void AutoDisable()
        {
            m_GameObjectList.FindByName("button0").SetActive(false);
        }
    }
}
