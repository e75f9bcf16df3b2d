/*
 * Defines the API callback signatures and the ushort IDs that name each server API.
 */
using Belterio;
using LANRIVEX.Tables;

namespace LANRIVEX.Api
{
	public delegate void ApiCompleteCallback( ApiBase data );
	/// <summary>
	/// Beside the ApiBase of the failed call, the error callback receives an ApiErrorConfig.eACTION
	/// value that handlers can branch on.
	/// </summary>
	public delegate void ApiErrorCallback( ApiBase data, ApiErrorConfig.eACTION selecedAction );

	/// <summary>
	/// API
	/// </summary>
	public enum eAPI : ushort
	{
		/// <summary>
		/// NONE is 0, the value an eAPI field holds when it is not set; the IDs run from 1 to 11
		/// with no gaps.
		/// </summary>
		NONE                       = 0,

		LOGIN                      = 1,
		
		USER_REGISTER_LINK         = 2,
		USER_REGISTER_DEVICE       = 3,
		
		USER_INFO                  = 4,
		AREA_INFO                  = 5,
		
		BATTLE_RESULT              = 6,
		BATTLE_READ_STATGE_RESULT  = 7,

		GACHA_PICKUP               = 8,
		SINGLE_GACHA               = 9,
		MULTIPLE_GACHA             = 10,


		PRODUCT_LIST               = 11,
	}
}
