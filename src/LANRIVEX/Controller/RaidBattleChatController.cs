/*
 * Shows raid battle chat as speech bubbles in three lanes of one UI panel, and each lane hides
 * itself after a fixed display time. Initialize loads the panel, maps its children list0, list1
 * and list2 to the LEFT, CENTER and RIGHT lanes, and creates the per-lane timers, so it must
 * succeed before RecieveBattleChat or LateUpdate runs. RecieveBattleChat fills a lane's bubble and
 * starts its 2.5-second timer. LateUpdate counts each timer down by the frame time and hides the
 * lane's list once the timer is spent.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
    public class RaidBattleChatController
    {
        /// <summary>
        /// Seconds a bubble stays up after its latest message; each message restarts its lane's
        /// timer at this value, so a newer message in the same lane extends the display.
        /// </summary>
        private const float DISP_TIME = 2.5f;

        /// <summary>
        /// Matches a bracketed tag only at the very start of a message, lazily up to the first
        /// closing bracket; for example "[smile]hi" yields "[smile]".
        /// </summary>
        private static readonly string MessageIconRegexPattern = @"^\[.+?\]";

        // チャットパネル
        private ushort m_PnlChatBattle = 0;

        // チャットに表示するトランスフォーム
        private Art_GameObjectList m_GameObjectList;

        // チャット表示漕のアート
        private Dictionary<LANRIVEX.Task.eUILANE, Art_GameObjectList> m_HukiGameObjectLists;

        // 表示時間管理
        private Dictionary<LANRIVEX.Task.eUILANE, float> m_DispTimes;

        /// <summary>
        /// チャットコントローラー初期化
        /// </summary>
        public bool Initialize()
        {
            // パネルのセットアップ
            m_PnlChatBattle = G.g_stageTask.m_uiManager.addPanel("UI/Chat/Component/pre_Pnl_ChatBattle");
            // addPanel returning 0 is treated as a failed load, and RecieveBattleChat tests
            // m_PnlChatBattle against 0 for the same reason.
            if (m_PnlChatBattle == 0)
            {
                TriLogger.Log("pre_Pnl_ChatBattle Load Error");
                return false;
            }

            // リストの取得
            m_GameObjectList = G.g_stageTask.m_uiManager.getGameObject(m_PnlChatBattle).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.Log("GameObjectList None");
                return false;
            }

            // リストの初期化
            m_HukiGameObjectLists = new Dictionary<LANRIVEX.Task.eUILANE, Art_GameObjectList>();
            m_DispTimes = new Dictionary<LANRIVEX.Task.eUILANE, float>();

            // Only children named list0 to list2 get a lane entry, but every child, named or not,
            // is hidden.
            foreach (GameObjectData item in m_GameObjectList.GameObjectList)
            {
                switch (item.name)
                {
                    case "list0":
                        m_HukiGameObjectLists.Add(LANRIVEX.Task.eUILANE.LEFT, item.obj.GetComponent<Art_GameObjectList>());
                        m_DispTimes.Add(LANRIVEX.Task.eUILANE.LEFT, 0.0f);
                        break;

                    case "list1":
                        m_HukiGameObjectLists.Add(LANRIVEX.Task.eUILANE.CENTER, item.obj.GetComponent<Art_GameObjectList>());
                        m_DispTimes.Add(LANRIVEX.Task.eUILANE.CENTER, 0.0f);
                        break;

                    case "list2":
                        m_HukiGameObjectLists.Add(LANRIVEX.Task.eUILANE.RIGHT, item.obj.GetComponent<Art_GameObjectList>());
                        m_DispTimes.Add(LANRIVEX.Task.eUILANE.RIGHT, 0.0f);
                        break;
                }

                item.obj.SetActive(false);
            }

            // The whole panel starts hidden, and the first received message shows it again.
            SetActive(false);

            return true;
        }

        public void SetActive(bool flag)
        {
            G.g_stageTask.m_uiManager.setActive(m_PnlChatBattle, flag);
        }

        /// <summary>
        /// チャット受信
        /// </summary>
        public void RecieveBattleChat(LANRIVEX.Task.eUILANE uilane, string message)
        {
            if (m_PnlChatBattle == 0 || G.g_stageTask.m_uiManager.getGameObject(m_PnlChatBattle) == null)
            {
                TriLogger.Log("null is pnl_chat_battle.");
                return;
            }

            // Re-shows the panel when it is hidden, as it is right after Initialize.
            if (!G.g_stageTask.m_uiManager.getGameObject(m_PnlChatBattle).activeSelf)
            {
                SetActive(true);
            }

            // Only the lane's outer list is switched on here; LateUpdate switches it off again
            // when the lane's timer runs out.
            switch (uilane)
            {
                case LANRIVEX.Task.eUILANE.CENTER:
                    m_GameObjectList.FindByName("list1").SetActive(true);
                    break;

                case LANRIVEX.Task.eUILANE.LEFT:
                    m_GameObjectList.FindByName("list0").SetActive(true);
                    break;

                case LANRIVEX.Task.eUILANE.RIGHT:
                    m_GameObjectList.FindByName("list2").SetActive(true);
                    break;
            }

            var regex = new Regex(MessageIconRegexPattern);
            var icon = regex.Match(message);

            // With a tag, the sprite name is the tag without its brackets: "[smile]hi" shows
            // sprite ico_chat_smile with text "hi". Replace removes every copy of the tag from the
            // text, not only the leading one.
            if (!string.IsNullOrEmpty(icon.Value))
            {
                // uilane must be one of the three lanes registered in Initialize, or the
                // dictionary indexer throws.
                m_HukiGameObjectLists[uilane].FindByName("icon0").SetActive(true);
                m_HukiGameObjectLists[uilane].FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_chat_" + icon.Value.Replace("[", string.Empty).Replace("]", string.Empty);
                m_HukiGameObjectLists[uilane].FindByName("text0").GetComponent<UILabel>().text = message.Replace(icon.Value, string.Empty);
            }
            else
            {
                m_HukiGameObjectLists[uilane].FindByName("icon0").SetActive(false);
                m_HukiGameObjectLists[uilane].FindByName("text0").GetComponent<UILabel>().text = message;
            }

            // The bubble tween replays for every message, even when the lane is already showing.
            m_HukiGameObjectLists[uilane].FindByName("tw0").GetComponent<Art_UIPlayTweens>().Play();
            m_DispTimes[uilane] = DISP_TIME;
        }

        public void Clear()
        {
            // Removes the panel through the UI manager; the lane dictionaries and timers are left
            // as they are.
            G.g_stageTask.m_uiManager.remove(m_PnlChatBattle);
        }

        public void LateUpdate()
        {
            // Keys are copied first because assigning m_DispTimes[lane] while enumerating
            // m_DispTimes.Keys would invalidate the enumerator and throw.
            List<LANRIVEX.Task.eUILANE> banks = new List<LANRIVEX.Task.eUILANE>();
            foreach (var lane in m_DispTimes.Keys)
            {
                banks.Add(lane);
            }

            foreach (var lane in banks)
            {
                // 表示時間の処理
                if (m_DispTimes[lane] > 0.0f)
                {
                    // A lane set to 2.5 seconds loses each frame's deltaTime here until its timer
                    // is no longer positive; the first frame that finds it at or below zero hides
                    // the lane.
                    m_DispTimes[lane] -= Time.deltaTime;
                    continue;
                }

                // Once the timer is spent, the lane's list is hidden if still active, and the
                // timer stays at or below zero until the next message resets it.
                switch (lane)
                {
                    case LANRIVEX.Task.eUILANE.CENTER:
                        if (m_GameObjectList.FindByName("list1").activeSelf)
                        {
                            m_GameObjectList.FindByName("list1").SetActive(false);
                        }
                        break;

                    case LANRIVEX.Task.eUILANE.LEFT:
                        if (m_GameObjectList.FindByName("list0").activeSelf)
                        {
                            m_GameObjectList.FindByName("list0").SetActive(false);
                        }
                        break;

                    case LANRIVEX.Task.eUILANE.RIGHT:
                        if (m_GameObjectList.FindByName("list2").activeSelf)
                        {
                            m_GameObjectList.FindByName("list2").SetActive(false);
                        }
                        break;
                }
            }
        }
    }
}
