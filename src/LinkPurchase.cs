using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// LinkPurchaseの外部に公開する静的メソッド
/// </summary>
public class LinkPurchase 
{

    /// <summary>
    /// アイテム取得時のコールバック用デリゲート
    /// </summary>
    public delegate void OnFetchResult(LinkErrorHandle.ResultCode result, List<ProductInfo> products);

	/// <summary>
	/// 設定でのユーザの年齢許可を確認完了時のデリゲート
	/// </summary>
	public delegate void OnSettingAvailableResult (LinkErrorHandle.ResultCode result);
	/// <summary>
	/// ユーザの年齢許可を確認完了時のデリゲート
	/// </summary>
	public delegate void OnAgeAvailableResult (LinkErrorHandle.ResultCode result);
	/// <summary>
	/// 年齢入力結果取得完了時のデリゲート
	/// </summary>
	public delegate void OnInputAgeResult (LinkErrorHandle.ResultCode result);
	/// <summary>
	/// ユーザの生年月を取得完了時のデリゲート
	/// </summary>
	public delegate void OnBirthDateResult (LinkErrorHandle.ResultCode result, int year, int month);
	/// <summary>
	/// アイテム購入完了時のデリゲート
	/// </summary>
	public delegate void OnBuyResult (string productId, string gameInfo, LinkErrorHandle.ResultCode result);
	/// <summary>
	/// リストア完了時のデリゲート
	/// </summary>
	public delegate void OnRestoreFinished(LinkErrorHandle.ResultCode result, string detail, string[] restoreSucceededPurchases, string[] restoreFailedPurchase);
    /// <summary>
    /// Consume完了時のデリゲート
    /// </summary>
    public delegate void OnConsumeResult(string productId, string result);

	/// <summary>
	/// コールバック内容を実装するクラス
	/// </summary>
	private static LinkPurchaseWrapperBase m_impl;
	/// <summary>
	/// コールバック内容を実装するクラスを取得
	/// </summary>
	/// <returns>Androidのラッパーを生成する</returns>
	private static LinkPurchaseWrapperBase impl ()
	{
		// Built on first call and reused; like LinkAuth, the Android wrapper is always chosen
		// here.
		if (m_impl == null) {
			m_impl = new AndroidLinkPurchaseWrapper ();
		}
		return m_impl;
	}
    /// <summary>
    /// iOSプラグイン用の初期化を行う
    /// </summary>
    /// <param name="productDisplayName">アイテム表示用の代替文字列</param>
    public static void PurchaseInitialize(string productDisplayName)
    {
        // Goes through the same wrapper as the other methods, so on the Android wrapper this call
        // reaches that class's Initialize.
        impl().Initialize(productDisplayName);
    }

	/// <summary>
	/// 設定でゲーム内で購入ができない時はコールバックで返します。
	/// </summary>
	/// <param name="onResult">購入許可を確認完了時のコールバック</param>
	public static void CheckSettingAvailable (OnSettingAvailableResult onResult)
	{
		// All methods below only forward to the shared wrapper; callback storage and the single
		// pending callback per operation are the wrapper's concern.
		impl ().CheckSettingAvailable (onResult);
	}

	/// <summary>
	/// このゲーム内で課金が規制されている場合購入不可のコールバックを受けます。
	/// </summary>
	/// <param name="onResult">Callback インタフェース OnAgeAvailableResult</param>
	public static void CheckAgeAvailable (OnAgeAvailableResult onResult)
	{
		impl ().CheckAgeAvailable (onResult);
	}

	/// <summary>
	/// 誕生日を登録
	/// </summary>
	/// <param name="onResult">Callback インタフェース OnInputAgeResult</param>
	public static void InputAge (OnInputAgeResult onResult)
	{
		impl ().InputAge (onResult);
	}

	/// <summary>
	/// ユーザーの生年月を取得
	/// </summary>
	/// <param name="onResult">Callback インタフェース OnBirthDateResult</param>
	public static void RequestBirthDate (OnBirthDateResult onResult)
	{
		impl ().RequestBirthDate (onResult);
	}

    /// <summary>
    /// 渡されたproductIdをfetchする
    /// </summary>
    /// <param name="productIds">Fetch対象のproductIDリスト</param>
    /// <param name="onFetchResult">Fetch完了時のコールバック</param>
    public static void FetchProducts(IEnumerable<string> productIds, OnFetchResult onFetchResult)
    {
        // productIds is passed unchanged; the iOS wrapper serialises it once into a JSON list.
        impl().FetchProducts(productIds, onFetchResult);
    }

	/// <summary>
	/// 購入ボタンを押して生成されたProductIDを送付して、商品の購入を開始する
	/// </summary>
	/// <param name="productId">アイテムのID</param>
	/// <param name="gameInfo">購入時に付与する文字列</param>
	/// <param name="onBuyResult">結果取得コールバック</param>
	public static void BuyProduct (string productId, string gameInfo, OnBuyResult onBuyResult)
	{
		// gameInfo is attached to the purchase and handed back in OnBuyResult, where the iOS
		// wrapper needs it non-null to report SUCCESS.
		impl ().BuyProduct (productId, gameInfo, onBuyResult);
	}

    /// <summary>
    /// restore処理を開始する
    /// </summary>
    /// <param name="onRestoreFinished">restore処理結果コールバック</param>
    public static void RestoreProducts(OnRestoreFinished onRestoreFinished)
    {
        impl().RestoreProducts(onRestoreFinished);
    }

    /// <summary>
    /// 強制Consumeを依頼
    /// </summary>
    /// <param name="onConsumeResult">Consume完了時のコールバック</param>
    public static void ForceConsume(OnConsumeResult onConsumeResult)
    {
        // On the iOS wrapper this only returns a dummy "NOT IMPLEMENTED" result after a short
        // delay.
        impl().ForceConsume(onConsumeResult);
    }
}
