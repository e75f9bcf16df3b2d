/*
 * Merges the skinned mesh parts of an avatar into one SkinnedMeshRenderer on the base model. Bones
 * and bind poses come first from the base renderer named "Dummy". Each other base renderer is then
 * matched by name to a renderer in the parts. The match supplies materials, textures, submeshes
 * and bone weights, remapped to the combined bone order through a name-to-index table. The
 * combined mesh gets either one packed texture atlas with remapped UVs or one copied material per
 * source material, and the static placeholder texture fills any material without a main texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public static class AvatarGenerator
{
	/// <summary>
	/// Maps each of the four bone indices from the part's own bone array to the combined bone list
	/// by bone name. Weights are kept. For example, if meshBones[3].name is "Arm" and
	/// boneHash["Arm"] is 7, a boneIndex0 of 3 becomes 7. Every referenced bone name must already
	/// be in boneHash, because unboxing a missing entry's null to int throws.
	/// </summary>
	private static BoneWeight recalculateIndexes(BoneWeight bw, Hashtable boneHash, Transform[] meshBones)
	{
		BoneWeight b = bw;
		b.boneIndex0 = (int)boneHash[meshBones[bw.boneIndex0].name];
		b.boneIndex1 = (int)boneHash[meshBones[bw.boneIndex1].name];
		b.boneIndex2 = (int)boneHash[meshBones[bw.boneIndex2].name];
		b.boneIndex3 = (int)boneHash[meshBones[bw.boneIndex3].name];
		return b;
	}

	/// <summary>
	/// Placeholder texture given to materials that have no main texture, and packed into the atlas
	/// with the others.
	/// </summary>
	private static Texture2D dummytex;

	/// <summary>
	/// Not a Unity lifecycle call on this static class; Generate calls it so the placeholder is
	/// loaded once and then reused.
	/// </summary>
	private static void Start()
	{
		if (dummytex == null)
		{
			dummytex = (Texture2D)Resources.Load("dummy/dummytex");
		}
	}

	/// <summary>
	/// Same as the three-argument form with packTexture false, which keeps one material per source
	/// material.
	/// </summary>
	public static void Generate(ref GameObject baseModel, GameObject[] partsModels)
	{
		Generate(ref baseModel, partsModels, false);
	}

	public static void Generate(ref GameObject baseModel, GameObject[] partsModels, bool packTexture)
	{
		Start();

		float startTime = Time.realtimeSinceStartup;

		List<CombineInstance> meshs = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();
		List<BoneWeight> meshBoneweights = new List<BoneWeight>();
		List<Matrix4x4> bindposes = new List<Matrix4x4>();
		List<Texture2D> textures = new List<Texture2D>();
		List<int> vertexCounts = new List<int>();
		List<String> meshNames = new List<String>();
		// Bone name to index into bones and bindposes, which stay parallel: each new name adds one
		// entry to both lists and takes the next boneCount value.
		Hashtable boneHash = new Hashtable();
		int boneCount = 0;
		
		// bone list
		SkinnedMeshRenderer [] blend = baseModel.GetComponentsInChildren<SkinnedMeshRenderer>();
		// Only the first renderer named "Dummy" seeds the bone list; the break stops the scan
		// there.
		foreach (SkinnedMeshRenderer smr in blend)
		{
			if (smr.name == "Dummy")
			{
				for (int j = 0; j < smr.bones.Length; j++)
				{
					if (!boneHash.ContainsKey(smr.bones[j].name))
					{
						bones.Add(smr.bones[j]);
						boneHash.Add(smr.bones[j].name, boneCount);
						boneCount++;
						// The bind pose is the bone's current world-to-local matrix times the base
						// root's local-to-world matrix.
						bindposes.Add(smr.bones[j].worldToLocalMatrix * baseModel.transform.localToWorldMatrix);
					}
				}
				break;
			}
		}

		{
			// A second pass over a fresh renderer array: "Dummy" objects are removed, and every
			// other base renderer is replaced by data from the part renderer that carries the same
			// name.
			SkinnedMeshRenderer [] a = baseModel.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer smr in a)
			{
				if (smr.name == "Dummy")
				{
					UnityEngine.Object.Destroy(smr.gameObject);
				}
				else
				{

					// Set once a part supplied this renderer's data, so the loop over parts stops
					// after the first match.
					bool isCulc = false;

					foreach (GameObject parts in partsModels)
					{
						if (parts == null) { continue; }

						SkinnedMeshRenderer [] b = parts.GetComponentsInChildren<SkinnedMeshRenderer>();
						foreach (SkinnedMeshRenderer ssmr in b)
						{
							if (ssmr.sharedMesh == null)
							{
								continue;
							}

							if (ssmr.name == "Dummy")
							{
								ssmr.GetComponent<Renderer> ().enabled = false;
							}
							else
							{
								// name check
								if (smr.name == ssmr.name)
								{
									// mat
									foreach (Material material in ssmr.materials)
									{
										Material newMat = material;
										if (newMat == null)
										{
											// A missing material is replaced with a new one using
											// the built-in "Diffuse" shader, so the materials and
											// textures lists keep one entry per source material
											// slot.
											newMat = new Material(Shader.Find("Diffuse"));
										}

										if (newMat.mainTexture != null)
										{
											// textures is filled in the same order as materials,
											// so PackTextures returns its rects in that order.
											textures.Add(newMat.mainTexture as Texture2D);
										}
										else
										{
											newMat.mainTexture = dummytex;
											newMat.mainTextureOffset = new Vector2(0, 0);
											newMat.mainTextureScale = new Vector2(1, 1);
											textures.Add(newMat.mainTexture as Texture2D);
										}
										materials.Add(newMat);
										// meshNames runs parallel to materials and later names
										// each copied material after its base renderer.
										meshNames.Add(smr.name);
									}
									ssmr.enabled = false;

									// mesh and transform matrix
									for (int i = 0; i < ssmr.sharedMesh.subMeshCount; ++i)
									{
										CombineInstance ci = new CombineInstance();
										ci.mesh = ssmr.sharedMesh;
										ci.mesh.Optimize();
										ci.subMeshIndex = i;
										ci.transform = ssmr.transform.localToWorldMatrix;

										vertexCounts.Add(ci.mesh.vertexCount);
										meshs.Add(ci);
									}

									// bone list
									for (int j = 0; j < smr.bones.Length; j++)
									{
										if (!boneHash.ContainsKey(smr.bones[j].name))
										{
											bones.Add(smr.bones[j]);
											boneHash.Add(smr.bones[j].name, boneCount);
											boneCount++;
											bindposes.Add(smr.bones[j].worldToLocalMatrix * baseModel.transform.localToWorldMatrix);
										}
									}

									// bounesweights list
									var boneIndex = ssmr.bones;
									for (int i = 0; i < ssmr.sharedMesh.subMeshCount; ++i)
									{
										foreach (var boneWeight in ssmr.sharedMesh.boneWeights)
										{
											meshBoneweights.Add(recalculateIndexes(boneWeight, boneHash, boneIndex));
										}
									}
									isCulc = true;
									break;
								}
							}
						}
						// After a part has been scanned, the base renderer's object is queued for
						// destruction (Unity's Destroy is deferred), so the arrays from
						// GetComponentsInChildren stay usable.
						UnityEngine.Object.Destroy(smr.gameObject);
						if (isCulc == true)
						{
							break;
						}
					}
				}
			}
		}


		{
			// The renderer stays disabled until the mesh, bones, weights and bind poses are all
			// assigned.
			SkinnedMeshRenderer newblend = baseModel.AddComponent<SkinnedMeshRenderer>();
			newblend.quality = SkinQuality.Bone2;
			newblend.sharedMesh = new Mesh();
			newblend.enabled = false;
			newblend.sharedMesh.name = "CombinedMesh";
			// With packTexture, all submeshes merge into one to match the single atlas material;
			// otherwise each instance stays its own submesh, in list order.
			newblend.sharedMesh.CombineMeshes(meshs.ToArray(), packTexture, true);

			if (packTexture)
			{
				Texture2D combinedTex = new Texture2D(1024, 1024);
				// Padding is 0 and the atlas is at most 1024 pixels wide; each returned rect gives
				// one texture's place in 0..1 UV space, indexed like textures.
				Rect [] rects = combinedTex.PackTextures(textures.ToArray(), 0, 1024, false);

				Vector2 [] uvs = newblend.sharedMesh.uv;
				Vector2 [] newuvs = new Vector2[uvs.Length];

				int texeffcount = 0;
				int vertexCount = 0;
				// Walks the combined vertices in runs of vertexCounts, and texeffcount picks the
				// rect. With counts [100, 50], vertices 0 to 99 use rects[0]; at i = 100,
				// vertexCount becomes 100 and texeffcount becomes 1. A UV x of 0.5 in a rect
				// spanning 0.5 to 1.0 maps to 0.75.
				for (int i = 0; i < newuvs.Length; i++)
				{
					if (i >= vertexCounts[texeffcount] + vertexCount)
					{
						vertexCount += vertexCounts[texeffcount];
						texeffcount++;
					}
					newuvs[i].x = Mathf.Lerp(rects[texeffcount].xMin, rects[texeffcount].xMax, uvs[i].x);
					newuvs[i].y = Mathf.Lerp(rects[texeffcount].yMin, rects[texeffcount].yMax, uvs[i].y);
				}

				Material[] mats = new Material [1];
				mats [0] = new Material(Shader.Find("Aiming/CharacterWeapon"));
				mats [0].mainTexture = combinedTex;

				newblend.sharedMesh.uv = newuvs;
				newblend.sharedMesh.uv2 = newuvs;
				newblend.materials = mats;
			}
			else
			{
				// mat
				Material [] mats = new Material [materials.Count];
				for (int i = 0; i < materials.Count; i++)
				{
					// Each material is copied, named after its part, and switched to the shared
					// character shader, with its main texture carried over.
					mats [i] = new Material(materials [i]);
					mats [i].name = meshNames [i];
					mats [i].shader = Shader.Find("Aiming/CharacterWeapon");
					mats [i].mainTexture = materials [i].mainTexture;
				}
				newblend.materials = mats;
			}

			// bones and bindposes are assigned from the same parallel lists, so bone i pairs with
			// bind pose i and with the weights remapped to index i.
			newblend.bones = bones.ToArray();
			newblend.sharedMesh.boneWeights = meshBoneweights.ToArray();
			newblend.sharedMesh.bindposes = bindposes.ToArray();
			newblend.sharedMesh.RecalculateNormals();
			newblend.sharedMesh.RecalculateBounds();
			newblend.sharedMesh.Optimize();
			newblend.enabled = true;
			TriLogger.Log("Generating character took: "+(Time.realtimeSinceStartup - startTime)*1000+" ms");

			meshs.Clear();
			materials.Clear();
			bones.Clear();
			meshBoneweights.Clear();
			bindposes.Clear();
			textures.Clear();
			vertexCounts.Clear();
			meshNames.Clear();
		}
	}
}
