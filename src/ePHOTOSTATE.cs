//--------------------------------------------------------
//	@brief	写真機Enum関連
//--------------------------------------------------------


/// <summary>
/// @~japanese
/// 写真機処理状態.
/// 撮影処理の進行を表す.
/// </summary>
public enum ePHOTOSTATE : byte {
	/// <summary>
	/// Later members are numbered implicitly, MOUNT_WAITING 1 through FINISHED 9; inserting one
	/// shifts every value after it.
	/// </summary>
	NONE              = 0, ///< なし.
	
	// マウント
	MOUNT_WAITING, ///< マウント待ち.

	// -- システム共通設定終了 --
	
	// 写真生成(結合, ミックス用の写真)
	CREATE,         ///< 作成.
	CREATE_WAITING, ///< 作成画像待ち.
	
	// 写真生成(自身)
	RENDER_UPLOAD,   ///< レンダリング＆アップロード.
	UPLOAD_WAITING,  ///< アップロード待ち.
	RESET_CAMERA,    ///< カメラ初期化.
	REMOVE_RENDER,   ///< レンダリング破棄.
	
	// ファイナル
	DESTROY_WAITING, ///< 終了待ち.
	FINISHED,        ///< 全工程完了.
};
