/*
 * Item detail panel that builds its sub-panels while its object list is set up: entries with known
 * names get item info components added, and the OK button, animation list, scroll view and
 * collider are stored. Start then collects the ItemInfoComponents found in the list (or in
 * children), and both SetItemInfo overloads forward item data to every collected component.
 * PlayAnimation plays a named tween from the "animations" list and enables the collider only for
 * "open".
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ItemDetailPanelComponent : ItemInfoComponent
{
    /// <summary>カラーコードつけるやつが3つある</summary>
    private List<ItemInfoComponent> itemInfoComponents;

    /// <summary>アニメーションのやつ</summary>
    private Art_GameObjectList animationObjectList;

    public UIButton OkButton;

    public Action OnOkButton;

    /// <summary>ドラッグしたらスクロールされるやつ（発生用）</summary>
    private UIScrollView scrollView;

    private Collider m_collider;

    protected void Start()
    {
        // とりあえずカラーコード用の3つのコンポーネントをキャッシュしておく
        var gameObjectList = gameObject.GetComponent<Art_GameObjectList>();
        if (gameObjectList != null)
            itemInfoComponents = new List<ItemInfoComponent>(gameObjectList.GameObjectList.Where(item => item.obj != null).Select(item => item.obj.GetComponent<ItemInfoComponent>()));
        else
            itemInfoComponents = new List<ItemInfoComponent>(GetComponentsInChildren<ItemInfoComponent>().Where(component => component != this));
    }

    public override void SetItemInfo(ItemInfo info)
    {
        // カラーコード用のInfo設定
        itemInfoComponents.ForEach(item =>
            {
                if (item != null)
                    item.SetItemInfo(info);
            });

        // 中にはスクロールビューによって、他アイテムのステータスを表示してる場合がありますのでリセットのために設置
        if (scrollView != null)
            scrollView.SetDragAmount(0.0f, 0.0f, true);
    }

    /// <summary>
    /// Forwards the comparison statuses but, unlike the single-argument overload, does not reset
    /// the scroll view.
    /// </summary>
    public override void SetItemInfo(ItemInfo info, LANRIVEX.Tables.ItemBattleStatus before, LANRIVEX.Tables.ItemBattleStatus after)
    {
        // カラーコード用のInfo設定
        itemInfoComponents.ForEach(item =>
            {
                if (item != null)
                    item.SetItemInfo(info, before, after);
            });

    }

    /// <summary>
    /// Runs the same name dispatch over another list; entries without an object are ignored by the
    /// override.
    /// </summary>
    public void SetupDetail(Art_GameObjectList objList)
    {
        // 各パーツ
        objList.GameObjectList.ForEach(item =>
                {
                    SetupByGameObjectData(item);
                });
    }

    /// <summary>
    /// Does not call the base method; a null object is simply ignored.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // ゲームオブジェクトチェイン時に行われるため、本来はあるが！見栄え上削っているパーツもあるからこの部位の対応だけやる
        // ２度目はないから、カラーコードあるやつだけでいいでしょ
        if (obj.obj == null)
            return;

        switch (obj.name)
        {
            case "outline_objectList":
                // Each added component sets itself up from that entry's own object list and is
                // later picked up in Start as an ItemInfoComponent.
                obj.obj.AddComponent<ItemOutlineComponent>();
                break;

            case "status_objectList":
                obj.obj.AddComponent<ItemStatusAndElementComponent>();
                break;

            case "skill_objectList":
                obj.obj.AddComponent<ItemSkillOutlineComponent>();
                break;

            case "gem_objectList":
                // Gem entry needs nothing here; the gem panel is added through "grp_profile"
                // below.
                break;

            case "other_status_objectList":
                obj.obj.AddComponent<ItemOtherStatusComponent>();
                break;

            case "ok_button":
                OkButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(OkButton.onClick, OnClickOkButton);
                break;

            // アニメーション要員
            case "animations":
                // for animation complete event
                Art_GameObjectList objectList = obj.obj.GetComponent<Art_GameObjectList>();
                if (objectList != null)
                    animationObjectList = objectList;
                break;

            // ドラッグ
            case "uiscrollview":
                scrollView = obj.obj.GetComponent<UIScrollView>();
                break;

            // 宝石情報
            case "grp_profile":
                Art_GameObjectList jewelObjectList = obj.obj.GetComponent<Art_GameObjectList>();
                // Looks up the "grp_gem" child of the profile's own list and attaches the jewel
                // panel to it.
                jewelObjectList.FindByName("grp_gem").AddComponent<ItemJewelOutlineComponent>();
                break;

            case "collider":
                m_collider = obj.obj.GetComponent<Collider>();
                break;
        }
    }

    public void PlayAnimation(string name, Action onComplete)
    {
        // Needs an "animations" entry and a tween with exactly this name; otherwise only an error
        // is logged and onComplete is never called.
        if (animationObjectList != null && animationObjectList.GameObjectList.Any(obj => obj.name == name))
        {
            Art_UIPlayTweens tween = animationObjectList.GameObjectList.FirstOrDefault(obj => obj.name == name).obj.GetComponent<Art_UIPlayTweens>();
            tween.OnAnimationComplete = onComplete;
            tween.Play();
            if (m_collider != null)
            {
                // The collider is on only while the last played animation is "open"; any other
                // name turns it off.
                m_collider.enabled = name == "open";
            }
        }
        else
        {
            TriLogger.LogError("animation not found.");
        }
    }

    public void OnClickOkButton()
    {
        if (OnOkButton != null)
            OnOkButton();
    }
}
