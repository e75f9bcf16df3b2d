/*
 * Loads and caches the sprites and effects that a scenario's pages use, then serves them by id.
 * LoadCharacterData takes a page's left, center and right slots in turn. Each loader skips id 0
 * and any key already cached, so a character repeated across pages loads once. Bodies are cached
 * under a key built from the first two parsed id elements, together with a face offset read from a
 * text asset at the same path. Faces are cached under the full id, and effects as
 * ScenarioEffectController objects under the standby root. The getters only read these caches and
 * return null or zero for anything not loaded.
 */
using Assets.Scripts.Managers.AssetBundleFeature;using AssetBundlePathManager=Assets.Scripts.Managers.AssetBundleFeature.AssetBundlePathManager;using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;


/// <summary>
/// シナリオ用キャラクターの立ち絵にかかわる管理を一任するコントローラ
/// </summary>
public class ScenarioCharacter
{
	/// <summary>
	/// Pairs a body sprite with the offset parsed from the text asset stored beside it.
	/// </summary>
	class CharaData
	{
		public Sprite BodySprite = null;
		public Vector2 FaceOffset = Vector2.zero;
	}


	/** シナリオ用データ読み込み担当 */
	DataloadManager.ScenarioDataLoader dataLoader;


	/**
	 * コンストラクタ
	 */
	public ScenarioCharacter(DataloadManager.ScenarioDataLoader dataLoader)
	{
		// 格納用Dictionaryの生成
		this.dataLoader = dataLoader;
		this.characterBodys		= new Dictionary<uint, CharaData>();
		this.characterFaces		= new Dictionary<uint, Sprite>();
		this.characterEffects	= new Dictionary<byte, ScenarioEffectController>();
	}


	/** キャラクター立ち絵データ */
	Dictionary<uint, CharaData> characterBodys { get; set; }
	/** キャラクター顔データ */
	Dictionary<uint, Sprite> characterFaces { get; set; }
	/** キャラクター演出データ */
	Dictionary<byte, ScenarioEffectController> characterEffects { get; set; }
	

	/**
	 * キャラクターに必要なSpriteのセットを取得
	 */
	public void GetCharacterSpriteSet(uint id, out Sprite body, out Vector2 faceOffset, out Sprite face)
	{
		body = null;
		face = null;
		faceOffset = Vector2.zero;
		// Id 0 means an empty slot; the out values stay null and zero.
		if (id == 0) return;
		// The body lookup uses the derived key but the face lookup uses the full id, so ids that
		// differ only past the first two elements share one body and keep separate faces.
		uint bodyKey = CharacterBodyKeyId(id);
		if (characterBodys.ContainsKey(bodyKey))
		{
			var data = characterBodys[bodyKey];
			body = data.BodySprite;
			faceOffset = data.FaceOffset;
		}
		if (characterFaces.ContainsKey(id)) face = characterFaces[id];
	}

	/**
	 * キャラクターの演出オブジェクトを取得
	 */
	public ScenarioEffectController GetCharacterEffect(byte id)
	{
		if (characterEffects.ContainsKey(id))
		{
			return characterEffects[id];
		}
		return null;
	}



	#region seriezes


