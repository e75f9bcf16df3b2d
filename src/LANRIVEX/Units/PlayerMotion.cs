/*
 * PlayerMotionSet groups motion IDs into fixed arrays for the lobby, for common battle use and for
 * two class-specific battle sets. PlayerMotion builds on MotionBase. Its constructor loads a CSV
 * table that maps each motion to a face index and makes sure the object has a MotionLinkComponent.
 * AttachFaceMeshFilters is a coroutine that loads a face prefab, hides it under the unit and
 * caches up to four face MeshFilters. Until it finishes, ChangeFace only logs and returns. Play,
 * idle and clone playback first swap the face mesh, then play the clip that DataPathManager names
 * for the current weapon category. ChangeWeapon switches that category and, when the link
 * component knows it, the callback and path tables used by PlayPath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Units
{
    public static class PlayerMotionSet
    {
        public static eUNITMOTION[] commonLobbyMotions = new eUNITMOTION[]{
            eUNITMOTION.IDLE,
            eUNITMOTION.LOBBYIDLE,
            eUNITMOTION.LOBBYWALK,
            eUNITMOTION.GREETING,
            eUNITMOTION.HAPPY,
            eUNITMOTION.BYEBYE,
            eUNITMOTION.STAMP,
        };

        public static eUNITMOTION[] commonBattleMotions = new eUNITMOTION[]{
            eUNITMOTION.FIGHTING,
            eUNITMOTION.TIRED,
            eUNITMOTION.IDLE,
            eUNITMOTION.WIN_IDLE,
            eUNITMOTION.DAMAGE,
            eUNITMOTION.KNOCKOUT,
            eUNITMOTION.DIE,
            eUNITMOTION.WIN,
            eUNITMOTION.WALK,
            eUNITMOTION.BRAKE,
            eUNITMOTION.PATK,
            eUNITMOTION.HEAL,
            eUNITMOTION.ABNORMAL,

            eUNITMOTION.PATKPOSE,
            eUNITMOTION.HEALPOSE,
            eUNITMOTION.ABNORMALPOSE,
            eUNITMOTION.COMBOPOSE,
            eUNITMOTION.COMBOSKILL1,
        };

        public static eUNITMOTION[] battleKnightMotions = new eUNITMOTION[]{
            eUNITMOTION.GUARDIN,
            eUNITMOTION.GUARDOUT,
            eUNITMOTION.GUARDPOSE,

            eUNITMOTION.RAIDGUARDIN1,
            eUNITMOTION.RAIDGUARDIN2,
            eUNITMOTION.RAIDGUARDOUT1,
            eUNITMOTION.RAIDGUARDOUT2,
        };

        public static eUNITMOTION[] battleHunterMotions = new eUNITMOTION[]{
            eUNITMOTION.UNARMED,
            eUNITMOTION.UNARMEDPOSE,
        };
    }

	public class PlayerMotion : MotionBase
	{
		/// <summary>
		/// Size of m_filters. Face indices in the motion_to_face table must be 0 to 3, or the
		/// lookup in ChangeFace goes out of range.
		/// </summary>
		const byte FACE_MAX = 4;

		/// <summary>
		/// Motion to face index, read from column 1 of the CSV. Motions absent from the table leave
		/// the current face unchanged.
		/// </summary>
		Dictionary<eUNITMOTION, int> m_motionToFaceLists;

		MeshFilter[] m_filters;

        /// <summary>
        /// Supplies per-weapon-category callbacks and paths to ChangeWeapon.
        /// </summary>
        MotionLinkComponent motionLink = null;

        public uint NowWeaponId { get; private set; }
        /// <summary>
        /// Starts at 0, the same value as MotionLinkComponent.DefaultWeaponCatetory, so clip names
        /// use category 0 until ChangeWeapon runs.
        /// </summary>
        public byte NowCategory { get; private set; }

        /// <summary>
        /// Must be assigned before PlayPath or PlayGuardPath, which move this object.
        /// </summary>
        public GameObject PathObject { get; set;}

		public PlayerMotion (GameObject obj)
			: base(obj)
		{
			m_motionToFaceLists = new Dictionary<eUNITMOTION, int>();

			var paramHolder = new ParamHolder<byte>();
			paramHolder.LoadFromCSV ("Players/Base/PlayerMotions/", "motion_to_face", 0);
			foreach(var key in paramHolder.idList)
			{
				// Dictionary.Add throws if the table lists the same motion twice.
				m_motionToFaceLists.Add((eUNITMOTION)key, paramHolder.Param<int>(key, 1));
			}

            // An existing component is reused, which keeps any categories already registered on
            // it. A newly added one is empty, so HasWeaponMotion is false for every category.
            motionLink = obj.GetComponent<MotionLinkComponent>();
            if (motionLink == null)
            {
                motionLink = obj.AddComponent<MotionLinkComponent>();
            }
		}

        public IEnumerator AttachFaceMeshFilters (uint faceid)
        {
            var loader = G.dataloadManager;

            var prefabName = DataPathManager.PlayerModelAssetName(faceid);
            GameObject obj = null;
            yield return loader.StartCoroutine(loader.LoadAsGameObjectAsync(prefabName, (loadedPrefab) => { obj = loadedPrefab; }));
            // The loader reports failure through the callback leaving obj null. In that case the
            // default-color asset for the same face ID is tried.
            if (obj == null)
            {
                prefabName = DataPathManager.DefaultColorPlayerModelAssetName(faceid);
                yield return loader.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(prefabName, (loadedPrefab) => { obj = loadedPrefab; }));
            }
            var m_faceObject = GameObject.Instantiate(obj, Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
            if (m_faceObject == null)
            {
                yield break;
            }

            // The unit may have been destroyed while the asset loaded, so the new instance is
            // destroyed too rather than left in the scene.
            if (this.m_object == null)
            {
                GameObject.Destroy(m_faceObject);
                yield break;
            }

            G.dataloadManager.RepairMaterialOfInstantiatedObject(m_faceObject);

            m_faceObject.transform.parent = this.m_object.transform;
            m_faceObject.name = "faces";

            // アタッチ
            m_filters = new MeshFilter[FACE_MAX];
            // A missing child leaves that slot null. ChangeFace then logs and skips any motion
            // mapped to that index.
            m_filters[0] = !m_faceObject.transform.Find("Face0") ? null : m_faceObject.transform.Find("Face0").GetComponent<MeshFilter>();
            m_filters[1] = !m_faceObject.transform.Find("Face1") ? null : m_faceObject.transform.Find("Face1").GetComponent<MeshFilter>();
            m_filters[2] = !m_faceObject.transform.Find("Face2") ? null : m_faceObject.transform.Find("Face2").GetComponent<MeshFilter>();
            m_filters[3] = !m_faceObject.transform.Find("Face3") ? null : m_faceObject.transform.Find("Face3").GetComponent<MeshFilter>();

            // The instance is kept inactive. It only serves as a source of meshes, which
            // ChangeFace assigns to the visible "Face" child.
            m_faceObject.SetActive(false);

            yield break;
        }

        private string MotionName(byte category, eUNITMOTION motionid)
        {
            return DataPathManager.PlayerMotionName(category, motionid);
        }

		/// <summary>
		/// For example, if the table maps HAPPY to 2, the first descendant named "Face" receives
		/// m_filters[2].mesh. Nothing happens before the filters are attached or for unmapped
		/// motions.
		/// </summary>
		private void ChangeFace(eUNITMOTION motionid)
		{
			if (m_filters == null) {
				TriLogger.Log ("not filters");
				return;
			}
			if (m_motionToFaceLists.ContainsKey (motionid) == false) {
				return;
			}
			if (m_filters [m_motionToFaceLists [motionid]] == null) {
				TriLogger.Log ("not filter:" + m_motionToFaceLists [motionid]);
				return;
			}

			// 子の中より
			Transform[] transforms = m_object.GetComponentsInChildren<Transform> ();
			foreach (Transform t in transforms) {
				if (t.name == "Face") {
					var facemeshfilter = t.GetComponent<MeshFilter> ();
					if (facemeshfilter == null) {
						// Returning here ends the whole search, even if another object named
						// "Face" exists further down.
						return;
					}
					if (m_motionToFaceLists.ContainsKey (motionid) == false) {
						facemeshfilter.mesh = m_filters [0].mesh;
					} else {
						facemeshfilter.mesh = m_filters [m_motionToFaceLists [motionid]].mesh;
					}

					break;
				}
			}
		}

        private bool HasWeaponMotion(byte category)
        {
            return this.motionLink.HasWeaponMotion(category);
        }

        /// <summary>
        /// The ID and category are always recorded, so clip names follow the new category.
        /// Callbacks and paths are swapped only when the link component has that category;
        /// otherwise the previous tables stay in use.
        /// </summary>
        public void ChangeWeapon(uint weapon)
        {
            byte category = PlayerModel.GetWeaponCategory(weapon);
            if (HasWeaponMotion(category))
            {
                NowWeaponId = weapon;
                NowCategory = category;
                this.m_callbacks = motionLink.GetMotionCallback(category);
                this.m_paths = motionLink.GetMotionPath(category);
            }
            else
            {
                NowWeaponId = weapon;
                NowCategory = category;
            }
        }

		/// <summary>
		/// The face is changed first, then the clip is cross-faded over cftime seconds (0.25 by
		/// default).
		/// </summary>
		public void Play(eUNITMOTION motionid, float cftime = 0.25f)
		{
			ChangeFace (motionid);
            string motionName = MotionName(NowCategory, motionid);
            PlayAnimation(motionName, motionid, cftime);
		}

        public float GetAnimationTime(eUNITMOTION motionid)
        {
            string motionName = MotionName(NowCategory, motionid);
            return GetAnimationTime(motionName, motionid);
        }

		/// <summary>
		/// Builds points between PathObject and target by percentage. For example, from (0,0,0) to
		/// (10,0,0) with percents 0, 50 and 100, the points are (0,0,0), (5,0,0) and (10,0,0),
		/// walked linearly over m_motionTime. Motions with no path entry do nothing.
		/// </summary>
		public void PlayPath(Vector3 target, eUNITMOTION motionid, bool islocal)
		{
			if (m_paths.ContainsKey (motionid) == false) {
				return;
			}

			var data = m_paths.Get (motionid);
			Vector3[] path = new Vector3[data.Paths.Count];
			int i = 0;
			var pathObjectDifferenceVector = Vector3.zero;
			// Both the offset and the points use the same space, local or world, chosen by
			// islocal.
			if (islocal) {
				pathObjectDifferenceVector = target - PathObject.transform.localPosition;
			} else {
				pathObjectDifferenceVector = target - PathObject.transform.position;
			}
			foreach (var item in data.Paths) {
				float p = 0f;

				// アニメーションの後へ
				if (0 != item.m_percent) {
					// A percent over 100 places the point beyond the target.
					p = item.m_percent / 100f;
				}

				if (islocal) {
					path [i] = PathObject.transform.localPosition + pathObjectDifferenceVector * p; 
				} else {
					path [i] = PathObject.transform.position + pathObjectDifferenceVector * p; 
				}
				i++;
			}

			iTween.MoveTo (PathObject, iTween.Hash (
				"path", path,
				"time", (float)this.m_motionTime,
				"easetype", iTween.EaseType.linear,
				"islocal", islocal
			));
		}


		// ガードアニメーション用　DataPathManagerからはデータ見ない
		public void PlayGuardPath(Vector3 target)
		{
			// A straight world-space move to target over m_motionTime, with no percentage path.
			iTween.MoveTo (PathObject, iTween.Hash (
				"position", target,
				"time", (float)this.m_motionTime,
				"easetype", iTween.EaseType.linear,
				"islocal", false
			));
		}

        public override void SetIdleMotion(eUNITMOTION motion)
        {
            base.SetIdleMotion(motion);
            // The face changes immediately when the idle motion is set, not only when idle starts
            // playing.
            ChangeFace(motion);
        }

        // 待ち状態にする
        private void PlayIdle(float cftime = 0.25f)
        {
            string motionName = MotionName(NowCategory, this.m_idle);
            PlayIdleAnimation(motionName, this.m_idle, cftime);
            ChangeFace(this.m_idle);
        }

		public override void Idle()
		{
            PlayIdle(0.25f);
            // MOTION_MAX marks that no regular motion is current after returning to idle.
            this.m_motion = eUNITMOTION.MOTION_MAX;
            this.m_isplaying = false;
		}

        public void InstantPlayIdle()
        {
            // Same as Idle but with a zero cross-fade, so the idle pose appears at once.
            PlayIdle(0f);
            this.m_motion = eUNITMOTION.MOTION_MAX;
            this.m_isplaying = false;
        }
        
        /// <summary>
        /// The clip plays on the given Animation, but ChangeFace still edits this unit's own "Face"
        /// object.
        /// </summary>
        public void CloneAnimationPlay(Animation cloneAnim, eUNITMOTION motionid)
        {
            string motionName = MotionName(NowCategory, motionid);
            ChangeFace(motionid);
            cloneAnim.CrossFade(motionName, 0.25f);
        }
	}
}
