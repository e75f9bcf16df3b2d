using UnityEngine;


/// <summary>
/// ライブラリで発生するエラーなどを一ヶ所に纏めた。
/// 実行結果(正常終了・エラー等)も出力するようにしてあるので、
/// 各パブリックメソッドのコールバック内では
/// getResultCode() をコールしてパラメータを取得できる。
/// </summary>

public class LinkErrorHandle {

	/// <summary>
	/// 処理結果コード
	/// </summary>
	public enum ResultCode {
		/// <summary>
		/// 処理が正常にされた
		/// </summary>
		SUCCESS,
		/// <summary>
		/// 通信が不安定になった場合に発生
		/// </summary>
		ERROR_NETWORK,
		/// <summary>
		/// link serverへの接続でエラーが発生した場合
		/// </summary>
		ERROR_SERVER,
		/// <summary>
		/// ローカルファイルの保存に失敗した場合
		/// </summary>
		ERROR_DISK,
		/// <summary>
		/// 購入処理等でユーザ操作でキャンセルした場合
		/// </summary>
		CANCELED,
		/// <summary>
		/// (詳しくは不明)
		/// </summary>
		ERROR_INVALID_RESPONSE,
		/// <summary>
		/// ゲーム側が設定情報として決まっている前提のため、現段階で再現方法不明
		/// </summary>
		UNAVAILABLE_CLIENT_SETTING,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		UNAVAILABLE_SERVER_SETTING,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		AVAILABLE,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		UNAVAILABLE_CHILD_WITHOUT_PARENT,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		REGISTERED,
		/// <summary>
		/// リストア時の送信JSONフォーマット不備
		/// </summary>
		ERROR_NOT_FOUND,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		ERROR_PURCHASE_INCORRECT,
		/// <summary>
		/// アイテムの購入確認に失敗しました。
		/// 再度アプリの起動からやり直してください。
		/// （/validateの試行回数が規定回数を超えた際の制限処理に引っかかっている）
		/// </summary>
		ERROR_RETRY_LIMIT_EXCEEDED,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		ERROR_GAME_SERVER_DELIVER_FAILED,
		/// <summary>
		/// リストアに失敗したケース<br />
		/// ・未購入のため、リストアする購入履歴が存在しない場合<br />
		/// ・購入の後始末（serverCheckしてトークンをback）に失敗した場合<br />
		/// 以下はonRestoreでエラーを返却する<br />
		/// ・既に購入完了&トークンbakしている場合RESTOREをコールすると ERROR_NO_NEED_TO_RESTOREが発火する<br />
		/// ・Linkユーザに紐付いたTransferIDが存在しない場合<br />
		/// ・同じプロダクトの購入記録が存在しない場合<br />
		/// </summary>
		ERROR_NO_NEED_TO_RESTORE,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		ERROR_DIFFERENT_LINK_AUTH_TOKEN,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		ERROR_PROCESS_CONFLICTED,

		// 生年月が未登録の場合
		ERROR_BIRTHDATE_NOT_REGISTERED,
		/// <summary>
		/// 現段階で再現方法不明
		/// </summary>
		ERROR_FETCH_ITEM_FAILED,
		/// <summary>
		/// 該当するコードが無いエラー
		/// </summary>
		ERROR_UNKNOWN,
		/// <summary>
		/// restore処理が完了した時に呼ばれます
		/// </summary>
		RESTORE_FINISHED,
		/// <summary>
		/// Also the result for "ERROR_EXTERNAL_SERVICE_UNAVAILABLE" and "ERROR_INVALID_PAYLOAD"
		/// strings from getResultCode.
		/// </summary>
		ERROR_GOOGLE_PURCHASE_FAILURE,
		/// <summary>
		/// 購入時のinstance consumeが失敗した時
		/// </summary>
		ERROR_CONSUME_FAILURE,
		/// <summary>
		/// LinkAuthToken取得の時に、端末の内外を見ても無かった場合
		/// </summary>
		ERROR_NO_LINK_AUTH_TOKEN,
		/// <summary>
		/// /animate時の認可失敗したとき（既に外部サーバに登録されているのに誕生日未登録時にも返す）
		/// </summary>
		ERROR_LOGIN_EXTERNAL_SERVER,
		/// <summary>
		/// 連続問購入合処理を防ぐ
		/// </summary>
		ERROR_MULTIPLE_BUY_REQUEST_REFUSED,
		/// <summary>
		/// GUI画面二重起動
		/// </summary>
		ERROR_GUI_ALREADY_OPENED,
        /// <summary>
        /// iOS レシート取得はできたが空(validate処理時有り得ない)
        /// </summary>
        ERROR_EMPTY_INAPP_RECEIPT,
        /// <summary>
        /// iOS レシート取得時に該当レシートが無かった場合
        /// </summary>
        ERROR_RECEIPT_NOT_EXIST,
        /// <summary>
        /// iOS 商品購入時にキャンセル以外のエラーが起こった場合
        /// </summary>
        ERROR_APPLE_PURCHASE_FAILURE,
	}

