using System;
using System.Collections;
using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// The object the game scene starts from: it keeps the UI root and the main camera group,
/// creates the task scheduler and drives it every frame.
/// </summary>
public class GameMainObject : MonoBehaviour
{
	static GameMainObject s_instance;

	public UIManager m_UIManager;
	public GameObject MainCameraGroup;

	public static GameMainObject GetInstance()
	{
		return s_instance;
	}

	/// <summary>LoadCommonの処理数(進捗表示用)</summary>
	public int LoadCommonActionCoun { get { return s_commonLoads.Length; } }

	/// <summary>共有マスターデータの読み込み(1つごとに進捗を進める)</summary>
	static readonly Action[] s_commonLoads =
	{
		() => { G.stringsParamHolder = new ParamHolder<uint>(); G.stringsParamHolder.LoadFromCSV("strings_jp"); },
		() => { var words = new ParamHolder<uint>(); words.LoadFromCSV("ngwordchatdata"); G.chatDirtyWordManager = new DirtyWordManager(); G.chatDirtyWordManager.Initialize(words); },
		() => { var words = new ParamHolder<uint>(); words.LoadFromCSV("ngwordnamingdata"); G.namingDirtyWordManager = new DirtyWordManager(); G.namingDirtyWordManager.Initialize(words); },
		() => { G.configParamHolder = new ParamHolder<uint>(); G.configParamHolder.LoadFromCSV(new System.Collections.Generic.List<string> { "config", "configparam" }); },
		() => { G.userBaseDataHolder = UserBaseData.LoadFromCsv(); },
		() => { G.playerBase = new PlayerBase(); },
		() => { G.stageDataHolder = StageData.LoadFromCSV(); },
		() => { G.areaParamHolder = AreaData.LoadFromCsv(); },
		() => { G.arenaDataHolder = ArenaData.LoadFromCSV(); G.arenaRankDataHolder = ArenaRankData.LoadFromCsv(); },
		() => { G.missionDataHolder = Mission.LoadFromCsv(); },
		() => { G.scenarioDataHolder = Scenario.LoadFromCsv(); },
		() => { G.scenarioTimingDataHolder = ScenarioTiming.LoadFromCsv(); },
		() => { G.scenarioEffectDataHolder = ScenarioEffect.MakeTable(); },
		() => { G.etcItemDataParamHolder = EtcItemData.LoadFromCsv(); },
		() => { G.itemExpDataHolder = new MasterDataHolder<ItemExpData>(); G.itemExpDataHolder.Load(ItemExpData.FileName); },
		() => { G.clearItemDropDataHolder = ItemDrop.LoadFromCsv("clearitemdrop"); G.regionItemDropDataHolder = ItemDrop.LoadFromCsv("regionitemdrop"); },
		() => { G.jewelDropDataHolder = JewelDrop.LoadFromCsv(); },
		() => { G.itemParamHolder = new ParamHolder<uint>(); G.itemParamHolder.LoadFromCSV("itemdata"); },
		() => { G.skillParamHolder = new ParamHolder<ushort>(); G.skillParamHolder.LoadFromCSV("skill"); },
		() => { G.npcAiParamHolder = new ParamHolder<byte>(); G.npcAiParamHolder.LoadFromCSV("npcai"); },
		() => { G.evolvePatternDataParamHolder = new ParamHolder<uint>(); G.evolvePatternDataParamHolder.LoadFromCSV("evolvepatterndata"); },
		() => { G.skillLevelupProbabilityDataHolder = SkillLevelUpProbability.LoadFromCsv(); },
		() => { G.skillEffectPlayerHolder = SkillEffectPlayer.LoadFromCsv(); },
		() => { G.jewelItemParamHolder = new ParamHolder<ushort>(); G.jewelItemParamHolder.LoadFromCSV("jewelitem"); },
		() => { G.jewelInfoList = JewelTypeListHolder.LoadFromCsv(); },
		() => { G.jewelEnhancementDataHolder = new MasterDataHolder<JewelEnhancementData>(); G.jewelEnhancementDataHolder.Load(JewelEnhancementData.FileName); },
	};

