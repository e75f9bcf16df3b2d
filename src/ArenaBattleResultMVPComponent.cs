/*
 * Drives the MVP panel of the arena battle result. It fills in the player-name labels, plays an
 * opening tween, then adds MVP icons under each winner's slot in four categories. After that it
 * holds for up to three seconds, or until a tap sets the skip flag. Named children are sorted into
 * fields by SetupByGameObjectData, and lists "list0" to "list4" are wrapped in GrpNames and
 * GrpNodes, both keyed by lane. Friends are placed through their UI lane, looked up via
 * G.g_stageTask, while enemies use their lane type directly. Open needs setup done first, and the
 * coroutine sets IsDone when it ends.
 */
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面左側のMVP表示にアタッチするComponent
/// </summary>
public class ArenaBattleResultMVPComponent : ArenaBattleResultProgressComponent
{
    /// <summary>
    /// Keys for Tweens: OPEN is filled from child "tween0" and CLOSE from "tween1".
    /// </summary>
    enum eAnimationType : byte
    {
        OPEN,

        CLOSE,
    }

    /// <summary>
    /// Holds the six name labels of one list: "text0" to "text2" for friends by UI lane, and
    /// "text3" to "text5" for enemies by lane type.
    /// </summary>
    class GrpNames
    {
        Dictionary<eUILANE, UILabel> friends = new Dictionary<eUILANE, UILabel>();

        Dictionary<eLANETYPE, UILabel> enemies = new Dictionary<eLANETYPE, UILabel>();

        /// <summary>
        /// All six names must be present in the list, since each lookup is dereferenced at once.
        /// </summary>
        public GrpNames(Art_GameObjectList objlist)
        {
            friends.Add(eUILANE.LEFT, objlist.FindByName("text0").GetComponent<UILabel>());
            friends.Add(eUILANE.CENTER, objlist.FindByName("text1").GetComponent<UILabel>());
            friends.Add(eUILANE.RIGHT, objlist.FindByName("text2").GetComponent<UILabel>());

            enemies.Add(eLANETYPE.LEFT, objlist.FindByName("text3").GetComponent<UILabel>());
            enemies.Add(eLANETYPE.CENTER, objlist.FindByName("text4").GetComponent<UILabel>());
            enemies.Add(eLANETYPE.RIGHT, objlist.FindByName("text5").GetComponent<UILabel>());
        }

        /// <summary>
        /// 各プレイヤー名を登録する
        /// </summary>
        public void Set()
        {
            // Without a stage task no player data is available, so the labels keep whatever text
            // they already had.
            if( G.g_stageTask == null ){ return; }

			foreach (var player in G.g_stageTask.GetPlayersController())
            {
                // A player whose uilane is not one of the three keys is skipped instead of making
                // the indexer throw.
                if (!friends.ContainsKey(player.userinfo.uilane)) { continue; }
                friends[player.userinfo.uilane].text = player.userinfo.username;
            }

			foreach (var enemy in G.g_stageTask.GetEnemiesController())
            {
                // Enemies are matched on userinfo.lane, not uilane, because the enemy dictionary
                // is keyed by eLANETYPE.
                if (!enemies.ContainsKey(enemy.userinfo.lane)) { continue; }
                enemies[enemy.userinfo.lane].text = enemy.userinfo.username;
            }
        }
    }

    /// <summary>
    /// Holds six anchor objects "node0" to "node5" for one MVP category. Icons for friends go under
    /// the first three anchors and icons for enemies under the last three.
    /// </summary>
    class GrpNodes
    {
        Dictionary<eUILANE, GameObject> friends = new Dictionary<eUILANE, GameObject>();

        Dictionary<eLANETYPE, GameObject> enemies = new Dictionary<eLANETYPE, GameObject>();

