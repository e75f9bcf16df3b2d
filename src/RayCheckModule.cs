/*
 * Casts a ray from a screen point through a camera and returns every physics hit on the given
 * layers, sorted nearest first by DistanceComparer. Each camera is found by tag on first use and
 * then kept in a static field.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ソート用のクラス
public class DistanceComparer : IComparer
{
	public int Compare (object x, object y)
	{
		// Array.Sort with a non-generic IComparer passes the boxed RaycastHit structs in as
		// objects, so these casts unbox them.
		RaycastHit distX = (RaycastHit)x;
		RaycastHit distY = (RaycastHit)y;
		if (distX.distance < distY.distance) {
			return -1;
		} else if (distX.distance > distY.distance) {
			return 1;
		}

		return 0;
	}
}

public class RayCheckModule
{
	private static Camera mainCamera = null;
	private static Camera uiCamera = null;

	public static RaycastHit[] GetHitsByScreenPoint (float x, float y, int layerMask)
	{	//距離が近いものが先に配列に入る

		// Looked up once by the MainCamera tag and reused; if no object has that tag, GetComponent
		// is called on null and throws.
		if (mainCamera == null) {
			mainCamera = GameObject.FindWithTag ("MainCamera").GetComponent<Camera> ();
		}
		return GetHitsByScreenPoint (x, y, layerMask, mainCamera);
	}

	public static RaycastHit[] GetHitsByScreenPoint (float x, float y, int layerMask, Camera camera)
	{	//距離が近いものが先に配列に入る
		Ray ray = camera.ScreenPointToRay (new Vector3 (x, y, 0));
		RaycastHit[] hits = Physics.RaycastAll (ray.origin, ray.direction, Mathf.Infinity, layerMask);

		IComparer distComparer = new DistanceComparer ();
		// RaycastAll returns hits in no set order, which is why they are sorted here.
		Array.Sort (hits, distComparer);
		return hits;
	}

	public static RaycastHit[] GetGuiHitsByScreenPoint (float x, float y)
	{	//距離が近いものが先に配列に入る
		if (uiCamera == null) {
			uiCamera = GameObject.FindWithTag ("UICamera").GetComponent<Camera> ();
		}
		// Shift binds tighter than |, so each layer sets its own bit; for example, layers 8 and 9
		// give 256 | 512 = 768.
		int layerMask = 1 << LayerMask.NameToLayer ("GUI") | 1 << LayerMask.NameToLayer ("GuiView");
		Ray ray = uiCamera.ScreenPointToRay (new Vector3 (x, y, 0));
		RaycastHit[] hits = Physics.RaycastAll (ray.origin, ray.direction, Mathf.Infinity, layerMask);

		Array.Sort (hits, new DistanceComparer ());
		return hits;
	}
}
