/*
 * Loads scenario master data and every asset the requested scenarios reference, then steps through
 * one scenario's pages. Setup must run first: it stores the loader, receives all scenarios keyed
 * by id, creates the caches and a StandbyEffectRoot under the given parent, and then loads the
 * assets. For each page it loads the characters, background, screen effect and voice, skipping id
 * 0 and ids already cached. Reset picks a scenario and rewinds to page 0, after which Pop hands
 * out pages in order until IsDone. Character lookups are forwarded to ScenarioCharacter.
 */
using Assets.Scripts.Managers.AssetBundleFeature;using AssetBundlePathManager=Assets.Scripts.Managers.AssetBundleFeature.AssetBundlePathManager;using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;


/// <summary>
/// シナリオスクリプトの再生を管理する
/// 再生に関わる情報の読みこみなども一任する
/// </summary>
public class ScenarioPlayer
{
	GameObject standbyEffectRoot;

	/** 再生するシナリオのリスト */
	Dictionary<ushort, List<LANRIVEX.Tables.Scenario>> playScenarioDatas;
	/** キャラクター管理 */
	ScenarioCharacter		character;

	/** 背景情報データ */
	public Dictionary<uint, Sprite> backgrounds { get; private set; }
	/** 特殊演出情報データ */
	public Dictionary<byte, ScenarioEffectController> screenEffects { get; private set; }

	/** 音声情報データ */
	public Dictionary<ushort, AudioClip> voices { get; private set; }

	/** 現在再生しているシナリオID */
	ushort nowPlayingScenarioId;
	/** 再生しているページ番号 */
	int nowIndex;


	/** シナリオ用データ読み込み担当 */
	DataloadManager.ScenarioDataLoader dataLoader;


	/**
	 * シナリオデータ管理のセットアップ
	 */
	public IEnumerator Setup(DataloadManager.ScenarioDataLoader dataLoader, GameObject parent, List<ushort> playScenarioIds)
	{
		// The loader is kept for the asset loads below and is also handed to ScenarioCharacter, so
		// both use the same source.
		this.dataLoader = dataLoader;
		//マスターデータの読み込み
		yield return G.dataloadManager.StartCoroutine(this.dataLoader.LoadScenarioData((Dictionary<ushort, List<LANRIVEX.Tables.Scenario>> scenarios)=>{
			// マスターデータを取得
			playScenarioDatas = scenarios;
		}));
		nowIndex = 0;

		character = new ScenarioCharacter(this.dataLoader);
		//データを格納するDictionaryの初期化
		backgrounds			= new Dictionary<uint, Sprite>();
		screenEffects		= new Dictionary<byte, ScenarioEffectController>();
		voices				= new Dictionary<ushort, AudioClip>();
				
		//依存データのロード
		standbyEffectRoot = new GameObject("StandbyEffectRoot");
		// Idle effects are parked under this object, so it must exist before LoadSprites creates
		// any ScenarioEffectController.
		standbyEffectRoot.transform.SetParentAndReset(parent.transform);
		yield return G.dataloadManager.StartCoroutine(LoadSprites(playScenarioIds));
	}


	/**
	 * 再生情報のリセット
	 */
	public void Reset(ushort scenarioId)
	{
		nowPlayingScenarioId = scenarioId;
		// nowIndex holds the index of the next page Pop returns, so 0 restarts the scenario from
		// its first page.
		nowIndex = 0;
	}


	/**
	 * データのポップ
	 */
	public LANRIVEX.Tables.Scenario Pop()
	{
		if (!IsDone)
		{
			// Reset must have selected an id present in the master data; an unknown id makes the
			// dictionary indexer throw KeyNotFoundException here and in IsDone.
			var param = playScenarioDatas[nowPlayingScenarioId][nowIndex];
			nowIndex++;
			return param;
		}
		return null;
	}

	/**
	 * 再生終了したかどうか
	 */
	public bool IsDone
	{
		// For a scenario with 3 pages, Pop returns indices 0, 1 and 2, after which nowIndex is 3
		// and this turns true; an empty page list counts as done at once.
		get { return (playScenarioDatas[nowPlayingScenarioId].Count <= nowIndex); }
	}

	/**
	 * キャラクタースプライトとオフセットを取得する
	 */
	public void GetCharacterSpriteSet(uint id, out Sprite body, out Vector2 faceOffset, out Sprite face)
	{
		character.GetCharacterSpriteSet(id, out body, out faceOffset, out face);
	}


	/**
	 * キャラクター演出オブジェクトを取得する
	 */
	public ScenarioEffectController GetCharacterEffect(byte id)
	{
		return character.GetCharacterEffect(id);
	}


