/*
 * Pools ItemIconComponent instances on a capped stack, like UIComponentPool but as a
 * MonoBehaviour. Awake creates the hidden holder under this object. Initialize only sets the cap;
 * without that call, the cap is whatever value poolLimitCount was given in the inspector. Pop sets
 * the icon up for the given item before activating it, and returns null when the pool is empty.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;
public class UIInventoryIconPool : MonoBehaviour {
    Stack<ItemIconComponent> stackIcons = new Stack<ItemIconComponent>();
    UIWidget poolRoot;

    public int poolLimitCount;

    public int Count
    {
        get { return stackIcons.Count; }
    }

    void Awake()
    {
        // 無効を防ぐため非表示にするオブジェクトの親をつくる
        GameObject obj = new GameObject();
        obj.transform.SetParentAndReset( transform);
        obj.name = "InventoryIconPoolRoot";
        poolRoot = obj.AddComponent<UIWidget>();

        ChangeLayer.Change(obj, ChangeLayer.eLAYER.GUI, true);
    }
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="poolLimit">ストックする最大数</param>
    public void Initialize(int poolLimit)
    {
        poolLimitCount = poolLimit;
    }

    /// <summary>
    /// プールに追加
    /// </summary>
    /// <param name="icon"></param>
    public void Push(ItemIconComponent icon)
    {
        if (icon==null)
        {
            TriLogger.LogError("InventoryIconPool Push: this icon is null! ");
            return;
        }
        // When the pool is full, the icon is left unpooled and still in the caller's hands; with a
        // cap of zero nothing is ever stored.
        if (stackIcons.Count < poolLimitCount)
        {
            stackIcons.Push(icon);
            icon.transform.parent = poolRoot.transform;
            icon.transform.position = Vector3.zero;
            icon.gameObject.SetActive(false);
        }
        else
        {
            TriLogger.LogWarning("UIInventoryIconPool: poolLimit!!");
        }
    }
    /// <summary>
    /// ストックから取り出し
    /// </summary>
    /// <param name="info"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public ItemIconComponent Pop(ItemInfo info,Transform parent)
    {
        if (stackIcons.Count == 0)
            return null;
        ItemIconComponent icon = stackIcons.Pop();
        icon.gameObject.transform.parent = parent;       
        // The icon is set up for the new item while still inactive, then shown.
        icon.Initialize(info);
        icon.gameObject.SetActive(true);
        return icon;
    }
}
