/*
 * Drives the talk-scene UI for scenario playback. LoadData must finish before Play: it creates the
 * panel with its ScenarioComponent, picks the tutorial or talk-scene data loader by mode and runs
 * ScenarioPlayer setup. Play then starts a coroutine that hands each page popped from the player
 * to the component and waits for the component to finish it. IsDone turns false when that
 * coroutine starts, and true when the pages run out or a quit was requested.
 */
using Assets.Scripts.Managers.AssetBundleFeature;
using AssetBundlePathManager = Assets.Scripts.Managers.AssetBundleFeature.AssetBundlePathManager;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// シナリオ用オブジェクトの表示を管理
/// </summary>
public class ScenarioController
{

	public enum MODE
	{
		NORMAL = 0,				///< 通常モード
		TUTORIAL_BATTLE = 1,	///< チュートリアルバトル用モード
	}



	UIManager uiManager;
	ScenarioComponent scenarioComponent;

	/** 再生終了フラグ、再生スクリプトが終了しているかどうかで取得する */
	public bool IsDone { get; private set; }

	bool forceQuit;

	ScenarioPlayer	player = new ScenarioPlayer();

	private MODE mode;


	/**
	 * コンストラクタ
	 */
	public ScenarioController(MODE mode)
	{
		this.mode = mode;
	}

	/** このモジュールが必要とするAssetBundle名を登録する。 */
	public List<string> GetRequiredBundles()
	{
		var bundles = new List<string> ();

		// TUTORIAL_BATTLE needs the tutorial bundle; every other mode needs the talk-scene bundle.
		if ( mode == MODE.TUTORIAL_BATTLE ) {
			bundles.Add (AssetBundlePathManager.GetBundleName.ObjectType.Tutorial ());
		} else {
			bundles.Add (AssetBundlePathManager.GetBundleName.ObjectType.TalkScene ());
		}

		return bundles;
	}


	/**
	 * シナリオコントローラの初期化
	 */
	public IEnumerator LoadData(List<ushort> playScenarios)
	{
		uiManager = new UIManager();
		var panelLoadId = uiManager.addPanel("UI/Common/Component/pre_Pnl_talkScene");
		scenarioComponent = uiManager.getTransform(panelLoadId).gameObject.AddComponent<ScenarioComponent>();
		
		DataloadManager.ScenarioDataLoader loader;
		if (mode == MODE.TUTORIAL_BATTLE)
		{
			loader = G.dataloadManager.TutorialDataLoader;
		}else
		{
			loader = G.dataloadManager.TalkSceneDataLoader;
		}

		scenarioComponent.SetBattleScenarioMode(mode == MODE.TUTORIAL_BATTLE);
		
		yield return scenarioComponent.StartCoroutine(player.Setup(loader,scenarioComponent.gameObject, playScenarios));
	}

	/**
	 * アンロード処理
	 */
	public void UnloadTaskData()
	{
		uiManager.cleanUp();
	}

	/**
	 * ウィンドウ表示
	 */
	public void ShowWindow(bool isShow)
	{
		scenarioComponent.gameObject.SetActive(isShow);
	}

	/**
	 * 再生は強制的に終了する
	 */
	public void RequestQuit()
	{
		// forceQuit is cleared when the next playback starts, so a skip only ends the current
		// playback.
		forceQuit = true;
	}

	/**
	 * 再生
	 */
	public void Play(ushort scenarioId)
	{
		// Runs on the data load manager rather than on the UI component, and returns at once;
		// callers poll IsDone to learn when playback ends.
		G.dataloadManager.StartCoroutine(PlayScenario(scenarioId));
	}

	
	/**
	 * フェードアウト演出シーケンス
	 */
	public IEnumerator FadeOut()
	{
		scenarioComponent.FadeOut();
		while (scenarioComponent.IsFading)
		{
			yield return null;
		}
	}

	/**
	 * フェードイン演出シーケンス
	 */
	public IEnumerator FadeIn()
	{
		scenarioComponent.FadeIn();
		while (scenarioComponent.IsFading)
		{
			yield return null;
		}
	}


	/**
	 * シナリオの再生シーケンス
	 */
	IEnumerator PlayScenario(ushort scenarioId)
	{
		IsDone = false;
		forceQuit = false;
				
		player.Reset(scenarioId);
		// forceQuit is checked only between pages, so a skip takes effect once the component
		// finishes the page it is showing.
		while (!player.IsDone && !forceQuit)
		{
			scenarioComponent.PlayScenario(player, player.Pop());
			while (!scenarioComponent.IsDone)
			{
				yield return null;
			}
		}
		IsDone = true;
	}
}
