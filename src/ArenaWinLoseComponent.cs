/*
 * Holds the one tween of a win/lose display, found under the child name tween0 during base-class
 * setup, and plays it on request with an optional completion callback.
 */
using System;
using UnityEngine;

/// <summary>
/// コンポーネント利用者のみが使用すること
/// （コンポーネント別ファイルの場合、クラスのスコープが小さくなるためこうしています。）
/// </summary>
public class ArenaWinLoseComponent : GameObjectListComponentBase
{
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
            case "tween0": tween = obj.obj.GetComponent<Art_UIPlayTweens>(); break;
        }
    }

    private Art_UIPlayTweens tween;

    /// <summary>
    /// Unlike the other components there is no lookup guard, so setup must have assigned tween
    /// before this is called.
    /// </summary>
    public void PlayTween(Action action = null)
    {
        tween.Play(action);
    }
}
