using LANRIVEX.Tables;
using UnityEngine;

    /// <summary>
    /// service と UI の橋渡しをする提灯記事 / 仲間
    /// </summary>
    public interface ICompanyUIController
    {
        /// <summary>
        /// 初期化メソッド (ボタンを登録とかデータのフェッチ)
        /// </summary>
        /// <param name="node">Node.</param>
        void Initialize( GameObject node );

        /// <summary>
        /// 開いた時
        /// </summary>
        void Open();

        /// <summary>
        /// 閉じた時
        /// </summary>
        void Close();

        void OnClean();

        /// <summary>
        /// Takes no data, so any refresh must use state the implementer already holds.
        /// </summary>
        void UpdateUI();
    }
