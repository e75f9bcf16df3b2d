using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Controller;

/// <summary>
/// @~Japanese
/// @brief		フェーズステートインターフェイス
/// @~Japanese
/// </summary>
internal interface IPhaseBaseState
{
    /// <summary>
    /// @~Japanese
    /// @brief 次のステート情報を取得
    /// @~Japanese
    /// </summary>
    /// <returns></returns>
    IPhaseBaseState GetNextState();

    /// <summary>
    /// @~Japanese
    /// @brief フェーズ終了施策
    /// @~Japanese
    /// </summary>
    /// <returns></returns>
    bool IsFinish();

    /// <summary>
    /// @~Japanese
    /// @brief フェーズ終了時施策
    /// @~Japanese
    /// </summary>
    void Clean();
}
