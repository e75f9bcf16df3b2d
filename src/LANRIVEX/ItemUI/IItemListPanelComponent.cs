using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.ItemUI
{
    /// <summary>
    /// アイテム選択コンポーネントインターフェイス
    /// </summary>
    public interface IItemListPanelComponent
    {
        /// <summary>
        /// 初期化処理（シーン開始時に呼ぶこと）
        /// </summary>
        void Initialize();

        /// <summary>
        /// アイテム一覧更新
        /// </summary>
        void UpdateItemList(List<ItemInfo> infos, System.Action onComplete);

        /// <summary>
        /// アイテム一覧更新(分類指定)
        /// </summary>
        void UpdateItemList(List<ItemInfo> infos, eCLASS classcode, System.Action onComplete);

        /// <summary>
        /// カレントソートされている分類を返す
        /// </summary>
        /// <value>The current sort class code.</value>
        eCLASS CurrentSortClassCode { get; }
    }
}
