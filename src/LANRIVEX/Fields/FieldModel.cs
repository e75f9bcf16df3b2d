/// @file FieldManager.cs
/// ==============================================
/// 機能別分類。
///
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;		// StringBuilder
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Fields {
	/// <summary>
	/// Owns one instantiated field prefab. Create builds it, SetTargetColor or ResetColor start a
	/// one-second colour fade, LateUpdate must be called each frame to advance that fade, and
	/// Delete destroys the field.
	/// </summary>
	public class FieldModel {
		public FieldModel() {
		}
		public UInt16 Id { get; protected set; }
		public GameObject FieldObject { get; protected set; }
		public GameObject LoopOrigin { get; protected set; }
		public GameObject LoopObject { get; protected set; }
		public Color ShadowColor { get; protected set; }
		public GameObject MyEffectRoot { get; set; }
		public bool Deletion { get; set; }
		private const float COLORCHANGE_FADEIN_TIME = 1.0f;
		private const float COLORCHANGE_FADEOUT_TIME = 1.0f;
		private Color m_SourceColor;
		private Color m_TargetColor;
		private float m_CostTime;
		private float m_LapTime;

		/// <summary>
		/// Runs as a coroutine and loads the prefab asynchronously, so callers must wait for it to
		/// finish before using FieldObject.
		/// </summary>
		public IEnumerator Create(UInt16 fieldId, Transform parent) {
			TriLogger.Log("fieldid:" + fieldId);

			// FieldModelを生成
			this.Id = fieldId;
			string respath = NyIDParser.MapPathFromID(this.Id);
			TriLogger.Log("respath:" + respath);
			GameObject prefab = null;
			yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(
				respath,
				delegate(GameObject loadedAsset)
				{
					prefab = loadedAsset;
				}
			));
			// If the asset for this id loads as null, the asset for id 0 is loaded in its place.
			if (prefab == null)
			{
				respath = NyIDParser.MapPathFromID(0);
				yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(
					respath,
					delegate (GameObject loadedAsset)
					{
						prefab = loadedAsset;
					}
				));
			}
			this.FieldObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (this.FieldObject == null) {
				string message = "FieldModel: object is null";
				throw new ArgumentException(message);
			}

			// マテリアルをリペアする
			G.dataloadManager.RepairMaterialOfInstantiatedObject(this.FieldObject);

			// Fades start from colour 0 of the stage's background colour table, which is also the
			// colour ResetColor returns to.
			this.m_SourceColor = G.g_stageTask.m_backGroundColorData[0].color;
			this.FieldObject.transform.parent = parent;

			// ShadowColor comes only from the first child named "shadowmap" that has a Renderer.
			// Without such a child it keeps its default value.
			Transform[] children = this.FieldObject.GetComponentsInChildren<Transform>();
			for ( int ci=0; ci<children.Length; ++ci ) {
				Transform child = children[ci];
				if ( child.name == "shadowmap" && child.GetComponent<Renderer>() != null ) {
					ShadowColor = child.GetComponent<Renderer>().material.color;
					break;
				}
			}

			// Loopで必要な初期設定を行う
			UInt16[] elements = NyIDParser.MapElementsFromID(this.Id);
			// When element 1 of the id is zero, the prefab must have a direct child named "loop".
			// A copy of that child is parented at the field origin with unit scale and no
			// rotation.
			if (elements[1] == 0)
			{
				this.LoopOrigin = this.FieldObject.transform.Find("loop").gameObject;
				this.LoopObject = UnityEngine.Object.Instantiate(this.LoopOrigin) as GameObject;
				if (this.LoopObject != null)
				{
					this.LoopObject.transform.parent = this.FieldObject.transform;
					this.LoopObject.transform.localPosition = new Vector3(0,0,0);
					this.LoopObject.transform.localScale = Vector3.one;
					this.LoopObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
				}
			}
		}

		public void LateUpdate() {
			if (this.m_CostTime > 0.0f)
			{
				// The colour is sampled before the lap time advances, so each frame shows the
				// progress from the previous frame. For example, at a lap of 0.5 s of a 1.0 s
				// fade, the colour is halfway from source to target.
				Color currentColor = Color.Lerp(this.m_SourceColor, this.m_TargetColor, this.m_LapTime / this.m_CostTime);

				this.m_LapTime += Time.deltaTime;
				// When the fade ends, the exact target colour is applied and both timers reset.
				// The last sampled colour becomes the source for the next fade.
				if (this.m_LapTime > this.m_CostTime)
				{
					this.m_SourceColor = currentColor;
					this.m_CostTime = 0.0f;
					this.m_LapTime = 0.0f;
					this.ChangeColor(this.m_TargetColor);
				}
				else
				{
					this.ChangeColor(currentColor);
				}
			}
		}

		/// <summary>
		/// Unity defers Destroy to the end of the frame, so the objects still exist until then.
		/// </summary>
		public void Delete() {
			UnityEngine.Object.Destroy(this.FieldObject);
			if (this.LoopObject != null)
			{
				UnityEngine.Object.Destroy(this.LoopObject);
			}
		}

		/// <summary>
		/// Colours each MeshRenderer under the field, including the loop copy, because it is a
		/// child of the field.
		/// </summary>
		public void ChangeColor(Color color)
		{
			MeshRenderer[] renderers = this.FieldObject.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer mr in renderers)
			{
				mr.material.color = color;
			}
		}	

		public void SetTargetColor(eBGCOLOR target)
		{
			// RESET and indexes past the colour table are ignored, leaving any fade in progress
			// unchanged.
			if ((target == eBGCOLOR.RESET) || (target >= (eBGCOLOR)G.g_stageTask.m_backGroundColorData.Length))
			{
				return;
			}
			// The lap time and source colour are not reset here, so a fade that is already running
			// carries its elapsed time into the new target.
			this.m_TargetColor = G.g_stageTask.m_backGroundColorData[(int)target].color;
			this.m_CostTime = FieldModel.COLORCHANGE_FADEIN_TIME;
		}

		public void ResetColor()
		{
			this.m_TargetColor = G.g_stageTask.m_backGroundColorData[0].color;
			this.m_CostTime = FieldModel.COLORCHANGE_FADEIN_TIME;
		}
	}
}
