/*
 * Drives a two-sided total-power panel. During setup, six list objects become GrpTotalPower groups
 * keyed by lane: list0 to list2 for friends and list3 to list5 for enemies. Two tween players are
 * stored for opening and closing. Callers push a UserInfo to a side and lane, which writes the
 * power, the name and the CPU icon state, and they can play the open or close tween. The setters
 * and PlayTween do nothing for a lane or tween that was never registered, so a partial prefab does
 * not throw here.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Task;
using LANRIVEX.Controller;

/// <summary>
/// コンポーネント利用者のみが使用すること
/// （コンポーネント別ファイルの場合、クラスのスコープが小さくなるためこうしています。）
/// </summary>
public class ArenaTotalPowerComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        OPEN = 0,
        CLOSE,
    }

    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    /// <summary>
    /// 初期化時に必ず呼ばれる
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 各オブジェクトの名前を元にして、オブジェクトの取得
    /// J:生では（ほぼ100%）使わないこと
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "list0":
                // Lanes follow the name order: list0 is the centre, list1 the left and list2 the
                // right, and enemies repeat this with list3 to list5. The group constructor
                // resolves its widgets at once, so the list object must already contain text0,
                // text1 and icon1.
                friends.Add(eUILANE.CENTER, new GrpTotalPower(obj.obj.GetComponent<Art_GameObjectList>()));
                break;
            case "list1":
                friends.Add(eUILANE.LEFT, new GrpTotalPower(obj.obj.GetComponent<Art_GameObjectList>()));
                break;
            case "list2":
                friends.Add(eUILANE.RIGHT, new GrpTotalPower(obj.obj.GetComponent<Art_GameObjectList>()));
                break;
            case "list3":
                enemies.Add(eUILANE.CENTER, new GrpTotalPower(obj.obj.GetComponent<Art_GameObjectList>()));
                break;
            case "list4":
                enemies.Add(eUILANE.LEFT, new GrpTotalPower(obj.obj.GetComponent<Art_GameObjectList>()));
                break;
            case "list5":
                enemies.Add(eUILANE.RIGHT, new GrpTotalPower(obj.obj.GetComponent<Art_GameObjectList>()));
                break;
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// Filled only by SetupByGameObjectData. Add throws if two list names map to the same lane on
    /// the same side.
    /// </summary>
    private Dictionary<eUILANE, GrpTotalPower> friends = new Dictionary<eUILANE, GrpTotalPower>();
    private Dictionary<eUILANE, GrpTotalPower> enemies = new Dictionary<eUILANE, GrpTotalPower>();

    public void SetFriendUserInfo(eUILANE uilane, LANRIVEX.Controller.UserInfo userinfo)
    {
        if (friends.ContainsKey(uilane) == false)
        {
            return;
        }
        // The NPC flag from UserInfo becomes the isCpu argument, so the CPU icon is shown exactly
        // for NPC users.
        friends[uilane].SetUserInfo(userinfo.totalPower, userinfo.username, userinfo.isNpc);
    }

    public void SetEnemyUserInfo(eUILANE uilane, LANRIVEX.Controller.UserInfo userinfo)
    {
        if (enemies.ContainsKey(uilane) == false)
        {
            return;
        }
        enemies[uilane].SetUserInfo(userinfo.totalPower, userinfo.username, userinfo.isNpc);
    }

    public void PlayTween(eAnimationType type, Action action = null)
    {
        if (Tweens.ContainsKey(type) == false)
        {
            return;
        }

        Tweens[type].Play(action);
    }

    /// <summary>
    /// 小さな構造体をイメージしていますが、使い方次第ではこれが一番キレイに書ける。
    /// </summary>
    private class GrpTotalPower
    {
        private UILabel totalPower;
        private UILabel userName;
        private UISprite cpu;

        public GrpTotalPower(Art_GameObjectList objlist)
        {
            this.totalPower = objlist.FindByName("text0").GetComponent<UILabel>();
            this.userName = objlist.FindByName("text1").GetComponent<UILabel>();
            this.cpu = objlist.FindByName("icon1").GetComponent<UISprite>();
        }

        public void SetUserInfo(uint power, string name, bool isCpu)
        {
            // Written as plain digits with no grouping, so 12500 appears as "12500".
            this.totalPower.text = power.ToString();
            this.userName.text = name;
            // Both branches set the active state explicitly, so a group reused for a human user
            // after an NPC hides the icon again.
            if(isCpu)
            {
                this.cpu.gameObject.SetActive(true);
            }
            else
            {
                this.cpu.gameObject.SetActive(false);
            }
        }
    }
}