	void Awake()
	{
		s_instance = this;
		if (G.g_uiCamera == null)
		{
			G.g_uiCamera = new GameObject("UI Root");
			new GameObject("UICamera").AddComponent<Camera>().transform.SetParent(G.g_uiCamera.transform, false);
		}
		if (MainCameraGroup == null)
		{
			MainCameraGroup = new GameObject("MainCameraGroup");
			MainCameraGroup.transform.SetParent(transform, false);
			// The stage's camera (C.CAMERAGROUP_MAINCAMERA_PATH under the group).
			Transform mainCamera = new GameObject("MainCamera").AddComponent<Camera>().transform;
			mainCamera.SetParent(new GameObject("DistanceCorrector").transform, false);
			mainCamera.parent.SetParent(new GameObject("MainCameraPosition").transform, false);
			mainCamera.parent.parent.SetParent(MainCameraGroup.transform, false);
			// The point the camera looks at, which the lobby places.
			new GameObject("MainCameraTarget").transform.SetParent(MainCameraGroup.transform, false);
		}
		// The scene's audio object, its mixer set before it wakes.
		var audio = new GameObject("AudioManager");
		audio.SetActive(false);
		audio.AddComponent<AudioManager>().m_Mixer = Resources.Load<UnityEngine.Audio.AudioMixer>("AudioMixer");
		audio.SetActive(true);
		// The scene's art parameters (colours, shakes) that screens look up by the name ArtParams.
		if (GameObject.Find("ArtParams") == null) ((GameObject)Instantiate(Resources.Load("ArtParams"))).name = "ArtParams";
		// The built-in string table (the first common load), which the title's dialogs read before the common load.
		s_commonLoads[0]();
		m_UIManager = new UIManager();
		Registry.Initialize();
		WebRequestManager.Setup(gameObject);
		new LANRIVEX.Task.TaskScheduler();
	}

	void Update()
	{
		G.taskScheduler.Update();
	}

	void LateUpdate()
	{
		G.taskScheduler.LateUpdate();
		m_UIManager.LateUpdate();
		WebRequestManager.LateUpdate();
	}

	/// <summary>共有データのロード</summary>
	public IEnumerator LoadCommon(Action onAction)
	{
		G.CreateCachedObjectManager();
		// The area images every loading screen's stage progress shows, whichever task it moves between.
		yield return G.GetAssetBundleManager().LoadAssetBundle("level_icons.unity3d");
		// The feature guide's pages, which it loads at once wherever it opens (FeatureGuideComponent.LoadGuideTextures).
		yield return G.GetAssetBundleManager().LoadAssetBundle("guide_images.unity3d");
		// The item icons' empty slot and evolve materials, which the item, equipment and enhance screens show.
		yield return G.GetAssetBundleManager().LoadAssetBundle("item_icons.unity3d");
		foreach (Action load in s_commonLoads)
		{
			load();
			onAction();
			yield return null;
		}
	}

	/// <summary>チュートリアル共有データのロード</summary>
	public IEnumerator LoadTutoralCommon()
	{
		// A new account goes from the title straight to the tutorial battle, never through StartupBundleTask:
		// this loads what its DownloadProgress loads for a saved account (the startup bundle list, which
		// the gacha reads, its bundles not yet cached, then the same master data: items, skills, strings).
		yield return G.dataloadManager.LoadStartupBundleList();
		var bundles = new System.Collections.Generic.List<string>();
		yield return G.GetAssetBundleManager().ListupDownloadNecessaryAssetBundles(G.dataloadManager.StartupBundleNames, bundles);
		foreach (string bundle in bundles) yield return G.GetAssetBundleManager().DownloadAssetBundle(bundle);
		yield return LoadCommon(() => { });
	}

	/// <summary>共有データの解放</summary>
	public void UnloadCommon()
	{
		if (G.cachedObjectManager != null)
		{
			G.cachedObjectManager.DestroyAllObject();
		}
	}
}
