/*
 * Turns the last stored tap position into a world raycast against the named layers, but only when
 * no GUI element was hit at that point, and hands back the first hit through the ref parameter.
 */
using UnityEngine;

public static class InputManager
{
	public static Vector3 lastTapPosition = Vector3.zero;

	/// <summary>
	/// スクリーン座標が指定レイヤーを先頭にヒットしたか
	/// </summary>
	/// <param name="layers">指定レイヤー配列</param>
	/// <param name="rethit">ヒット時情報戻り値</param>
	/// <returns>ヒットフラグ</returns>
	public static bool RaycastHitByScreenTap( string[] layers, ref RaycastHit rethit ) {
		int layermask = 0;
		foreach( string layer in layers ) {
			// An unknown layer name gives layer -1, and 1 << -1 sets bit 31 of the mask.
			layermask |= 1 << LayerMask.NameToLayer( layer );
		}

		bool ret = false;

		RaycastHit[] guitmphits = RayCheckModule.GetGuiHitsByScreenPoint( lastTapPosition.x, lastTapPosition.y );

		if( guitmphits.Length == 0 ) {
			RaycastHit[] hits = RayCheckModule.GetHitsByScreenPoint( lastTapPosition.x, lastTapPosition.y, layermask );
			if( hits.Length > 0 ) {
				rethit = hits[0];
				ret = true;
			}
		}
		return ret;
	}
}