        public GrpNodes(Art_GameObjectList objlist)
        {
            friends.Add(eUILANE.LEFT, objlist.FindByName("node0"));
            friends.Add(eUILANE.CENTER, objlist.FindByName("node1"));
            friends.Add(eUILANE.RIGHT, objlist.FindByName("node2"));

            enemies.Add(eLANETYPE.LEFT, objlist.FindByName("node3"));
            enemies.Add(eLANETYPE.CENTER, objlist.FindByName("node4"));
            enemies.Add(eLANETYPE.RIGHT, objlist.FindByName("node5"));
        }

        /// <summary>
        /// Clones the icon prefab under the given anchor via SetParentAndReset and attaches a new
        /// icon component to the clone.
        /// </summary>
        ArenaBattleResultMVPIconComponent Instantiate(GameObject icon, Transform parent)
        {
            GameObject obj = GameObject.Instantiate(icon);
            obj.transform.SetParentAndReset(parent);
            return obj.AddComponent<ArenaBattleResultMVPIconComponent>();
        }

        /// <summary>
        /// An unknown UI lane is ignored. Each call adds another icon, so a lane passed twice gets
        /// two icons under the same anchor.
        /// </summary>
        public void AddFriend(eUILANE uilane, GameObject icon, ArenaBattleResultMVPIconComponent.eMVPTYPE type)
        {
            if (!friends.ContainsKey(uilane)) { return; }
            var adder = Instantiate(icon, friends[uilane].transform);
            adder.Setup(type);
        }

        public void AddEnemy(eLANETYPE lane, GameObject icon, ArenaBattleResultMVPIconComponent.eMVPTYPE type)
        {
            if (!enemies.ContainsKey(lane)) { return; }
            var adder = Instantiate(icon, enemies[lane].transform);
            adder.Setup(type);
        }
    }

    /// <summary>
    /// Open and CloseAnimation index this directly, so both tween children must have been supplied.
    /// Dictionary.Add throws if the same tween name arrives twice.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    UILabel titleLabel;

    GrpNames names;

    /// <summary>
    /// Each GrpNodes is one category: list1 for kills, list2 for damage, list3 for guard and list4
    /// for heal.
    /// </summary>
    GrpNodes killNodes;

    GrpNodes damageNodes;

    GrpNodes guardNodes;

