/*
 * Wraps a sub-camera UI object. It picks up two viewport corner nodes and the open and close tween
 * players by child name, as the base class hands each named object to SetupByGameObjectData.
 * Callers can then play a tween or fetch a corner transform. Missing pieces are tolerated: an
 * unregistered tween type is skipped and a missing corner returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンポーネント利用者のみが使用すること
/// （コンポーネント別ファイルの場合、クラスのスコープが小さくなるためこうしています。）
/// </summary>
public class ArenaSubCameraComponent : GameObjectListComponentBase
{
    public enum eNodeType : byte
    {
        TOP_LEFT = 0,
        BOTTOM_RIGHT,
    }

    public enum eAnimationType : byte
    {
        OPEN = 0,
        CLOSE,
    }

    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    GameObject viewPortTopLeft;
    GameObject viewPortBottomRight;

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
            case "node0":
                viewPortTopLeft = obj.obj;
                break;
            case "node1":
                viewPortBottomRight = obj.obj;
                break;
            case "tween0":
                // Dictionary.Add throws if a second object named tween0 is passed in, so each
                // tween name must appear once in the list.
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public void PlayTween(eAnimationType type, Action action = null)
    {
        // If the prefab had no tween for this type, the call does nothing and the supplied action
        // is never invoked.
        if (Tweens.ContainsKey(type) == false)
        {
            return;
        }

        Tweens[type].Play(action);
    }

    public Transform GetTransform(eNodeType type)
    {
        switch (type)
        {
            case eNodeType.TOP_LEFT: return (viewPortTopLeft == null) ? null : viewPortTopLeft.transform;
            case eNodeType.BOTTOM_RIGHT: return (viewPortBottomRight == null) ? null : viewPortBottomRight.transform;
        }
        // Reached only for a value outside the two declared members, for example a byte 2 cast to
        // eNodeType.
        return null;
    }
}
