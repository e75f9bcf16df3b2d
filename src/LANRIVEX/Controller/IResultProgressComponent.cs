using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// バトルリザルトの進行
    /// </summary>
    public interface IResultProgressComponent
    {
        /// <summary>
        /// Setup.
        /// </summary>
        /// <param name="uiid">UiID.</param>
        /// <param name="uiManager">User Interface manager.</param>
        void SetCloser( ushort uiid, UIManager uiManager );

        /// <summary>
        /// Open this Screen and assaign battle result information.
        /// </summary>
        /// <param name="resultData">Battle result infomation.</param>
        void Open( UIBattleResultData resultData );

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