    GrpNodes healNodes;
    /// <summary>
    /// Called once per named child. Names not matched here are ignored.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;

            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "list0":
                names = new GrpNames(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "list1":
                killNodes = new GrpNodes(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "list2":
                damageNodes = new GrpNodes(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "list3":
                guardNodes = new GrpNodes(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "list4":
                healNodes = new GrpNodes(obj.obj.GetComponent<Art_GameObjectList>());
                break;
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public override void Open(UIArenaBattleResultData resultData)
    {
        if( G.g_stageTask != null )
        {
            // GrpNames.Set checks the stage task too, so this outer check only avoids the call.
            names.Set();
        }

        // The title text comes from the string table by numeric id.
        titleLabel.text = String.ConvertString(331696);

        // Progress starts only from the opening tween's completion callback, so icons appear after
        // the panel has opened.
        Tweens[eAnimationType.OPEN].Play(() => { StartCoroutine(Progress(resultData)); });
    }

    protected override Art_UIPlayTweens CloseAnimation { get { return Tweens[eAnimationType.CLOSE]; } }

    /// <summary>
    /// 進捗演出
    /// </summary>
    IEnumerator Progress(UIArenaBattleResultData resultData)
    {
        // Taps count as skips only from here on, so taps during the opening tween are ignored.
        OnTapValid();

        // The prefab is loaded once and serves as the template for every icon in all four
        // categories.
        GameObject icon = Resources.Load("UI/Battle/Component/pre_Grp_mvpIcon") as GameObject;

        // Categories run in order damage, kill, heal, guard. Each category with an MVP on either
        // side places its icons, then waits 0.2 s. With all four present the icons arrive over 0.8
        // s, and a skip does not shorten this.
        if (resultData.ResultData.friend.mvp.IsTotalDamage || resultData.ResultData.enemy.mvp.IsTotalDamage)
        {
            // Friend lanes in the result must be turned into UI lanes through GetPlayerFromLane,
            // which needs the stage task. Without it the friend icons are left out, while enemy
            // icons are still placed because enemy lanes are used directly.
            if (resultData.ResultData.friend.mvp.IsTotalDamage && G.g_stageTask != null)
            {
                var lanes = resultData.ResultData.friend.mvp.GetTotalDamages();

                foreach (var lane in lanes)
                {
                    damageNodes.AddFriend(G.g_stageTask.GetPlayerFromLane(lane).userinfo.uilane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.DAMAGE);
                }
            }

            if (resultData.ResultData.enemy.mvp.IsTotalDamage)
            {
                var lanes = resultData.ResultData.enemy.mvp.GetTotalDamages();

                foreach (var lane in lanes)
                {
                    damageNodes.AddEnemy(lane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.DAMAGE);
                }
            }

            yield return new WaitForSeconds(0.2f);
        }


        // Crush results map to the KILL icon in killNodes.
        if (resultData.ResultData.friend.mvp.IsTotalCrush || resultData.ResultData.enemy.mvp.IsTotalCrush)
        {
            if (resultData.ResultData.friend.mvp.IsTotalCrush && G.g_stageTask != null)
            {
                var lanes = resultData.ResultData.friend.mvp.GetTotalCrushs();

                foreach (var lane in lanes)
                {
                    killNodes.AddFriend(G.g_stageTask.GetPlayerFromLane(lane).userinfo.uilane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.KILL);
                }
            }

            if (resultData.ResultData.enemy.mvp.IsTotalCrush)
            {
                var lanes = resultData.ResultData.enemy.mvp.GetTotalCrushs();

                foreach (var lane in lanes)
                {
                    killNodes.AddEnemy(lane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.KILL);
                }
            }

            yield return new WaitForSeconds(0.2f);
        }

        // Recovery results map to the HEAL icon in healNodes.
        if (resultData.ResultData.friend.mvp.IsTotalRecovery || resultData.ResultData.enemy.mvp.IsTotalRecovery)
        {
            if (resultData.ResultData.friend.mvp.IsTotalRecovery && G.g_stageTask != null)
            {
                var lanes = resultData.ResultData.friend.mvp.GetTotalRecoverys();

                foreach (var lane in lanes)
                {
                    healNodes.AddFriend(G.g_stageTask.GetPlayerFromLane(lane).userinfo.uilane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.HEAL);
                }
            }

            if (resultData.ResultData.enemy.mvp.IsTotalRecovery)
            {
                var lanes = resultData.ResultData.enemy.mvp.GetTotalRecoverys();

                foreach (var lane in lanes)
                {
                    healNodes.AddEnemy(lane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.HEAL);
                }
            }

            yield return new WaitForSeconds(0.2f);
        }


        // Guard results map to the GUARD icon in guardNodes.
        if (resultData.ResultData.friend.mvp.IsTotalGuard || resultData.ResultData.enemy.mvp.IsTotalGuard)
        {
            if (resultData.ResultData.friend.mvp.IsTotalGuard && G.g_stageTask != null)
            {
                var lanes = resultData.ResultData.friend.mvp.GetTotalGuards();

                foreach (var lane in lanes)
                {
                    guardNodes.AddFriend(G.g_stageTask.GetPlayerFromLane(lane).userinfo.uilane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.GUARD);
                }
            }

            if (resultData.ResultData.enemy.mvp.IsTotalGuard)
            {
                var lanes = resultData.ResultData.enemy.mvp.GetTotalGuards();

                foreach (var lane in lanes)
                {
                    guardNodes.AddEnemy(lane, icon, ArenaBattleResultMVPIconComponent.eMVPTYPE.GUARD);
                }
            }

            yield return new WaitForSeconds(0.2f);
        }

        // Counts down three seconds of frame time. At 60 fps that is about 180 frames, and it ends
        // early once a tap sets IsSkip.
        float time = 3f;

        while (0f < time && !IsSkip)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        // Marks the panel finished for whoever polls IsDone.
        IsDone = true;
    }
}
