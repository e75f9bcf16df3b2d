/*
 * Generic stack pool for UI components with a size cap. Initialize must be called first: it sets
 * the cap and creates a UIWidget holder on the GUI layer under rootObj, where pooled components
 * wait deactivated. Pop returns the most recently pushed component, reparented and active, or null
 * when the pool is empty.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;
public class UIComponentPool<T> where T : MonoBehaviour
{
    Stack<T> stackIcons = new Stack<T>();
    UIWidget poolRoot;

    public int poolLimitCount;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="poolLimit">ストックする最大数</param>
    /// <param name="rootObj">破棄しないようにするためストックは子オブジェクトとして登録する、プール用の親用Object</param>
    public void Initialize(int poolLimit,GameObject rootObj)
    {
        poolLimitCount = poolLimit;

        // 無効を防ぐため非表示にするオブジェクトの親をつくる
        GameObject obj = new GameObject();
        obj.transform.SetParentAndReset(rootObj.transform);
        obj.name = "ComponentPoolRoot";
        ChangeLayer.Change(obj, ChangeLayer.eLAYER.GUI, true);
        poolRoot = obj.AddComponent<UIWidget>();
    }

    /// <summary>
    /// プールに追加
    /// </summary>
    /// <param name="icon"></param>
    public void Push(T icon)
    {
        if (icon==null)
        {
            TriLogger.LogError("UIComponentPool Push: this icon is null! ");
            return;
        }
        // At the cap the component is neither pooled nor destroyed; it stays where it was and
        // remains the caller's to handle.
        if (stackIcons.Count < poolLimitCount)
        {
            stackIcons.Push(icon);
            icon.transform.parent = poolRoot.transform;
            // Reparenting through transform.parent keeps world position, so the position is zeroed
            // afterwards.
            icon.transform.position = Vector3.zero;
            icon.gameObject.SetActive(false);
        }
        else
        {
            TriLogger.LogWarning("UIComponentPool: poolLimit!!");
        }
    }
    /// <summary>
    /// ストックから取り出し
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public T Pop(Transform parent)
    {
        if (stackIcons.Count == 0)
            return null;
        T icon = stackIcons.Pop();
        icon.gameObject.transform.parent = parent;        
        icon.gameObject.SetActive(true);
        return icon;
    }

}
