using UnityEngine;
using System;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// @~japanese
    /// UI にガシャに必要な情報を渡すコンポーネントのインターフェイス。
    /// </summary>
    public interface IGachaViewData
    {
        /// <summary>
        /// 実行ガシャのテクスチャ（詳細をおす前の画像）
        /// </summary>
        Texture DetailTexture { get; }

        /// <summary>
        /// 実行ガシャのテクスチャ（タブの画像）
        /// </summary>
        Texture TabTexture { get; }

        /// <summary>
        /// 実行ガシャの説明
        /// </summary>
        string RecommendText { get; }

        /// <summary>
        /// タブを切り替えるとき（ガシャの切り替え）の処理
        /// </summary>
        Action<IGachaViewData> SwitchTab { get; }

        /// <summary>
        /// 実行ガシャの単発を引く
        /// </summary>
        void DrawingSingle();

        /// <summary>
        /// 実行ガシャの複数引き
        /// </summary>
        void DrawingMultiple();

        /// <summary>
        /// ガシャの種類
        /// </summary>
        int GachaType { get; } 

        /// <summary>
        /// 現在ガシャが有効状態かどうか
        /// 販売期間が過ぎていたらfalseにしてガシャを直接おせないようにする。
        /// </summary>
        bool IsEnable { get; }

        /// <summary>
        /// 複数引きで消費するアイテムのアイコン名
        /// </summary>
        string MultipleConsumeItemIconName { get; }
        /// <summary>
        /// 複数引きのときの引いた数
        /// </summary>
        uint MultipleDrawingCount { get; }

        /// <summary>
        /// 複数引きのときの燃料（ジュエル和玉とか）で使う数
        /// </summary>
        uint MultipleDrawingPrice { get; }
        /// <summary>
        /// 複数引きをしたときに出る確率の値（高レアとか）
        /// </summary>
        uint MultipleDrawingPossibilityCount { get; }
        /// <summary>
        /// 複数引きをしたときに出る確率の値を表示する時の文字
        /// </summary>
        uint MultipleDrawingPossibilityDisplayCount { get; }
        /// <summary>
        /// 単発引きで消費するアイコンのアイコン名。
        /// </summary>
        string SingleConsumeItemIconName { get; }
        /// <summary>
        /// 単発引きの時の値（一回引く）
        /// </summary>
        uint SingleDrawingCount { get; }
        /// <summary>
        /// 単発引きをしたときの燃料 (ジュエル和玉)
        /// </summary>
        uint SingleDrawingPrice { get; }
        /// <summary>
        /// 単発引きをした時の確率の値（高レアとか）
        /// </summary>
        uint SingleDrawingPossibilityCount { get; }
        /// <summary>
        /// 単発引きをした時の確率の値を表示する時の文字
        /// </summary>
        uint SingleDrawingPossibilityDisplayCount { get; }
        /// <summary>
        /// アラートを表示するかどうか（スクリプト状で文字をどうこうすると言う感じ)
        /// </summary>
        bool IsActiveAlert { get; }
        /// <summary>
        /// 単発ボタンのロック状態のアラート
        /// </summary>
        bool IsLockSingleButton { get; }
        /// <summary>
        /// 複数ボタンのロック状態
        /// </summary>
        bool IsLockMultipleButton { get; }

        /// <summary>
        /// 消費アイテムのアイコン画像
        /// </summary>
        string ConsumeItemIconName { get; }

        /// <summary>
        /// 消費アイテムの所持数
        /// </summary>
        uint ConsumedItemAvailability { get; }

        /// <summary>
        /// schedule ガシャの期間指定があるかどうか
        /// </summary>
        bool ScheduleHasValue { get; }

        /// <summary>
        /// schedule ガシャの開始時間
        /// </summary>
        int ScheduleStartAt { get; }

        /// <summary>
        /// schedule ガシャの終了時間
        /// </summary>
        int ScheduleEndAt { get; }
    }
}
