/*
 * Attaches a weapon to a character by copying the prefab's "Lweapon" and "Rweapon" children onto
 * the character transforms with those names. It later removes, shows or hides whatever sits under
 * those transforms.
 */
using UnityEngine;
using System;
using LANRIVEX;

public static class WeaponAttacher {

	/// <summary>
	/// Returns null when either side lacks the named transform; for example, a prefab with only
	/// "Rweapon" gives null for the left hand. The copy takes the layer of the character transform
	/// it is parented to.
	/// </summary>
	private static GameObject PosAttach( GameObject charObject, GameObject weaponObject, string pos ) {
		Transform weaponTrans = weaponObject.transform.Find(pos);
		if (weaponTrans == null) {
			return null;
		}
		Transform charTrans = charObject.FindChildTransformByName(pos);
		if (charTrans == null) {
			return null;
		}
		GameObject instance = (GameObject)GameObject.Instantiate(weaponTrans.gameObject);

		if (instance == null) {
			return null;
		}
		instance.layer = charTrans.gameObject.layer;
		instance.transform.SetParentAndReset(charTrans.transform);

		return instance;
	}

    /// <summary>
    /// オブジェクトをアタッチする(リペアされたオブジェクトを渡すこと)
    /// </summary>
    /// <param name="charObject">装備先のキャラクター</param>
    /// <param name="weaponPrefab">装備するオブジェクト</param>
    /// <param name="onComplete">完了時のコールバック</param>
    public static void Attach( GameObject charObject, GameObject weaponPrefab, Action<GameObject, GameObject> onComplete ) {
		if (weaponPrefab == null) {
			return;
		}

        // オブジェクト生成
        GameObject instObj = GameObject.Instantiate(weaponPrefab) as GameObject;
		if (instObj == null) {
			return;
		}

        // マテリアルをリペアする
        G.dataloadManager.RepairMaterialOfInstantiatedObject(instObj);
		

		// The hand copies are separate instances, so destroying the whole prefab copy afterwards
		// leaves them attached to the character.
		GameObject lhand = PosAttach(charObject, instObj, "Lweapon");
		GameObject rhand = PosAttach(charObject, instObj, "Rweapon");

		// 本体取得完了
		GameObject.Destroy(instObj);

		// Called synchronously and may receive null for either hand or both. It is skipped when
		// the prefab is null or fails to instantiate.
		if (onComplete != null) {
			onComplete(lhand, rhand);
		}
	}


	private static void PosDetach( GameObject charObject, string pos ) {
		Transform[] transs = charObject.GetComponentsInChildren<Transform>();
		foreach (Transform trans in transs) {
			if (trans.name == pos) {
				// GetComponentInChildren returns the matched transform itself, and enumerating a
				// Transform walks its direct children. As a result, everything attached under the
				// first matching transform is destroyed.
				Transform childs = trans.transform.GetComponentInChildren<Transform>();
				foreach (Transform child in childs) {
					GameObject.Destroy(child.gameObject);
				}
				break;
			}
		}
	}

	public static void Detach( GameObject charObject ) {
		PosDetach(charObject, "Lweapon");
		PosDetach(charObject, "Rweapon");
	}

	public static void Show( GameObject charObject ) {
		SetRendererEnable(charObject, "Lweapon", true);
		SetRendererEnable(charObject, "Rweapon", true);
	}

	public static void Hide( GameObject charObject ) {
		SetRendererEnable(charObject, "Lweapon", false);
		SetRendererEnable(charObject, "Rweapon", false);
	}

	private static void SetRendererEnable( GameObject charObject, string posName, bool isEnable ) {
		Transform[] transs = charObject.GetComponentsInChildren<Transform>();
		foreach (Transform trans in transs) {
			if (trans.name == posName) {
				Renderer renderer = trans.transform.GetComponentInChildren<Renderer>();
				if (renderer != null) {
					renderer.enabled = isEnable;
				}
				break;
			}
		}
	}
}
