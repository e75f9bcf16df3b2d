/*
 * Animates item drops from defeated units into a reward chest icon and keeps the chest's item
 * count in step. AddDropItem converts the unit's world position into UI space and spawns one ball
 * per item, each launched along a different downward direction. LateUpdate, driven by the owning
 * task each frame, curves the balls toward the chest, removes those that arrive and adds them to
 * m_dropnum. PlayTreasureBoxAnimation then raises the displayed count by one per completed chest
 * tween until it matches m_dropnum. Once every ball has landed and been counted, it plays the
 * frame-out tween and settles the totals.
 */
using System.Collections.Generic;
/// シーン上に落ちているドロップアイテムを動かしたり取得された時に、UI上に落ちてくるモーションを行うので
/// モーションを制御する、ドロップアイテムの状態を管理するクラスになります
/// コントローラーは毎フレーム動作が必要なのでgameObject毎にMonoBehavior上に乗せるのではなく、
/// taskに参照させてupdateと同タイミングで挙動させるように作っています


using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// ドロップの初期化・各種ドロップ状態の管理・モーションの制御
    /// </summary>
	
    public class RegionBreakDropController
    {
        public class DropItemObj
        {
            public GameObject m_dropobj;
            public float m_start;

            public DropItemObj()
            {
                m_dropobj = null;
                m_start = 1.0f;
            }
        }

        /// <summary>
        /// One ball in flight: its UI group id, the launch direction it starts along, and the
        /// seconds left before it steers fully toward the chest.
        /// </summary>
        public class DropItemUI
        {
            public ushort m_uiid;
            public Vector3 dropVector;
            public float curveTime;
        }

        // ドロップ回収時のカーブのスピードに関するパラメータ
        private const float curvingSpeed = 1f;
        /// <summary>
        /// Speed, in UI world units per second, once a ball's curve time has run out; before that
        /// the ball moves at 1.
        /// </summary>
        private const float curvingAfterSpeed = 4f;
        /// <summary>
        /// Seconds over which a ball's heading blends from its launch direction to the direction of
        /// the chest.
        /// </summary>
        private const float curvingTime = 0.8f;
        // アイテムボールが宝箱に取得できるようになる半径(2乗済み)
        private const float sqrTreasureIconHitRange = 0.1f * 0.1f;

        private ushort m_pnl_reward;//報酬パネル
        private bool m_openreward;//報酬を受け取ったかどうか

        /// <summary>
        /// m_dropnum counts items that reached the chest or were added directly, and
        /// m_diplayDropCount trails it, advancing one item per chest tween.
        /// </summary>
        private byte m_dropnum;//取得したアイテムの数
        private byte m_diplayDropCount;//画面に表示するアイテム数;

        private Camera m_uiCamera = null;
        private Camera m_maingCamera = null;


        private Art_UIPlayTweens tresureUIAnim = null;
        /// <summary>
        /// Set while the chest tween plays and cleared by its completion callback, so the count
        /// label advances by only one item per tween.
        /// </summary>
        private bool isUIAnimationPlaing = false;

        private List<DropItemUI> m_dropuis = new List<DropItemUI>();
        /// <summary>
        /// removeuis collects arrived balls during LateUpdate's loop, because m_dropuis can't be
        /// changed while it is being enumerated.
        /// </summary>
        private List<DropItemUI> removeuis = new List<DropItemUI>();
        /// <summary>
        /// Fan of launch directions, built once in SetupDropVectors and reshuffled for each drop.
        /// </summary>
        private List<Vector3> dropVectors = new List<Vector3>();

        public RegionBreakDropController()
        {
            m_pnl_reward = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_reward");//報酬パネルを生成
            G.g_stageTask.m_uiManager.setLabel(m_pnl_reward, "Grp_treasure/Lbl_num", m_dropnum.ToString());
            m_openreward = false;

            m_dropnum = 0;

            m_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

            // Drop positions are projected through the main camera onto the screen and then back
            // through the UI camera, so both cameras are looked up here.
            Transform cameratransform = G.g_stageTask.m_objs[Task.eGOBJID.CAMERA_GROUP_ROOT].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH);
            m_maingCamera = cameratransform.GetComponent<Camera>();

            tresureUIAnim = G.g_stageTask.m_uiManager.getTransform(m_pnl_reward, "PlayTweens/PlayTween_treasure_get").GetComponent<Art_UIPlayTweens>();
            // This callback is the only thing that clears isUIAnimationPlaing; without it, the
            // count would stop after its first step.
            tresureUIAnim.OnAnimationComplete = TresureUiAnimComplete;

            SetupDropVectors();
        }

        /// <summary>
        /// ドロッブ個数分の下方ベクトルを作成し、乱数でランダム化する
        /// アイテム落下時のバラけ方がランダムになる
        /// </summary>
        private void SetupDropVectors()
        {
            // Rotating up about the z axis from 90 to 258 degrees in 12-degree steps gives 15 unit
            // vectors, fanning from straight left through straight down to nearly right; 270 is
            // excluded by the < test.
            for (float i = 90f; i < 270f; i += 12f)
            {
                dropVectors.Add(Quaternion.AngleAxis(i, Vector3.forward) * Vector3.up);
            }
        }

        /// <summary>
        /// ベクトルをシャッフルする
        /// 基本的にどのドロップオブジェクトもカーブ終了の方向はバラバラになる
        /// </summary>
        private void ShuffleDropVectors()
        {
            int count = dropVectors.Count;
            // Each index swaps with a later one chosen from i+1 to count-1, so every position ends
            // up holding a vector from elsewhere. For example, A,B,C becomes either B,C,A or
            // C,A,B.
            for (int i = 0; i < count - 1; ++i)
            {
                int random = Random.Range(i + 1, count);
                Vector3 v = dropVectors[i];
                dropVectors[i] = dropVectors[random];
                dropVectors[random] = v;
            }
        }

        public void AddDropItem(byte LocalNpcID,byte num)
        {
            // Looks up the unit by its local id and drops from the position of its body node.
            AddDropItem(G.g_stageTask.m_units[LocalNpcID].GetNodeTransform(Units.eMODELNODES.BODY).position,num);
        }

        private void AddDropItem(Vector3 dropPosition, byte num)
        {
            // z is zeroed so that only the screen x and y carry over into the UI camera's space.
            Vector3 screenPos = m_maingCamera.WorldToScreenPoint(dropPosition);
            screenPos.z = 0.0f;
            Vector3 uiPos = m_uiCamera.ScreenToWorldPoint(screenPos);

            ShuffleDropVectors();

            // All num balls start at the same point and differ only in direction; i indexes
            // dropVectors directly, so num is bounded by its 15 entries.
            for (int i = 0; i < num; ++i)
            {
                DropItemUI du = new DropItemUI();
                du.m_uiid = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_dropItem", G.g_stageTask.m_uiManager.getTransform(G.g_stageTask.m_uiids[Task.eUIID.PNL_NONELAYOUT]), "");
                du.dropVector = dropVectors[i];
                du.curveTime = curvingTime;

                G.g_stageTask.m_uiManager.getGameObject(du.m_uiid).transform.position = uiPos;

                m_dropuis.Add(du);
            }

            // The chest panel's frame-in tween plays only on the first drop after the panel was
            // closed.
            OpenReword();
        }


        public void LateUpdate()
        {
            // 報酬ボックスのワールド座標を求める
            Vector3 rewardPosition = G.g_stageTask.m_uiManager.getTransform(m_pnl_reward, "Grp_treasure").position;
            // A ball's heading is the normalized blend dropVector·t + toTreasure·(1−t), with t =
            // curveTime/0.8. At launch (t=1) it follows its drop direction. After 0.4 s (t=0.5)
            // both directions weigh equally. From 0.8 s on (t=0) it heads straight for the chest
            // at 4 units per second instead of 1.
            foreach (var item in m_dropuis)
            {
                // ドロップ時の落下方向から、宝箱に向かうベクトルに次第に変化させていく
                // 最終的に宝箱の方角に向かいつつ慣性が働いたように減速していく感じに見える
                float speed = 1.0f;
                item.curveTime -= Time.deltaTime;
                // 制御点時間が終端まで進んだら、以後の移動速度を上げる
                if (item.curveTime < 0f)
                {
                    item.curveTime = 0f;
                    speed = curvingAfterSpeed;
                }
                float t = item.curveTime / curvingTime;
                Transform ballTransform = G.g_stageTask.m_uiManager.getGameObject(item.m_uiid).transform;
                // 制御点から宝箱まで向かうベクトル
                Vector3 toTreasure = (rewardPosition - ballTransform.position).normalized;
                Vector3 toTreasureVector = toTreasure * (1 - t);
                // ドロップ時の飛び出しベクトル
                Vector3 dropVector = item.dropVector * t;
                // この2つのベクトルを足したベクトルをトレースする
                Vector3 addV = (toTreasureVector + dropVector).normalized;
                ballTransform.position += addV * (speed * Time.deltaTime);
                // A ball arrives within 0.1 units of the chest, compared squared to avoid a square
                // root; it is hidden at once but released after the loop.
                if ((rewardPosition - ballTransform.position).sqrMagnitude < sqrTreasureIconHitRange)
                {
                    ballTransform.gameObject.SetActive(false);
                    removeuis.Add(item);
                }
            }

            // Each arrived ball is removed from the UI and counted into m_dropnum; the label is
            // not updated here but by PlayTreasureBoxAnimation.
            if (removeuis.Count != 0)
            {
                foreach (var item in removeuis)
                {
                    m_dropuis.Remove(item);
                    G.g_stageTask.m_uiManager.remove(item.m_uiid);
                    ++m_dropnum;
                }
                removeuis.Clear();
            }

            //同時に落下ドロップ数を更新
            PlayTreasureBoxAnimation();
        }

        /// <summary>
        /// ボトルキャップを表示するタイミングを監視
        /// </summary>
        private void PlayTreasureBoxAnimation()
        {
            // ボトルキャップのアニメーション中なら、それが終わるまで次のアイテムは表示しない
            if (!isUIAnimationPlaing)
            {
                // 表示中のアイテム数が実際に宝箱に入っているアイテム数に達しなかったら
                if (m_diplayDropCount != m_dropnum)
                {
                    // The displayed count rises by one per finished tween. For example, three
                    // balls arriving in one frame show 1, 2, 3 over three tween plays.
                    isUIAnimationPlaing = true;
                    ++m_diplayDropCount;
                    //同時に落下ドロップ数を更新
                    G.g_stageTask.m_uiManager.setLabel(m_pnl_reward, "Grp_treasure/Lbl_num", m_diplayDropCount.ToString());
                    G.g_stageTask.BattleHeader.UpdateDropNum(m_diplayDropCount);
                    //ボトルキャップのアニメーションを再生
                    tresureUIAnim.Play();
                }
                // 全てのアイテムが宝箱に入って、全ての表示が終わったらパネルごと消す
                else if (m_dropuis.Count == 0)
                {
                    // Reached on every idle frame with nothing in flight, including before any
                    // drop; the m_openreward guard in TreasureFadeout plays the frame-out tween
                    // only once per opening.
                    TreasureFadeout();
                }
            }
        }

        /// <summary>
        /// ボトルキャップアニメーションコンプリート時のコールバック
        /// </summary>
        private void TresureUiAnimComplete()
        {
            // Lets the next LateUpdate advance the displayed count by another item.
            isUIAnimationPlaing = false;
        }

        /// <summary>
        /// 報酬表示パネルを開くためのモーションを再生
        /// </summary>
        private void OpenReword()
        {
            if (m_openreward == false)
            {
                Art_UIPlayTweens tw = G.g_stageTask.m_uiManager.getTransform(m_pnl_reward, "PlayTweens/PlayTween_treasure_frameIn").GetComponent<Art_UIPlayTweens>();
                tw.Play();
                m_openreward = true;
            }
        }

        /// <summary>
        /// 宝箱UIフェードアウト処理
        /// </summary>
        private void TreasureFadeout()
        {
            if (m_openreward == true)
            {
                Art_UIPlayTweens tw = G.g_stageTask.m_uiManager.getTransform(m_pnl_reward, "PlayTweens/PlayTween_treasure_frameOut").GetComponent<Art_UIPlayTweens>();
                tw.Play();
                m_openreward = false;
            }
            FlushItemBall();
        }

        /// <summary>
        /// ボール数を強制的に更新
        /// </summary>
        private void FlushItemBall()
        {
            // Balls still in flight are counted as collected and removed, and the displayed count
            // jumps straight to the total, skipping the remaining tweens. With none in flight,
            // this only rewrites the same totals.
            m_dropnum += (byte)m_dropuis.Count;
            m_diplayDropCount = m_dropnum;

            foreach (var item in m_dropuis)
            {
                G.g_stageTask.m_uiManager.remove(item.m_uiid);
            }

            G.g_stageTask.m_uiManager.setLabel(m_pnl_reward, "Grp_treasure/Lbl_num", m_dropnum.ToString());
            G.g_stageTask.BattleHeader.UpdateDropNum(m_dropnum);
            m_dropuis.Clear();
        }

        /// <summary>
        /// ドロップ個数のみ更新
        /// </summary>
        /// <param name="dropnum">Dropnum.</param>
        public void UpdateDropNum(byte dropnum)
        {
            // Adds items without spawning balls. The label shows the new total here, and
            // PlayTreasureBoxAnimation then rewrites it with the displayed count as that count
            // catches up one tween at a time.
            m_dropnum += dropnum;
            G.g_stageTask.m_uiManager.setLabel(m_pnl_reward, "Grp_treasure/Lbl_num", m_dropnum.ToString());
        }
    }//class end
}//namespace end
