/*
 * Shows a paged sequence of training tips in a battle panel. BattleTipsController adds the tips
 * panel to the stage task's UIManager and wraps its list0 object in a BattleTipsMessage. That
 * wrapper sets the icon, text and anchor for each tip and plays the open and close tweens.
 * SetMessages copies the tips and shows the first page. LateUpdate then counts down each page's
 * show time and advances, closing the message after the last page. Initialize must return true
 * before SetMessages is called.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// Wraps one message object. If the object or its Art_GameObjectList is missing, the
    /// constructor logs an error and leaves the fields unset.
    /// </summary>
    public class BattleTipsMessage
    {
        // -------------
        // private
        // -------------
        private Dictionary<eTIPSPOSITION, Transform> m_Nodes;
        private GameObject m_Obj;
        private Art_GameObjectList m_GameObjectList;

        public BattleTipsMessage(Art_GameObjectList nodes, GameObject obj)
        {
            // オブジェクトチェック
            if (obj == null)
            {
                TriLogger.LogE("TipsMessage Object none");
                return;
            }

            m_Obj = obj;
            m_GameObjectList = obj.GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.LogE("TipsMessage GameObjectList none");
                return;
            }

            // Position登録
            m_Nodes = new Dictionary<eTIPSPOSITION, Transform>();
            // The panel's nodes node0, node1 and node2 become the CENTER, TOP and BOTTOM anchors
            // that SetMessage reparents to.
            m_Nodes.Add(eTIPSPOSITION.CENTER, nodes.FindByName("node0").transform);
            m_Nodes.Add(eTIPSPOSITION.TOP, nodes.FindByName("node1").transform);
            m_Nodes.Add(eTIPSPOSITION.BOTTOM, nodes.FindByName("node2").transform);
        }

        public void SetMessage(TrainingTipsDetail tips)
        {
            // 画像更新
            Texture tex = G.dataloadManager.LoadAsTexture("TipsIcons/tips_" + tips.image_id.ToString("D3"));
            if (tex != null)
                m_GameObjectList.FindByName("icon0").GetComponent<UITexture>().mainTexture = tex;

            // 文章更新
            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(tips.tips_id);

            // Position登録
            if (m_Nodes.ContainsKey(tips.position))
                m_Obj.transform.parent = m_Nodes[tips.position];
        }

        public void OpenMessage()
        {
            // tween0 plays the opening animation, and CloseMessage plays tween1 for closing.
            m_GameObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
        }

        public void CloseMessage()
        {
            m_GameObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play();
        }
    }

    public class BattleTipsController
    {
        // -------------
        // private
        // -------------
        private ushort m_PnlTips;
        private Art_GameObjectList m_GameObjectList;
        private BattleTipsMessage m_TipsMessage;

        /// <summary>
        /// Starts empty, so LateUpdate, ResetMessages and TapToNext all return early until tips are
        /// set.
        /// </summary>
        private List<TrainingTipsDetail> m_Tips = new List<TrainingTipsDetail>();
        private int m_NowPages;
        private float m_WaitTime;

        public BattleTipsController()
        {
        }

        public bool Initialize()
        {
            // パネル呼び出し
            m_PnlTips = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Tips");
            if (m_PnlTips == 0)
            {
                TriLogger.LogE("pre_Pnl_Tips prefab load error");
                return false;
            }

            // フィールド登録
            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_PnlTips).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.LogE("pre_Pnl_Tips GameObjectList error");
                return false;
            }

            // メッセージ登録
            m_TipsMessage = new BattleTipsMessage(m_GameObjectList, m_GameObjectList.FindByName("list0"));
            return true;
        }

        public void SetMessages(List<TrainingTipsDetail> tips)
        {
            if (tips.Count <= 0)
                return;

            // The list is copied, so changes the caller makes later do not affect paging, and
            // Clear does not touch the caller's list.
            m_Tips = new List<TrainingTipsDetail>(tips);
            // 1ページ目を表示
            m_NowPages = 0;
            // Show time is in seconds, because LateUpdate subtracts Time.deltaTime from it.
            m_WaitTime = m_Tips[m_NowPages].tips_show_time;
            m_TipsMessage.SetMessage(m_Tips[m_NowPages]);
            // Open表示
            m_TipsMessage.OpenMessage();
        }

        public void ResetMessages()
        {
            if (m_Tips.Count <= 0)
                return;

            // 表示を消す
            m_TipsMessage.CloseMessage();
            // 内容を初期化する
            m_NowPages = 0;
            m_WaitTime = 0f;
            m_Tips.Clear();
        }

        /// <summary>
        /// Despite its name, this is called only from LateUpdate's timer in this code.
        /// </summary>
        private void TapToNext()
        {
            if (m_Tips.Count <= 0)
                return;

            // 次のページにページ送りする
            m_NowPages++;
            // 超えたら終わる (一番最後のウエイトが終わると終了)
            if (m_NowPages >= m_Tips.Count)
            {
                m_TipsMessage.CloseMessage();
                m_NowPages = 0;
                m_WaitTime = 0f;
                m_Tips.Clear();
                return;
            }

            // テキストを更新する
            m_WaitTime = m_Tips[m_NowPages].tips_show_time;
            m_TipsMessage.SetMessage(m_Tips[m_NowPages]);
        }

        public void LateUpdate()
        {
            if (m_Tips.Count <= 0)
                return;

            // At most one page advances per frame, even if a long frame drives the wait well below
            // zero.
            m_WaitTime -= Time.deltaTime;
            if (m_WaitTime <= 0f)
                TapToNext();
        }


    }
}