	#region Internal Seriezes
	
	protected IEnumerator LoadSprites(List<ushort> playScenarioIds)
	{			
		DataloadManager loader = G.dataloadManager;		
		
		//再生する可能性のあるシナリオファイルからオブジェクトの識別コードを識別する
		foreach (var scenarioId in playScenarioIds)
		{
			// Every page of each requested scenario is preloaded before playback; an id missing
			// from the master data throws here.
			foreach (var data in playScenarioDatas[scenarioId])
			{
				//キャラクター識別コードの解析
				yield return loader.StartCoroutine(LoadCommandData(loader, data));
			}
		}
	}


	/**
	 * コマンドデータをロード
	 */
	public IEnumerator LoadCommandData(MonoBehaviour loader, LANRIVEX.Tables.Scenario data)
	{
		yield return loader.StartCoroutine(character.LoadCharacterData(standbyEffectRoot, data));
		yield return loader.StartCoroutine(LoadBGSprite(data.background_id));
		yield return loader.StartCoroutine(LoadScreenEffect(data.effect_code));
		yield return loader.StartCoroutine(LoadVoice(data.voice_id));
	}



	/**
	 * 背景画像をロード
	 * KeyがすでにDictionaryに格納されているかどうかによってロードするかを決定する
	 */
	IEnumerator LoadBGSprite(ushort id)
	{
		// Id 0 marks a page without a background.
		if (id == 0) yield break;
		DataloadManager loader = G.dataloadManager;
		if (!backgrounds.ContainsKey(id))
		{
			yield return loader.StartCoroutine(LoadBackGround(id, (Sprite texture2D)=>{
				backgrounds.Add(id, texture2D);
			}));
		}
	}


	/**
	 * 演出をロード
	 * KeyがすでにDictionaryに格納されているかどうかによってロードするかを決定する
	 */
	IEnumerator LoadScreenEffect(byte id)
	{
		if (id == 0) yield break;
		DataloadManager loader = G.dataloadManager;
		if (!screenEffects.ContainsKey(id))
		{
			yield return loader.StartCoroutine(LoadScenarioEffectObject(dataLoader, LANRIVEX.Tables.ScenarioEffect.eEFFECT_TYPE.SCREEN, id, (LANRIVEX.Tables.ScenarioEffect data, GameObject effectObject)=>{
				screenEffects.Add(id, new ScenarioEffectController(standbyEffectRoot, data, effectObject));
			}));
		}
	}

	/**
	 * ボイスをロード
	 * KeyがすでにDictionaryに格納されているかどうかによってロードするかを決定する
	 */
	IEnumerator LoadVoice(ushort id)
	{
		if (id == 0) yield break;
		DataloadManager loader = G.dataloadManager;
		if (!voices.ContainsKey(id))
		{
			yield return loader.StartCoroutine(LoadScenarioVoice(id, (AudioClip voiceObject)=>{
				voices.Add(id, voiceObject);
			}));
		}
	}

	/**
	 * 背景（プレハブ）をロードする
	 */
	IEnumerator LoadBackGround(ushort id, System.Action<Sprite> onComplete)
	{
		DataloadManager loader = G.dataloadManager;
		yield return loader.StartCoroutine(dataLoader.LoadAsSpriteAsset(DataPathManager.ScenarioBackGroundPrefabPath(id), onComplete));
	}


	/**
	 * 演出（プレハブ）をロードする
	 */
	public static IEnumerator LoadScenarioEffectObject(DataloadManager.ScenarioDataLoader dataLoader, LANRIVEX.Tables.ScenarioEffect.eEFFECT_TYPE type, byte id, System.Action<LANRIVEX.Tables.ScenarioEffect, GameObject> onComplete)
	{
		// Static so that ScenarioCharacter can load character effects with the same lookup; the
		// master record found by type and id is passed to onComplete together with the loaded
		// object.
		var data = LANRIVEX.Tables.ScenarioEffect.Get(type, id);
		DataloadManager loader = G.dataloadManager;
		yield return loader.StartCoroutine(dataLoader.LoadAsGameObjectAsset(data.effect_path, (GameObject gameObject)=>{
			onComplete(data, gameObject);
		}));
	}


	/**
	 * ボイス（プレハブ）をロードする
	 */
	IEnumerator LoadScenarioVoice(ushort id, System.Action<AudioClip> onComplete)
	{
		DataloadManager loader = G.dataloadManager;

		yield return loader.StartCoroutine(dataLoader.LoadAsAudioClipAsset(DataPathManager.ScenarioVoicePrefabPath(id), onComplete));
	}

	#endregion
}
