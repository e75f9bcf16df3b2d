using UnityEngine;
using System;

/// <summary>
/// Taskで扱うUIを作る窓口
/// UIはAssetBundle化されている前提
/// </summary>
public interface ITaskView
{
    /// <summary>
    /// Unity的初期化
    /// </summary>
    /// <param name="onComplete"></param>
    void CreateUI(Action onComplete);

    /// <summary>
    /// Unity的終了
    /// </summary>
    void Release();
}
