using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// @~japanese
    /// @biref	アリーナ戦闘後の強化リザルト画面コントローラー
    /// @~
    /// </summary>
    public interface IArenaResultProgressComponent
    {
        /// <summary>
        /// Setup.
        /// </summary>
        /// <param name="uiid">UiID.</param>
        /// <param name="uiManager">User Interface manager.</param>
        void SetCloser( ushort uiid, UIManager uiManager );

        /// <summary>
        /// Open Screen and assaign result information.
        /// </summary>
        /// <param name="resultData">Battle result infomation.</param>
        void Open( UIArenaBattleResultData resultData );

        /// <summary>
        /// Tap.
        /// </summary>
        void OnTap();

        /// <summary>
        /// イベント終了したかチェック / 操作待ちかどうか
        /// </summary>
        bool IsDone{ get; }

        /// <summary>
        /// Close Scrren.
        /// </summary>
        void Close();
    }
}
