/*
 * Drives a command-input panel built on NGUI: it fills lookups for a gauge, a skill-command group
 * and a skill-detail group, then lets callers toggle and update them. Awake caches the panel's
 * UIPanel. SetupByGameObjectData receives named child entries one at a time: "list0" and "list1"
 * build the two nested group objects from their own object lists, and the other names fill the
 * gauge node and sprite dictionaries. Each nested group looks up its children by fixed names once,
 * in its constructor, and stores them in enum-keyed dictionaries. Most public methods on the outer
 * class only forward to a group, so that group must exist before they are called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;

/// <summary>
/// uiPanel is fetched in Awake from this same GameObject. SetActivePanel uses it without a null
/// check, so a UIPanel is expected on the object.
/// </summary>
[AddComponentMenu("NY/Unity/Component/Inputs/PnlCommandInputComponent")]
public class PnlCommandInputComponent : GameObjectListComponentBase
{
    //------------------------------------------
    // ※Pnl
    //------------------------------------------
    private UIPanel uiPanel;
    /// <summary>
    /// Holds the per-class command UI for the three classes KNIGHT, HEALER and HUNTER. It maps the
    /// fixed child names node0–node20 and pos0–pos5 to enum-keyed dictionaries. A lookup for a
    /// class or sub-key that was never added returns quietly, or returns null, instead of throwing.
    /// </summary>
    public class GrpSkillCommands //スキルコマンド
    {
        public enum eAnimationType : byte
        {
            OPEN, 
            CLOSE,
        }
        private Dictionary<eCLASS, GameObject> CommandNodes = new Dictionary<eCLASS, GameObject>(); //コマンドタブ
        private Dictionary<eCLASS, Dictionary<eCharacterStatus, GameObject>> StatusNodes = new Dictionary<eCLASS, Dictionary<eCharacterStatus, GameObject>>(); //キャラステータス
        private Dictionary<eCLASS, GameObject> DealNodes = new Dictionary<eCLASS, GameObject>(); //与ダメノード
        private Dictionary<eCLASS, GameObject> LineNodes = new Dictionary<eCLASS, GameObject>(); //予測誘導線
        /// <summary>
        /// Filled only in the constructor, with the Art_FieldToScreen found under each line node.
        /// SetLineTarget can change only the target of an entry that exists here.
        /// </summary>
        private Dictionary<eCLASS, Art_FieldToScreen> LineFieldToScreen = new Dictionary<eCLASS, Art_FieldToScreen>(); //スクリーン座標
        private Dictionary<eCLASS, Dictionary<eExchangeType, GameObject>> ExchangeNodes = new Dictionary<eCLASS, Dictionary<eExchangeType, GameObject>>(); //交代ボタン
        private Dictionary<eCLASS, Dictionary<Damage.eSKILL_POSITION, GameObject>> CommandPos = new Dictionary<eCLASS, Dictionary<Damage.eSKILL_POSITION, GameObject>>(); //スキルコマンド位置


        /// <summary>
        /// Keyed by OPEN and CLOSE. Both entries come from tween0 and tween1 in the constructor.
        /// </summary>
        private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();


        /// <summary>
        /// Every Add call here uses a fresh dictionary, so no key can collide. The constructor does
        /// rely on objlist holding each named child. For tween0 and tween1 the lookup result is
        /// dereferenced immediately, so if either is missing, construction throws.
        /// </summary>
        public GrpSkillCommands(Art_GameObjectList objlist)
        {
            //コマンドタブ
            CommandNodes.Add(eCLASS.KNIGHT, objlist.FindByName("node0"));
            CommandNodes.Add(eCLASS.HEALER, objlist.FindByName("node1"));
            CommandNodes.Add(eCLASS.HUNTER, objlist.FindByName("node2"));

            //キャラステータス
            StatusNodes.Add(eCLASS.KNIGHT, new Dictionary<eCharacterStatus, GameObject>());
            StatusNodes[eCLASS.KNIGHT].Add(eCharacterStatus.DIE, objlist.FindByName("node3"));
            StatusNodes[eCLASS.KNIGHT].Add(eCharacterStatus.ABNORMAL, objlist.FindByName("node4"));
            StatusNodes.Add(eCLASS.HEALER, new Dictionary<eCharacterStatus, GameObject>());
            StatusNodes[eCLASS.HEALER].Add(eCharacterStatus.DIE, objlist.FindByName("node5"));
            StatusNodes[eCLASS.HEALER].Add(eCharacterStatus.ABNORMAL, objlist.FindByName("node6"));
            StatusNodes.Add(eCLASS.HUNTER, new Dictionary<eCharacterStatus, GameObject>());
            StatusNodes[eCLASS.HUNTER].Add(eCharacterStatus.DIE, objlist.FindByName("node7"));
            StatusNodes[eCLASS.HUNTER].Add(eCharacterStatus.ABNORMAL, objlist.FindByName("node8"));
            //与ダメノード
            DealNodes.Add(eCLASS.KNIGHT, objlist.FindByName("node9"));
            DealNodes.Add(eCLASS.HEALER, objlist.FindByName("node10"));
            DealNodes.Add(eCLASS.HUNTER, objlist.FindByName("node11"));

            //予測誘導線
            LineNodes.Add(eCLASS.KNIGHT, objlist.FindByName("node12"));
            LineNodes.Add(eCLASS.HEALER, objlist.FindByName("node13"));
            LineNodes.Add(eCLASS.HUNTER, objlist.FindByName("node14"));
            // Both cameras are assigned to each of the three line components below.
            // GameObject.Find searches only active objects, so the object named UICamera must be
            // active when this group is built.
            var gameCamera = G.g_stageTask.m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
            var uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            //クラス
            SetActiveLine(eCLASS.KNIGHT, true);
            LineFieldToScreen.Add(eCLASS.KNIGHT, LineNodes[eCLASS.KNIGHT].GetComponentInChildren<Art_FieldToScreen>());
            LineFieldToScreen[eCLASS.KNIGHT].gameCamera = gameCamera;
            LineFieldToScreen[eCLASS.KNIGHT].uiCamera = uiCamera;
            SetActiveLine(eCLASS.HEALER, true);
            LineFieldToScreen.Add(eCLASS.HEALER, LineNodes[eCLASS.HEALER].GetComponentInChildren<Art_FieldToScreen>());
            LineFieldToScreen[eCLASS.HEALER].gameCamera = gameCamera;
            LineFieldToScreen[eCLASS.HEALER].uiCamera = uiCamera;
            SetActiveLine(eCLASS.HUNTER, true);
            LineFieldToScreen.Add(eCLASS.HUNTER, LineNodes[eCLASS.HUNTER].GetComponentInChildren<Art_FieldToScreen>());
            LineFieldToScreen[eCLASS.HUNTER].gameCamera = gameCamera;
            LineFieldToScreen[eCLASS.HUNTER].uiCamera = uiCamera;

            //交代ボタン
            ExchangeNodes.Add(eCLASS.KNIGHT, new Dictionary<eExchangeType, GameObject>());
            ExchangeNodes[eCLASS.KNIGHT].Add(eExchangeType.FRONT, objlist.FindByName("node15"));
            ExchangeNodes[eCLASS.KNIGHT].Add(eExchangeType.NEXT, objlist.FindByName("node16"));
            ExchangeNodes.Add(eCLASS.HEALER, new Dictionary<eExchangeType, GameObject>());
            ExchangeNodes[eCLASS.HEALER].Add(eExchangeType.FRONT, objlist.FindByName("node17"));
            ExchangeNodes[eCLASS.HEALER].Add(eExchangeType.NEXT, objlist.FindByName("node18"));
            ExchangeNodes.Add(eCLASS.HUNTER, new Dictionary<eExchangeType, GameObject>());
            ExchangeNodes[eCLASS.HUNTER].Add(eExchangeType.FRONT, objlist.FindByName("node19"));
            ExchangeNodes[eCLASS.HUNTER].Add(eExchangeType.NEXT, objlist.FindByName("node20"));

            //スキルコマンド位置
            CommandPos.Add(eCLASS.KNIGHT, new Dictionary<Damage.eSKILL_POSITION, GameObject>());
            CommandPos[eCLASS.KNIGHT].Add(Damage.eSKILL_POSITION.LEFT, objlist.FindByName("pos0"));
            CommandPos[eCLASS.KNIGHT].Add(Damage.eSKILL_POSITION.RIGHT, objlist.FindByName("pos1"));
            CommandPos.Add(eCLASS.HEALER, new Dictionary<Damage.eSKILL_POSITION, GameObject>());
            CommandPos[eCLASS.HEALER].Add(Damage.eSKILL_POSITION.LEFT, objlist.FindByName("pos2"));
            CommandPos[eCLASS.HEALER].Add(Damage.eSKILL_POSITION.RIGHT, objlist.FindByName("pos3"));
            CommandPos.Add(eCLASS.HUNTER, new Dictionary<Damage.eSKILL_POSITION, GameObject>());
            CommandPos[eCLASS.HUNTER].Add(Damage.eSKILL_POSITION.LEFT, objlist.FindByName("pos4"));
            CommandPos[eCLASS.HUNTER].Add(Damage.eSKILL_POSITION.RIGHT, objlist.FindByName("pos5"));


            Tweens.Add(eAnimationType.OPEN, objlist.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
            Tweens.Add(eAnimationType.CLOSE, objlist.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
        }

        /// <summary>
        /// コマンドタブを全て表示にする
        /// </summary>
        /// <param name="flag"></param>
        public void AllActiveCommand(bool flag)
        {
            // Sets all three command tabs at once. No key check is needed because only values that
            // were added are iterated.
            foreach (var obj in CommandNodes.Values)
            {
                obj.SetActive(flag);
            }
        }
        /// <summary>
        /// コマンドタブを表示にする
        /// </summary>
        /// <param name="classcode"></param>
        /// <param name="flag"></param>
        public void SetActiveCommand(eCLASS classcode, bool flag)
        {
            if (!CommandNodes.ContainsKey(classcode))
            {
                return;
            }
            CommandNodes[classcode].SetActive(flag);
        }
        /// <summary>
        /// スキルコマンド位置取得
        /// </summary>
        /// <param name="classcode"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public Transform GetCommandPosTransform(eCLASS classcode, Damage.eSKILL_POSITION position)
        {
            // This is a two-level lookup. It returns null if either the class or the side is not
            // mapped, for example for an eCLASS value outside the three added here. Callers must
            // check for null.
            if (!CommandPos.ContainsKey(classcode))
            {
                return null;
            }
            if (!CommandPos[classcode].ContainsKey(position))
            {
                return null;
			}
            return CommandPos[classcode][position].transform;
        }
        /// <summary>
        /// 対象ノード先
        /// </summary>
        /// <param name="classcode"></param>
        /// <param name="target"></param>
        public void SetLineTarget(eCLASS classcode, GameObject target)
        {
            // This changes only which object the line component is given as its target. Whether
            // the line is shown is controlled separately by SetActiveLine or AllActiveLine.
            if (!LineFieldToScreen.ContainsKey(classcode))
            {
                return;
            }
            LineFieldToScreen[classcode].targetNode = target;
        }
        /// <summary>
        /// 予想誘導線を全て表示にする
        /// </summary>
        /// <param name="flag"></param>
        public void AllActiveLine(bool flag)
        {
            foreach (var obj in LineNodes.Values)
            {
                obj.SetActive(flag);
            }
        }
        /// <summary>
        /// 予想誘導線を表示にする
        /// </summary>
        /// <param name="classcode"></param>
        /// <param name="flag"></param>
        public void SetActiveLine(eCLASS classcode, bool flag)
        {
            if (!LineNodes.ContainsKey(classcode))
            {
                return;
            }
            LineNodes[classcode].SetActive(flag);
        }
        /// <summary>
        /// 交代ボタンを全て無効にする
        /// </summary>
        public void AllDisableExchange()
        {
            // Hides all six exchange buttons, two per class. SetActiveExchange can then turn
            // individual ones back on.
            foreach (var classcode in ExchangeNodes.Keys)
            {
                foreach (var obj in ExchangeNodes[classcode].Values)
                {
                    obj.SetActive(false);
                }
            }
        }
        /// <summary>
        /// 交代ボタンを表示にする
        /// </summary>
        /// <param name="classcode"></param>
        /// <param name="type"></param>
        /// <param name="flag"></param>
        public void SetActiveExchange(eCLASS classcode, eExchangeType type, bool flag)
        {
            if (!ExchangeNodes.ContainsKey(classcode))
            {
                return;
            }
            if (!ExchangeNodes[classcode].ContainsKey(type))
            {
                return;
            }
            ExchangeNodes[classcode][type].SetActive(flag);
        }
        /// <summary>
        /// If the type is not registered, this returns without playing anything, and the callback
        /// is never invoked. A caller waiting on the callback would then wait forever.
        /// </summary>
        public void PlayTween(eAnimationType type, Action action = null)
        {
            if (!Tweens.ContainsKey(type))
            {
                return;
            }
            Tweens[type].Play(action);
        }
        /// <summary>
        /// 与ダメ位置取得
        /// </summary>
        /// <param name="classcode"></param>
        /// <returns></returns>
        public Transform GetDealTransform(eCLASS classcode)
        {
            // Returns null for a class that has no deal node. The outer GetDealTransform passes
            // that null straight through.
            if (!DealNodes.ContainsKey(classcode))
            {
                return null;
            }
            return DealNodes[classcode].transform;
        }

        /// <summary>
        /// キャラステータスを全て無効にする
        /// </summary>
        public void AllDisableCharacterStatus()
        {
            // Hides all six status markers, DIE and ABNORMAL for each of the three classes.
            foreach (var classcode in StatusNodes.Keys)
            {
                foreach (var obj in StatusNodes[classcode].Values)
                {
                    obj.SetActive(false);
                }
            }
        }
        /// <summary>
        /// キャラステータスを表示にする
        /// </summary>
        /// <param name="classcode"></param>
        /// <param name="status"></param>
        /// <param name="flag"></param>
        public void SetActiveCharacterStatus(eCLASS classcode, eCharacterStatus status, bool flag)
        {
            // DIE and ABNORMAL are separate objects. Setting one leaves the other unchanged, so
            // both can be shown together.
            if (!StatusNodes.ContainsKey(classcode))
            {
                return;
            }
            if (!StatusNodes[classcode].ContainsKey(status))
            {
                return;
            }
            StatusNodes[classcode][status].SetActive(flag);
        }
    }
    /// <summary>
    /// Holds the skill-detail card and its decide button. The constructor wires the button once.
    /// SetSkillDetail fills the labels and sprites, SetSkillDetailActive switches between the
    /// enabled and disabled look, and SetAction chooses what a click does.
    /// </summary>
    public class GrpSkillDetail
    {
        public enum eAnimationType : byte
        {
            OPEN, 
            CLOSE,
        }
        public enum eNode : byte
        {
            DEACTIVE,
            ACTIVE,
        }
        public enum eLabel : byte
        {
            SKILL_DETAL,
            SKILL_COST,
            SKILL_LEVEL,
        }
        public enum eSprite : byte
        {
            SKILL_ELEMENT,
            SKILL_ICON,
        }
        /// <summary>
        /// decideButton and collider both come from the object named button0. The collider is
        /// toggled together with the button state, so a disabled card also stops receiving touches.
        /// </summary>
        UIButton decideButton;
        BoxCollider collider;
        /// <summary>
        /// Only one callback is held at a time. Each call to SetAction replaces the previous one.
        /// </summary>
        Action PushAction;
        private Dictionary<eNode, GameObject> Nodes = new Dictionary<eNode, GameObject>();
        private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();
        private Dictionary<eSprite, UISprite> Sprites = new Dictionary<eSprite, UISprite>();
        private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
        public GrpSkillDetail(Art_GameObjectList objlist)
        {
            decideButton = objlist.FindByName("button0").GetComponent<UIButton>();
            collider = objlist.FindByName("button0").GetComponent<BoxCollider>();
            // OnPushButton is registered once here. Because it calls whatever PushAction holds at
            // click time, SetAction can change the behaviour without registering the handler
            // again.
            EventDelegate.Add(decideButton.onClick, OnPushButton);
            //ノード
            Nodes.Add(eNode.DEACTIVE, objlist.FindByName("node0"));
            Nodes.Add(eNode.ACTIVE, objlist.FindByName("node1"));
            //ラベル
            Labels.Add(eLabel.SKILL_DETAL, objlist.FindByName("text1").GetComponent<UILabel>());
            Labels.Add(eLabel.SKILL_COST, objlist.FindByName("text2").GetComponent<UILabel>());
            Labels.Add(eLabel.SKILL_LEVEL, objlist.FindByName("text3").GetComponent<UILabel>());
            //スプライト
            Sprites.Add(eSprite.SKILL_ELEMENT, objlist.FindByName("icon0").GetComponent<UISprite>());
            Sprites.Add(eSprite.SKILL_ICON, objlist.FindByName("icon1").GetComponent<UISprite>());
            //アニメーション
            Tweens.Add(eAnimationType.OPEN, objlist.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
            Tweens.Add(eAnimationType.CLOSE, objlist.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
        }
        /// <summary>
        /// ボタンを押した時の処理
        /// </summary>
        void OnPushButton()
        {
            // PushAction stays null until SetAction is called, so clicks before then do nothing.
            if (PushAction != null)
            {
                PushAction();
            }
		}
        /// <summary>
        /// ノードを表示にする
        /// </summary>
        /// <param name="node"></param>
        /// <param name="flag"></param>
        void SetActiveNode(eNode node, bool flag)
        {
            // A node that is not registered is ignored. Both DEACTIVE and ACTIVE are added in the
            // constructor.
            if (!Nodes.ContainsKey(node))
            {
                return;
            }
            Nodes[node].SetActive(flag);
        }
        /// <summary>
        /// ラベルのテキストを設定
        /// </summary>
        /// <param name="label"></param>
        /// <param name="text"></param>
        void SetLabel(eLabel label, string text)
        {
            if (!Labels.ContainsKey(label))
            {
                return;
            }
            Labels[label].text = text;
        }
        /// <summary>
        /// スプライトの画像名を設定
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="spriteName"></param>
        void SetSprite(eSprite sprite, string spriteName)
        {
            if (!Sprites.ContainsKey(sprite))
            {
                return;
            }
            Sprites[sprite].spriteName = spriteName;
		}
        /// <summary>
        /// ボタンを押した時のアクション
        /// </summary>
        /// <param name="action"></param>
        public void SetAction(Action action)
        {
            PushAction = action;
		}
        /// <summary>
        /// Unlike the command group's version, this has no default callback. The outer
        /// PlayDetailTween supplies null when none is given.
        /// </summary>
        public void PlayTween(eAnimationType type, Action action)
        {
            if (!Tweens.ContainsKey(type))
            {
                return;
            }
            Tweens[type].Play(action);
        }
        /// <summary>
        /// スキルの詳細を設定
        /// </summary>
        /// <param name="skill"></param>
        public void SetSkillDetail(PlayerSkill skill)
        {
            // skill and its skillParam are dereferenced directly, so both must be non-null. The
            // skill_simple_str_id value is written to the label as-is, with no further lookup
            // here.
            SetLabel(eLabel.SKILL_DETAL, skill.skillParam.skill_simple_str_id);
            SetLabel(eLabel.SKILL_COST, skill.skillParam.skill_cost.ToString());
            SetLabel(eLabel.SKILL_LEVEL, skill.GetSkillLvString());
            // The enum is cast to byte, so the sprite name ends in the number, not the enum name.
            // For example, a mark_category whose underlying value is 3 produces
            // "ico_skills_mark_3".
            SetSprite(eSprite.SKILL_ICON, "ico_skills_mark_" + (byte)skill.skillParam.mark_category);
            SetSprite(eSprite.SKILL_ELEMENT, "ico_skills_element_" + (byte)skill.skillParam.sub_attribute);
		}
        /// <summary>
        /// スキルの詳細を設定
        /// </summary>
        public void SetSkillDetailActive(bool flag)
        {
            // The two nodes are always set opposite to each other, so exactly one look is visible.
            // The second argument to SetState asks NGUI to apply the colour immediately instead of
            // tweening to it.
            if (flag)
            {
                SetActiveNode(eNode.DEACTIVE, false);
                SetActiveNode(eNode.ACTIVE, true);
                collider.enabled = true;
                decideButton.SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                SetActiveNode(eNode.DEACTIVE, true);
                SetActiveNode(eNode.ACTIVE, false);
                collider.enabled = false;
                decideButton.SetState(UIButtonColor.State.Disabled, true);
            }
		}
    }
    /// <summary>
    /// キャラステータスタイプ
    /// </summary>
    public enum eCharacterStatus : byte
    {
        DIE, 
        ABNORMAL,
    }
    /// <summary>
    /// 交代ボタンタイプ
    /// </summary>
    public enum eExchangeType : byte
    {
        FRONT,
        NEXT,
    }
    /// <summary>
    /// ゲージノード
    /// </summary>
    public enum eNode : byte
    {
        DEAL_POS,
        GAUGE, 
    }
    /// <summary>
    /// ゲージスプライト
    /// </summary>
    public enum eSprite : byte
    {
        GAUGE, 
        GAUGE_BLINK,
    }
    /// <summary>
    /// ゲージカラー
    /// </summary>
    public enum eGaugeColor : byte
    {
        BLUE, 
        YELLOW, 
        RED,
    }
    /// <summary>
    /// Filled by SetupByGameObjectData from entries named node0, node1, icon0 and icon1. Keys for
    /// names that never arrive stay absent.
    /// </summary>
    private Dictionary<eNode, GameObject> Nodes = new Dictionary<eNode, GameObject>();
    private Dictionary<eSprite, UISprite> Sprites = new Dictionary<eSprite, UISprite>();

    /// <summary>
    /// スキルコマンドグループ
    /// </summary>
    private GrpSkillCommands skillCommands;
    /// <summary>
    /// スキル詳細グループ
    /// </summary>
    private GrpSkillDetail skillDetail;


    /// <summary>
    /// base.Awake runs first, so any setup the base class performs happens before the panel is
    /// cached.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        uiPanel = gameObject.GetComponent<UIPanel>();
    }
    /// <summary>
    /// Entry names that are not listed here are ignored. A second node or icon entry with the same
    /// name makes Dictionary.Add throw an ArgumentException. A repeated list entry instead replaces
    /// the earlier group object.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
        case "list0":
            skillCommands = new GrpSkillCommands(obj.obj.GetComponent<Art_GameObjectList>());
            break;
        case "list1":
            skillDetail = new GrpSkillDetail(obj.obj.GetComponent<Art_GameObjectList>());
            break;
        case "node0":
            Nodes.Add(eNode.DEAL_POS, obj.obj);
            break;
        case "node1":
            Nodes.Add(eNode.GAUGE, obj.obj);
            break;
        case "icon0":
            Sprites.Add(eSprite.GAUGE, obj.obj.GetComponent<UISprite>());
            break;
        case "icon1":
            Sprites.Add(eSprite.GAUGE_BLINK, obj.obj.GetComponent<UISprite>());
            break;
        }
    }
    /// <summary>
    /// パネルの表示
    /// </summary>
    /// <param name="flag"></param>
    public void SetActivePanel(bool flag)
    {
        // The panel is hidden through alpha rather than SetActive. The GameObject and its children
        // stay active and keep running while they are invisible.
        if (flag)
        {
            uiPanel.alpha = 1.0f;
		}
        else
        {
            uiPanel.alpha = 0.0f;
        }
    }
    /// <summary>
    /// ゲージの表示
    /// </summary>
    /// <param name="flag"></param>
    public void SetActiveGauge(bool flag)
    {
        // If no entry named node1 was set up, this does nothing.
        if (!Nodes.ContainsKey(eNode.GAUGE))
        {
            return;
        }
        Nodes[eNode.GAUGE].SetActive(flag);
    }
    /// <summary>
    /// ゲージのポイント設定
    /// </summary>
    /// <param name="value"></param>
    public void SetGaugeValue(float value)
    {
        // NGUI treats fillAmount as a fraction from 0 to 1; for example, 0.25 shows a quarter of
        // the bar. The blink overlay gets the same value so it stays aligned with the main gauge.
        if (!Sprites.ContainsKey(eSprite.GAUGE))
        {
            return;
        }
        Sprites[eSprite.GAUGE].fillAmount = value;
        Sprites[eSprite.GAUGE_BLINK].fillAmount = value;
    }
    /// <summary>
    /// ゲージの使用するスプライトのゲージカラーを設定
    /// </summary>
    /// <param name="color"></param>
    public void SetGaugeColor(eGaugeColor color)
    {
        if (!Sprites.ContainsKey(eSprite.GAUGE))
        {
            return;
        }
        if (!Sprites.ContainsKey(eSprite.GAUGE_BLINK))
		{
            return;
        }
        // Only RED shows the blink overlay. For example, RED selects fg3 and activates the
        // overlay, and a later YELLOW swaps to fg2 and hides it again. A cast value outside the
        // three cases leaves both sprites unchanged.
        switch (color)
        {
        case eGaugeColor.BLUE:
            Sprites[eSprite.GAUGE].spriteName = "spr_gageTimeLest_fg1";
            Sprites[eSprite.GAUGE_BLINK].gameObject.SetActive(false);
            break;
        case eGaugeColor.YELLOW:
            Sprites[eSprite.GAUGE].spriteName = "spr_gageTimeLest_fg2";
            Sprites[eSprite.GAUGE_BLINK].gameObject.SetActive(false);
            break;
        case eGaugeColor.RED:
            Sprites[eSprite.GAUGE].spriteName = "spr_gageTimeLest_fg3";
            Sprites[eSprite.GAUGE_BLINK].gameObject.SetActive(true);
            break;
        }
    }
    /// <summary>
    /// ノード位置を取得
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public Transform GetNodeTransform(eNode node)
    {
        // Returns null if the node was never registered, so callers asking for DEAL_POS or GAUGE
        // must check for null.
        if (!Nodes.ContainsKey(node))
        {
            return null;
        }
        return Nodes[node].transform;
    }

    //------------------------------------------
    // ※コマンドグループ処理
    //------------------------------------------
    public Transform GetCommandPosTransform(eCLASS classcode, Damage.eSKILL_POSITION position)
    {
        // Every forwarding method in this section dereferences skillCommands. The list0 entry must
        // therefore have been processed by SetupByGameObjectData before any of them runs.
        return skillCommands.GetCommandPosTransform(classcode, position);
	}
    public void SetLineTarget(eCLASS classcode, GameObject target)
    {
        skillCommands.SetLineTarget(classcode, target);
    }
    public void SetActiveLine(eCLASS classcode, bool flag)
    {
        skillCommands.SetActiveLine(classcode, flag);
    }
    public void AllActiveLine(bool flag)
    {
        skillCommands.AllActiveLine(flag);
    }
    public void AllDisableExchange()
    {
        skillCommands.AllDisableExchange();
    }
    public void SetActiveExchange(eCLASS classcode, eExchangeType type, bool flag)
    {
        skillCommands.SetActiveExchange(classcode, type, flag);
    }
    /// <summary>
    /// The callback defaults to null, matching the group method. If the type is missing, the
    /// callback is never invoked.
    /// </summary>
    public void PlaySkillCommandsTween(GrpSkillCommands.eAnimationType type, Action action = null)
    {
        skillCommands.PlayTween(type, action);
	}
    /// <summary>
    /// 全てのコマンドパネルを有効化
    /// </summary>
    /// <param name="flag"></param>
    public void AllActiveCommand(bool flag)
    {
        skillCommands.AllActiveCommand(flag);
    }
    /// <summary>
    /// コマンドパネルを有効化
    /// </summary>
    public void SetActiveCommand(eCLASS classcode, bool flag)
    {
        // Classes without a command tab are ignored inside the group.
        skillCommands.SetActiveCommand(classcode, flag);
    }
    /// <summary>
    /// 与ダメ位置を取得
    /// </summary>
    /// <param name="classcode"></param>
    /// <returns></returns>
    public Transform GetDealTransform(eCLASS classcode)
    {
        return skillCommands.GetDealTransform(classcode);
    }
    /// <summary>
    /// 全てのキャラステータスを無効化
    /// </summary>
    public void AllDisableCharacterStatus()
    {
        skillCommands.AllDisableCharacterStatus();
    }
    /// <summary>
    /// キャラステータスを有効化
    /// </summary>
    /// <param name="classcode"></param>
    /// <param name="status"></param>
    /// <param name="flag"></param>
    public void SetActiveCharacterStatus(eCLASS classcode, eCharacterStatus status, bool flag)
    {
        // Classes or statuses that are not registered are ignored inside the group.
        skillCommands.SetActiveCharacterStatus(classcode, status, flag);
    }

    //------------------------------------------
    // ※スキル詳細グループ処理
    //------------------------------------------
    public void SetDetailAction(Action action)
    {
        // The detail-group methods dereference skillDetail, so the list1 entry must have been
        // processed first. The action passed here replaces any earlier one.
        skillDetail.SetAction(action);
	}
    /// <summary>
    /// Adds a null default that the group method itself does not have.
    /// </summary>
    public void PlayDetailTween(GrpSkillDetail.eAnimationType type, Action action = null)
    {
        skillDetail.PlayTween(type, action);
	}
    public void SetSkillDetail(PlayerSkill skill)
    {
        // skill must be non-null, because the group reads its skillParam directly.
        skillDetail.SetSkillDetail(skill);
	}
    public void SetSkillDetailActive(bool flag)
    {
        // Passing true enables both the collider and the button. Passing false disables both.
        skillDetail.SetSkillDetailActive(flag);
    }
}