	/// <summary>
	/// ネイティブ側から返されたエラー文字列に対応するResultCodeを返却する<br />
	/// 該当しない場合はERROR_UNKNOWNを返却する<br />
	/// </summary>
	public static ResultCode getResultCode( string detail)
	{
		// Matching is exact and case-sensitive; a null detail falls to default, and so does any
		// string not listed, such as one for the last few enum values, which this switch never
		// returns.
		switch( detail)
		{
			// Both spellings are accepted so that either form of the same native code maps to one
			// result.
			case "NOERROR":
			case "SUCCESS":
				return ResultCode.SUCCESS;
			
			// ErrorCode.NETWORK の処理
			case "NETWORK":
			case "ERROR_NETWORK":
				return ResultCode.ERROR_NETWORK;

			// ErrorCode.SERVER の処理
			case "ERROR_SERVER":
				return ResultCode.ERROR_SERVER;
				
			// ErrorCode.DISK の処理
			case "DISK":
			case "ERROR_DISK":
				return ResultCode.ERROR_DISK;
			
			//ErrorCode.CANCELED
			case "CANCELED":
			// A cancel reported as unavailable is still treated as a user cancel.
			case "UNAVAILABLE_CANCELED":
				return ResultCode.CANCELED;
			
			//ErrorCode.INVALID_RESPONSE
			case "ERROR_INVALID_RESPONSE":
				return ResultCode.ERROR_INVALID_RESPONSE;
			
			//ErrorCode.UNAVAILABLE_CLIENT_SETTING
			case "UNAVAILABLE_RESTRICTED_PROFILE":
				return ResultCode.UNAVAILABLE_CLIENT_SETTING;
			//ErrorCode.UNAVAILABLE_SERVER_SETTING
			case "UNAVAILABLE_SERVER_SETTING":
			// A purchase turned off on the server side counts as the server-setting case.
			case "ERROR_LINK_SERVER_PURCHASE_DISABLED":
				return ResultCode.UNAVAILABLE_SERVER_SETTING;
			
			//ErrorCode.AVAILABLE
			case "AVAILABLE":
				return ResultCode.AVAILABLE;
			
			//ErrorCode.NOT_FOUND
			case "ERROR_NOT_FOUND":
			// A missing link user is reported the same as any other not-found error.
			case "ERROR_LINKUSER_NOT_FOUND":
				return ResultCode.ERROR_NOT_FOUND;
			
			//ErrorCode.UNAVAILABLE_CHILD_WITHOUT_PARENT
			case "UNAVAILABLE_CHILD_WITHOUT_PARENT":
				return ResultCode.UNAVAILABLE_CHILD_WITHOUT_PARENT;
			
			//ErrorCode.REGISTERED
			case "REGISTERED":
				return ResultCode.REGISTERED;
			
			//ErrorCode.ERROR_INCORRECT_RECEIPT
			case "ERROR_INCORRECT_RECEIPT":
				// The native name differs from the enum name; the incorrect-receipt string maps to
				// ERROR_PURCHASE_INCORRECT.
				return ResultCode.ERROR_PURCHASE_INCORRECT;

			//ErrorCode.ERROR_RETRY_LIMIT_EXCEEDED
			case "ERROR_RETRY_LIMIT_EXCEEDED":
				return ResultCode.ERROR_RETRY_LIMIT_EXCEEDED;

			//ErrorCode.ERROR_GAME_SERVER_DELIVER_FAILED
			case "ERROR_GAME_SERVER_DELIVER_FAILED":
				return ResultCode.ERROR_GAME_SERVER_DELIVER_FAILED;
				
			// Three different native strings are folded into one code, so callers cannot tell them
			// apart.
			case "ERROR_EXTERNAL_SERVICE_UNAVAILABLE":
			case "ERROR_GOOGLE_PURCHASE_FAILURE":
			case "ERROR_INVALID_PAYLOAD":
				return ResultCode.ERROR_GOOGLE_PURCHASE_FAILURE;

			case "ERROR_CONSUME_FAILURE":
				return ResultCode.ERROR_CONSUME_FAILURE;

			// The restore inventory failure is reported as a fetch failure.
			case "ERROR_INVENTORY_FAILURE_FOR_RESTORE":
				return ResultCode.ERROR_FETCH_ITEM_FAILED;

			case "ERROR_NO_NEED_TO_RESTORE":
				return ResultCode.ERROR_NO_NEED_TO_RESTORE;

			case "ERROR_DIFFERENT_LINK_AUTH_TOKEN":
				return ResultCode.ERROR_DIFFERENT_LINK_AUTH_TOKEN;

			case "RESTORE_FINISHED":
				return ResultCode.RESTORE_FINISHED;
				
			//ErrorCode.ERROR_ALREADY_IN_PROGRESS
			case "ERROR_PROCESS_CONFLICTED":
				return ResultCode.ERROR_PROCESS_CONFLICTED;

			//ErrorCode.ERROR_NOT_REGISTERED
			case "ERROR_NOT_REGISTERED":
				// The generic not-registered string is read as the birth date not being
				// registered.
				return ResultCode.ERROR_BIRTHDATE_NOT_REGISTERED;
            // Anything unmatched, null included, ends here, so callers always get a value and
            // never an exception.
            default:
                return ResultCode.ERROR_UNKNOWN;
		}
	}

}
