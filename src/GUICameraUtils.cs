/*
 * Converts positions between the 3D main camera and the NGUI camera by way of screen pixels. A
 * point goes to the screen through one camera and back into the world through the other. The GUI
 * camera is looked up under G.g_uiCamera and is null until that object exists.
 */
using UnityEngine;

/// <summary>
/// 3Dのメインカメラと2D(NGUI)カメラの座標変換
/// </summary>
public static class GUICameraUtils
{
	/// <summary>
	/// UIを映すカメラ
	/// </summary>
	public static Camera GUICamera
	{
		get { return G.g_uiCamera != null ? G.g_uiCamera.GetComponentInChildren<Camera>() : null; }
	}

	/// <summary>
	/// 3D上の対象(上方向にoffsetYずらした位置)が見える場所を、UIカメラのワールド座標で返す
	/// </summary>
	public static Vector3 MainCameraPositionToGUICameraPosition(Transform target, float offsetY)
	{
		Camera mainCamera = GameMainObject.GetInstance().MainCameraGroup.GetComponentInChildren<Camera>();
		Vector3 screen = mainCamera.WorldToScreenPoint(target.position + Vector3.up * offsetY);
		Vector3 position = GUICamera.ScreenToWorldPoint(screen);
		// The screen point's z is the distance from the main camera, which means nothing to the UI
		// camera, so it is dropped.
		position.z = 0f;
		return position;
	}

	/// <summary>
	/// ウィジェットが画面からはみ出さないように位置をずらす
	/// </summary>
	public static void LockInGUIScreen(UIWidget widget)
	{
		Camera cam = GUICamera;
		Vector3[] corners = widget.worldCorners;
		Vector3 min = cam.WorldToScreenPoint(corners[0]);
		Vector3 max = cam.WorldToScreenPoint(corners[2]);
		Vector3 shift = Vector3.zero;
		// Example: a left edge at -20 px gives shift.x = 20. Each axis is checked on its own, and
		// if a widget sticks out on both sides, the left or bottom edge is the one fixed.
		if (min.x < 0f) shift.x = -min.x;
		else if (max.x > Screen.width) shift.x = Screen.width - max.x;
		if (min.y < 0f) shift.y = -min.y;
		else if (max.y > Screen.height) shift.y = Screen.height - max.y;
		if (shift == Vector3.zero) return;
		// The pixel shift becomes a world offset as the difference of two converted points, so it
		// holds at any UI camera scale.
		Vector3 origin = cam.ScreenToWorldPoint(Vector3.zero);
		Vector3 moved = cam.ScreenToWorldPoint(shift);
		widget.transform.position += moved - origin;
	}
}
