/*
 * Shakes this object's local position with iTween while any requested shakes are active.
 * CameraShake takes a preset from the art parameters loaded in Start, adds it to the active list
 * and forces an immediate rebuild. Update counts down every entry, drops expired ones, and on each
 * rebuild restarts one combined shake. That shake's amount is the sum of the active powers and its
 * duration is the longest remaining time. When the list empties, the object is snapped back to
 * local zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Art_CameraShaker : MonoBehaviour {
	private List<ShakeParameter> parameters = new List<ShakeParameter>();
	private ShakeData[] shakeData;
	/// <summary>
	/// This is the countdown to the next rebuild of the combined shake. Setting it to zero forces a
	/// rebuild, and a rebuild raises it to the longest remaining time.
	/// </summary>
	private float nextUpdateTime;

	class ShakeParameter {
		public Vector3 Power	{ get; private set; }
		public float RemainingTime	{ get; private set; }

		public ShakeParameter(ShakeData shakeData) {
			Power = shakeData.power;
			RemainingTime = shakeData.time;
		}

		public void Update(){
			RemainingTime -= Time.deltaTime;
		}

		public bool TimeOver() {
			return RemainingTime <0;
		}
	}

    // Use this for initialization
    void Start () {
		Art_GParams artGParams = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
		shakeData = artGParams.ShakeInfo;
    }
    
    // Update is called once per frame
    void Update () {
		if (parameters.Count == 0) {
			return;
		}

		nextUpdateTime -= Time.deltaTime;
		if (nextUpdateTime <= 0) {
			UpdateShake();
		}

		parameters.ForEach((ShakeParameter item) => {
			item.Update();
		});

		parameters.RemoveAll((ShakeParameter item) => {
			return item.TimeOver();
		});

		if (parameters.Count == 0) {
			ResetShake();
		}
    }

	public void CameraShake(LANRIVEX.Task.eCAMERASHAKE shake){
		// Start must have run first, because the enum value indexes straight into the preset
		// array.
		var shakeParameter = new ShakeParameter(shakeData[(int)shake]);
		parameters.Add(shakeParameter);
		RequestForceShakeUpdate();
    }

	private void RequestForceShakeUpdate() {
		nextUpdateTime = 0;
	}

	private void UpdateShake() {
		Vector3 power = Vector3.zero;
		bool isShake = false;

		foreach (ShakeParameter item in parameters) {
			if (item.TimeOver()) {
				continue;
			}

			power += item.Power;
			// UpdateShake only runs once the countdown has reached zero, so this keeps the longest
			// remaining time. For example, entries with 0.3 s and 0.8 s left give a 0.8 s tween.
			if (nextUpdateTime < item.RemainingTime) {
				nextUpdateTime = item.RemainingTime;
			}
			isShake = true;
		}

		if (!isShake) {
			return;
		}

		iTween.Stop(this.gameObject);
		iTween.ShakePosition(this.gameObject, iTween.Hash(
			"amount", power,
			"time", nextUpdateTime,
			"islocal", true));
	}

	private void ResetShake() {
		nextUpdateTime = 0;
		iTween.Stop(this.gameObject);
		this.gameObject.transform.localPosition = Vector3.zero;
	}
}
