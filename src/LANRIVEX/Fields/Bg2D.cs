using UnityEngine;
using LANRIVEX.Tables;

namespace LANRIVEX.Fields {
	/// <summary>
	/// @~English
	/// @brief Background constant
	/// @~
	/// @~japanese
	/// @brief 背景定数リスト
	/// @~
	/// @enum NY::Fields::eBGCOLOR
	/// @~
	public enum eBGCOLOR : byte
	{
		/// <summary>
		/// RESET is 0, so default(eBGCOLOR) means reset.
		/// </summary>
		RESET = 0,	///< 背景色リセット
		FAINT = 1,	///< 瀕死背景色
	};
}
