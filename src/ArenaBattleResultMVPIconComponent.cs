/*
 * Shows one MVP icon by choosing its sprite by category and playing its tween. The children
 * "icon0" and "tween0" are captured during SetupByGameObjectData, so Setup must come after that.
 */
using UnityEngine;

/// <summary>
/// MVPのアイコンにアタッチするコンポーネント
/// </summary>
public class ArenaBattleResultMVPIconComponent : GameObjectListComponentBase
{
    public enum eMVPTYPE : byte
    {
        DAMAGE,

        KILL,

        HEAL,

        GUARD,
    }

    UISprite icon;

    Art_UIPlayTweens tween;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "icon0":
                icon = obj.obj.GetComponent<UISprite>();
                break;

            case "tween0":
                tween = obj.obj.GetComponent<Art_UIPlayTweens>();
                break;
        }
    }

    /// <summary>
    /// イベント開始
    /// </summary>
    public void Setup(eMVPTYPE type)
    {
        // A value outside the four cases leaves the sprite unchanged, but the tween still plays.
        switch (type)
        {
            case eMVPTYPE.DAMAGE:
                icon.spriteName = "txt_mvpIcon_Damage1";
                break;

            case eMVPTYPE.KILL:
                icon.spriteName = "txt_mvpIcon_KO1";
                break;

            case eMVPTYPE.HEAL:
                icon.spriteName = "txt_mvpIcon_Heal1";
                break;

            case eMVPTYPE.GUARD:
                icon.spriteName = "txt_mvpIcon_Guard1";
                break;
        }

        tween.Play();
    }
}