	/**
	 * キャラクターデータをロード
	 */
	public IEnumerator LoadCharacterData(GameObject standbyEffectRoot, LANRIVEX.Tables.Scenario data)
	{
		DataloadManager loader = G.dataloadManager;
		yield return loader.StartCoroutine(LoadCharacterSprite(data.left.char_id));
		yield return loader.StartCoroutine(LoadCharacterSprite(data.center.char_id));
		yield return loader.StartCoroutine(LoadCharacterSprite(data.right.char_id));
		yield return loader.StartCoroutine(LoadCharacterEffect(standbyEffectRoot, data.left.char_effect));
		yield return loader.StartCoroutine(LoadCharacterEffect(standbyEffectRoot, data.center.char_effect));
		yield return loader.StartCoroutine(LoadCharacterEffect(standbyEffectRoot, data.right.char_effect));
	}
		
	
	/**
	 * キャラクタースプライト画像または演出オブジェクトをロード
	 * KeyがすでにDictionaryに格納されているかどうかによってロードするかを決定する
	 */	
	public IEnumerator LoadCharacterSprite(uint id)
	{
		if (id == 0) yield break;
		string folderPath = DataPathManager.ScenarioCharacterPrefabFolderPath(id);
		DataloadManager loader = G.dataloadManager;
		uint bodyKey = CharacterBodyKeyId(id);
		if (!characterBodys.ContainsKey(bodyKey))
		{
			CharaData data = new CharaData();
			string bodyPath = folderPath + ScenarioCharacterBodyPrefabName(id);
			// The sprite and the text asset are both loaded from the same body path. The entry is
			// added only after both loads, with a zero offset when no text asset is returned.
			yield return loader.StartCoroutine(dataLoader.LoadAsSpriteAsset(bodyPath, (Sprite sprite)=>{
				data.BodySprite = sprite;
			}));
			yield return loader.StartCoroutine(dataLoader.LoadAsTextAsset(bodyPath, (TextAsset textAsset)=>{
				if (textAsset != null)
				{
					data.FaceOffset = AnalysisFaceOffset(textAsset.text);
				}
			}));
			characterBodys.Add(bodyKey, data);
		}
		if (!characterFaces.ContainsKey(id))
		{
			yield return loader.StartCoroutine(dataLoader.LoadAsSpriteAsset(folderPath + ScenarioCharacterFacePrefabName(id), (Sprite sprite)=>{
				characterFaces.Add(id, sprite);
			}));
		}
	}


	/**
	 * キャラクター顔オフセット情報からデータを抽出する
	 */
	public static Vector2 AnalysisFaceOffset(string faceOffsetText)
	{
		// Takes the first line that does not start with // and has at least three comma fields;
		// the first field is ignored, so "x,12,34" gives (12, -34). Text with no such line gives
		// Vector2.zero, and a non-numeric field makes float.Parse throw.
		string[] lines = faceOffsetText.Split(new char[]{'\n'});
		foreach (var line in lines)
		{
			if (line.IndexOf("//") == 0) continue;
			string[] splitLine = line.Split(new char[]{','});
			if (splitLine.Length < 3) continue;

			float offsetX = float.Parse(splitLine[1]);
			float offsetY = -float.Parse(splitLine[2]); //Y軸は上下反転して格納されている
			return new Vector2(offsetX, offsetY);
		}
		return Vector2.zero;
	}

	/**
	 * キャラクター演出をロード
	 */
	IEnumerator LoadCharacterEffect(GameObject standbyEffectRoot, byte id)
	{
		if (id == 0) yield break;
		DataloadManager loader = G.dataloadManager;
		if (!characterEffects.ContainsKey(id))
		{
			yield return loader.StartCoroutine(ScenarioPlayer.LoadScenarioEffectObject(dataLoader, LANRIVEX.Tables.ScenarioEffect.eEFFECT_TYPE.CHARACTER, id, (LANRIVEX.Tables.ScenarioEffect data, GameObject effectObject)=>{
				characterEffects.Add(id, new ScenarioEffectController(standbyEffectRoot, data, effectObject));
			}));
		}
	}
	#endregion


	/** キャラIDから立ち絵プレハブ名を取得 */
	string ScenarioCharacterBodyPrefabName(uint id)
	{
		return NyIDParser.ScenarioCharacterBodyIdString(id);
	}


	/** キャラIDから顔差分プレハブ名を取得 */
	string ScenarioCharacterFacePrefabName(uint id)
	{
		return NyIDParser.ScenarioCharacterFaceIdString(id);
	}


	/** キャラIDから立ち絵データ管理のキーを取得 */
	uint CharacterBodyKeyId(uint id)
	{
		ushort[] idParam = NyIDParser.ToUshortElementsForUint(id, NyIDParser.Type._32767_31_15);
		// Example: parsed elements 12 and 3 give the key 12 * 100 + 3 = 1203.
		return (idParam[0] * 100u) + idParam[1];
	}
}
