/*
 * Base for result-progress panels, holding tap gating, the skip and done flags, and closing. Awake
 * blocks taps until a subclass calls OnTapValid, and after that OnTap sets IsSkip for subclasses
 * to poll. Close plays the subclass's close tween and then removes the UI by id, so SetCloser must
 * be called first.
 */
using UnityEngine;
using LANRIVEX.Controller;

/// <summary>
/// 試合終了演出を行うComponentの基底クラス
/// </summary>
public abstract class ArenaBattleResultProgressComponent : GameObjectListComponentBase, IArenaResultProgressComponent
{
    ushort uiid;
    UIManager uiManager;

    bool IsTapInvalid { get; set; }
    protected bool IsSkip { get; set; }

    protected override void Awake()
    {
        // Taps are ignored until a subclass calls OnTapValid.
        IsTapInvalid = true;
        base.Awake();
    }

    protected void OnTapValid()
    {
        IsTapInvalid = false;
    }

    /// <summary>
    /// A tap only raises IsSkip, and each subclass coroutine decides how to react to it.
    /// </summary>
    public void OnTap()
    {
        if (!IsTapInvalid)
        {
            IsSkip = true;
        }
    }

    /// <summary>
    /// UIUtilityからの生存確認
    /// </summary>
    public bool IsDone { get; protected set; }

    /// <summary>
    /// 閉じる命令
    /// </summary>
    public void Close()
    {
        // Removal waits for the close tween to finish and uses the id and manager stored by
        // SetCloser.
        CloseAnimation.Play(() =>
        {
            OnUIRemove();
        });
    }

    /// <summary>
    /// コンポーネントが保持しているリソースの移行を命令する
    /// </summary>
    public abstract void Open(LANRIVEX.Controller.UIArenaBattleResultData resultData);

    protected abstract Art_UIPlayTweens CloseAnimation { get; }

    void OnUIRemove()
    {
        uiManager.remove(uiid);
    }

    public void SetCloser(ushort uiid, UIManager uiManager)
    {
        this.uiid = uiid;
        this.uiManager = uiManager;
    }
}
