/*
 * Base for UI components whose parts are listed in an Art_GameObjectList on the same object. Awake
 * adds the list if missing, passes each listed entry with a non-null object to
 * SetupByGameObjectData, then calls InitializeAfterSetupGameObjectList. Subclasses override
 * SetupByGameObjectData to pick out their parts by entry name.
 */
using UnityEngine;

// Art_UIGameObjectListのコンポーネントあると便利なよ~
public class GameObjectListComponentBase : UIComponent
{
    /// <summary>
    /// 現在のゲームオブジェクトリスト
    /// </summary>
    public Art_GameObjectList CurrentGameObjectList { get { return GetComponent<Art_GameObjectList>(); } }

    protected virtual void Awake()
    {
        // 追加されてなかったらこちらから追加しましょうね~
        if (GetComponent<Art_GameObjectList>() == null)
            GameObjectListInitialize();

        SetupGameObjectList();

        // 初期化.
        InitializeAfterSetupGameObjectList();
    }

    /// <summary>
    /// ゲームオブジェクトリスト初期化
    /// </summary>
    protected virtual void GameObjectListInitialize()
    {
        // Checks again so that a call outside Awake never adds a second list.
        if (GetComponent<Art_GameObjectList>() == null)
            gameObject.AddComponent<Art_GameObjectList>();
    }

    /// <summary>
    /// ゲームオブジェクトリストセットアップ
    /// </summary>
    protected virtual void SetupGameObjectList()
    {
        var gameobjectList = GetComponent<Art_GameObjectList>();
        if (gameobjectList)
            SetupByGameObjectList(gameobjectList);
    }

    /// <summary>
    /// Art_UIGameObjectListのセットアップ
    /// </summary>
    public virtual void SetupByGameObjectList(Art_GameObjectList objList)
    {
        // 各パーツ
        objList.GameObjectList.ForEach(item =>
        {
            // Entries without an object are logged and skipped, so overrides of
            // SetupByGameObjectData only see them when called by another route.
            if (item.obj == null)
            {
                TriLogger.LogWarning(name + ".Art_GameObjectList " + item.name + " is null!!!");
                return;
            }

            SetupByGameObjectData(item);
        });
    }

    protected virtual void SetupByGameObjectData(GameObjectData obj)
    {
        // Returning here ends only this base method; overrides that call it first still go on to
        // their own name checks.
        if (obj.obj == null)
        {
            TriLogger.LogWarning(obj.name + " object is null ");
            return;
        }
    }

    protected virtual void InitializeAfterSetupGameObjectList()
    {
    }
}
