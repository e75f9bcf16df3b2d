/*
 * Wraps one loaded effect object and its master record. While idle, the object waits hidden under
 * a standby root. Play moves it under a given parent on that parent's layer and starts its
 * particle system. Stop returns it hidden to the standby root, or destroys it once that root is
 * gone. Without a child named particle_root, Play, Stop and PlayAndEndWait do nothing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シナリオ演出オブジェクト
/// </summary>
public class ScenarioEffectController
{
	GameObject standbyEffectRoot;
	GameObject effectObject;
	ParticleSystem ps;
	LANRIVEX.Tables.ScenarioEffect data;


	/**
	 * コンストラクタ
	 */
	public ScenarioEffectController(GameObject standbyEffectRoot, LANRIVEX.Tables.ScenarioEffect data, GameObject effectObject)
	{
		this.standbyEffectRoot = standbyEffectRoot;
		this.effectObject = effectObject;
		this.data = data;
		effectObject.transform.SetParentAndReset(this.standbyEffectRoot.transform);

		// The name match ignores case, and the first match in the returned order wins.
		var roots = effectObject.transform.GetComponentsInChildren<Transform>();
		foreach (var root in roots)
		{
			if (root.name.ToLower() == "particle_root")
			{
				ps = root.GetComponent<ParticleSystem>();
				break;
			}
		}

		Stop();
	}


	/**
	 * 再生して再生時間の長さ分だけ待機する
	 */
	public	IEnumerator PlayAndEndWait(Transform parent)
	{
		if (ps == null) yield break;
		Play(parent, Vector2.zero);
		yield return new WaitForSeconds(ps.duration);
		Stop();
	}

	/**
	 * 再生
	 */
	public void Play(Transform parent, Vector2 offset)
	{
		if (ps == null) return;

		ChangeLayer.Change( effectObject,  (ChangeLayer.eLAYER) parent.gameObject.layer, false );	//エフェクトのレイヤーを親に合わせる
		effectObject.transform.SetParentAndReset(parent);
		effectObject.transform.localPosition = offset;
		ps.Play();
	}

	/** スクリプトから使用したシナリオ演出のマスタ情報を取得 */
	public LANRIVEX.Tables.ScenarioEffect Master {
		get { return data; }
	}

	/**
	 * 停止
	 */
	public void Stop()
	{
		if (ps == null) return;

		if (standbyEffectRoot)
		{
			ChangeLayer.Change( effectObject, ChangeLayer.eLAYER.OBJECTHIDE, false );	//非表示のレイヤーに設定する
			effectObject.transform.parent = standbyEffectRoot.transform;
			ps.Stop();
			ps.Clear();
		}else
		{
			// Once the standby root is destroyed the effect has nowhere to be parked, so it is
			// destroyed and ps is nulled, which makes later calls return early.
			Object.Destroy(effectObject);
			effectObject = null;
			ps = null;
		}
	}
}
