using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Managers.AssetBundleFeature;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Utils;
using LANRIVEX.Model;
using UniRx;
using LANRIVEX.Api;

/// <summary>
/// ゲームのグローバルクラス
/// </summary>
public static class G
{
	public enum eTUTORIALFLAG : byte
	{
		NONE = 0,

		BATTLE,

		QUEST_TO_CHARACTER,

		AUTO_EQUIP,

		QUEST_TO_TRAINING,
	}

	/// <summary>
	/// WebViewで表示するURLの種別
	/// </summary>
	public enum eWebViewUrl : byte
	{
		/// <summary>
		/// テスト
		/// </summary>
		Test = 0,
		/// <summary>
		/// 本番
		/// </summary>
		Production,
	}

	public static class TutorialFlagControl
	{
		private const string flagName = "tutorial";

		public static bool IsVisited(eTUTORIALFLAG id)
		{
			int value = TerminalStorageParamator.Load(flagName, 0);
			return (value & (1 << (byte)id)) != 0;
		}

		public static void SetVisited(eTUTORIALFLAG id)
		{
			int value = TerminalStorageParamator.Load(flagName, 0) | (1 << (byte)id);
			TerminalStorageParamator.Save(flagName, value);
		}
	}

	public const string DEFAULT_API_SERVER = "api.game-portal.example:80";

	public static LANRIVEX.Task.TaskScheduler taskScheduler;
	public static LANRIVEX.Task.TaskScheduler.GameDateTime gameDateTime;
	public static int fps;

	// [AssetBundle化]: AssetBundleManagerをここに定義する理由
	//					AssetBundleManagerの管理を行う、上位クラスが存在しない為
	//					もし上位クラスを追加した場合、このコード定義は移動する可能性がある
	private static Assets.Scripts.Managers.AssetBundleFeature.AssetBundleManager m_assetBundleManager = null;

	// 定数とスキル関数のパラメータ
	public static ParamHolder<ushort> skillParamHolder;

	// アイテム・装備系
	static ItemParameterDataHolder itemParameterDataHolder = null;

	// その他パラメータ
	public static ParamHolder<uint> configParamHolder;
	public static ParamHolder<byte> npcAiParamHolder;

	// 経験値マスターデータ
	public static MasterDataHolder<ItemExpData> itemExpDataHolder;
	// ジェム強化マスターデータ
	public static MasterDataHolder<JewelEnhancementData> jewelEnhancementDataHolder;
	// スキルレベルアップテーブル用（アセットバンドル化に伴う措置）
	static MasterDataHolder<SkillLevelUpData> skillLevelUpDataHolder = null;

	// マスクデータ
	public static ParamHolder<uint> itemParamHolder;

	// ジェムアイテムマスターデータ
	public static ParamHolder<ushort> jewelItemParamHolder;
	// ジュエルデータ
	public static JewelTypeListHolder jewelInfoList;

	// エリアデータ（ダンジョン一覧）
	public static Dictionary<byte, AreaData> areaParamHolder;
	// ステージデータ（エリアごとのステージ一覧はAreaDataクラスで扱う）
	public static Dictionary<ushort, StageData> stageDataHolder;

	// アリーナデータ
	public static Dictionary<ushort, ArenaData> arenaDataHolder;
	public static List<ArenaRankData> arenaRankDataHolder;

	// ドロップ関連
	// ガチャ本体
	public static Dictionary<byte, List<JewelDrop>> jewelDropDataHolder;
	// ステージクリア
	public static Dictionary<byte, List<ItemDrop>> clearItemDropDataHolder;
	// エリア
	public static Dictionary<byte, List<ItemDrop>> regionItemDropDataHolder;

	public static Dictionary<byte, List<SkillLevelUpProbability>> skillLevelupProbabilityDataHolder;

	// ゲーム用の文字列参照近道
	public static ParamHolder<uint> stringsParamHolder;

	/// <summary>名前変更禁止ワードチェック</summary>
	public static DirtyWordManager namingDirtyWordManager;
	/// <summary>チャット禁止ワードチェック</summary>
	public static DirtyWordManager chatDirtyWordManager;
	
	// other_itemマスターデータ
	public static Dictionary<uint, EtcItemData> etcItemDataParamHolder;

	// 進化マスターデータ
	public static ParamHolder<uint> evolvePatternDataParamHolder;

	// user_baseマスターデータ(ランク毎の編成数)
	public static Dictionary<byte, UserBaseData> userBaseDataHolder;

	// playerPresetマスターデータ
	public static ParamHolder<byte> playerPresetDataHolder;

	// skill_effect_playerマスターデータ
	public static Dictionary<byte, Dictionary<byte, Dictionary<byte, SkillEffectPlayer>>> skillEffectPlayerHolder;

	public static Dictionary<ushort, List<Scenario>> scenarioDataHolder;

	public static Dictionary<ScenarioTiming.eCATEGORY, List<ScenarioTiming>> scenarioTimingDataHolder;

	public static Dictionary<ScenarioEffect.eEFFECT_TYPE, List<ScenarioEffect>> scenarioEffectDataHolder;

	public static Dictionary<ushort, Mission> missionDataHolder;

	public static Dictionary<byte, MissionProgress> missionProgressDataHolder;

	// api_errorマスター
	public static Dictionary<ApiErrorConfig.eSCREENID, List<ApiErrorConfig>> apiErrorConfigHolder;

	public static StageTaskBase g_stageTask = null;
	public static GameObject g_uiCamera = null;


	public static int applicationId = 0;
	public static string secret = "YOUR_GROWTHPUSH_SECRET";
	public static bool debug = true;	// Production:False : Dev:True
	public static GrowthPush.Environment environment = GrowthPush.Environment.Production;
	public static string senderId = "YOUR_SENDER_ID";

	#region お知らせ用URL関連

	public static eWebViewUrl currentWebViewDomain = eWebViewUrl.Production;

	public static readonly string URL_INGAME_QUERY_STRING = "?from=ingame";
	
	/// <summary>
	/// お知らせページのパス一覧
	/// </summary>
	public static Dictionary<string, string> WebViewPath = new Dictionary<string, string>
	{
		{ "information", "news/" + URL_INGAME_QUERY_STRING},//おしらせ
		{ "agreement", "serviceagreement/" + URL_INGAME_QUERY_STRING },//利用規約
		{ "legalissue", "legalissue/" + URL_INGAME_QUERY_STRING },//特定商取扱法に基づく表記
		{ "help", "help/" + URL_INGAME_QUERY_STRING },//ヘルプ
		{ "contactform", "contact-form/" + URL_INGAME_QUERY_STRING },//お問い合わせ
		{ "entryenquete", "entry-enquete/" + URL_INGAME_QUERY_STRING },//エントリーアンケート
		{ "arena", "arena/" + URL_INGAME_QUERY_STRING },//アリーナアンケート
	};

	/// <summary>ドメイン部</summary>
	public static Dictionary<eWebViewUrl, string> webViewUrl = new Dictionary<eWebViewUrl, string>
	{
		{eWebViewUrl.Test, "https://test.game-portal.example/"},
		{eWebViewUrl.Production, "https://game-portal.example/"},
	};
	
	public static string ENQUETE_URL = "https://game-portal.example/entry-enquete" + URL_INGAME_QUERY_STRING;

	#endregion

	#region DbgMenuで入力される変数

	/// <summary>
	/// api 接続先 host
	/// </summary>
	public static string dbgHost;

	/// <summary>
	/// api 接続先 port
	/// </summary>
	public static ushort dbgPort = 0;

	/// <summary>
	/// デバック用のuserID
	/// </summary>
	public static uint dbgUserID = 0;

	/// <summary>
	/// デバック用のmapID
	/// </summary>
	public static ushort dbgMapID = 0;

	/// <summary>
	/// svnのリビジョンナンバー
	/// </summary>
	public static string dbgGmsvGitHash = "----";

	/// <summary>
	/// セフィロスから取れるAssetBundle専用リビジョンナンバー
	/// </summary>
	public static string dbgWebPhpSvnVer = "----";

	/// <summary>
	/// Param系のリビジョン
	/// </summary>
	public static string dbgWebParamsSvnVer = "----";

	public static string dbgMapParamsSvnVer = "----";

	/// <summary>
	/// セフィロスから取れるAssetBundle専用リビジョンナンバー
	/// </summary>
	public static string dbgAssetBundleSvnVer = "----";

	/// <summary>
	/// セフィロスから取れるAssetRes専用リビジョンナンバー
	/// </summary>
	public static string dbgAssetResSvnVer = "Skip";

	/// <summary>
	/// デバック用に保持する、現在のPresetID
	/// </summary>
	public static byte dbgPresetID = 0;

	#endregion

	#region Property/static

	public static ReactiveProperty<List<CharacterInfoForEquipment>> rpCharactersEquipmentInfo = new ReactiveProperty<List<CharacterInfoForEquipment>>();

	#endregion

	#region Managers

	public static RestrictionFeatureModel RestrictionFeature = new RestrictionFeatureModel();
	public static PlayerBase playerBase = null;
	/// <summary> 合体アイテム素材ゲーム内データ </summary>
	public static ItemInventory ItemInventory = new ItemInventory();
	/// <summary> スタック型アイテムゲーム内データ </summary>
	public static StackedItemInventory StackedItemInventory = new StackedItemInventory();
	/// <summary> ジュエルゲーム内データ </summary>
	public static JewelInventory JewelInventory = new JewelInventory();
	public static ItemUtil ItemUtils = new ItemUtil();
	/// <summary> フレンドデータ </summary>
	public static FriendshipModel FriendModel = new FriendshipModel(false);
	/// <summary> ブロックリストデータ </summary>
	public static BlockListModel BlockListModel = new BlockListModel(false);
	/// <summary> ギルドデータ </summary>
	public static GuildModel GuildModel = new GuildModel();
	/// <summary> ギルド未加入データ </summary>
	public static NotBelongGuild NotBelongGuild = new NotBelongGuild();
	/// <summary> キャンペーンデータ </summary>
	public static CampaignModel CampaignModel = new CampaignModel();

	private static void AddManagerObject(GameObject managerObject)
	{
		GameObject objRoot = GameObject.Find("ManagerObjects");
		if (objRoot == null)
		{
			objRoot = new GameObject("ManagerObjects");
			objRoot.transform.position = Vector3.zero;
		}
		managerObject.transform.SetParentAndReset(objRoot.transform);
	}

	#endregion

	#region Manager Objects

	private static DataloadManager m_dataloadManager = null;
	
	public static DataloadManager dataloadManager
	{
		get
		{
			if (!Application.isPlaying)
			{
				return null;
			}

			if (m_dataloadManager == null)
			{
				GameObject obj = GameObject.Find("DataloadManager");
				if (obj != null)
				{
					m_dataloadManager = obj.GetComponent<DataloadManager>();
				}
				else
				{
					obj = new GameObject("DataloadManager");
					m_dataloadManager = obj.AddComponent<DataloadManager>();
					AddManagerObject(obj);
				}
			}
			return m_dataloadManager;
		}
	}

	public static bool ExistDataLoadManager()
	{
		return (m_dataloadManager != null);
	}


	#region Manager ObjectsAssetBundle

	/// <summary>
	/// AssetBundle関連の作業を行うマネージャーを取得
	/// 勝手にシーン上にオブジェクトを配置し、そこにマネージャーをアタッチする仕様
	/// </summary>
	/// <returns></returns>
	public static Assets.Scripts.Managers.AssetBundleFeature.AssetBundleManager GetAssetBundleManager()
	{
		if (m_assetBundleManager == null)
		{
			GameObject obj = new GameObject("AssetBundleManager");

			m_assetBundleManager = obj.AddComponent<Assets.Scripts.Managers.AssetBundleFeature.AssetBundleManager>();

			G.AddManagerObject(obj);
		}

		return m_assetBundleManager;
	}

	/// <summary>
	/// AssetBundle関連の作業を行うマネージャを開放
	/// シーンにHierarchyに付与したオブジェクトも合わせて削除する
	/// </summary>
	public static void DestroyAssetBundleManager()
	{
		if (m_assetBundleManager != null)
		{
			m_assetBundleManager.UnloadMyCharacterAllAssetBundle();
			m_assetBundleManager.ForceUnloadAllAssetBundle();
			UnityEngine.Object.Destroy(m_assetBundleManager.gameObject);
		}
	}
	#endregion

	public static CachedObjectManager cachedObjectManager { get; set; }

	public static void CreateCachedObjectManager()
	{
		if (cachedObjectManager == null)
		{
			GameObject obj = new GameObject("CachedObjectManager");
			cachedObjectManager = obj.AddComponent<CachedObjectManager>();
			G.AddManagerObject(obj);
		}
	}

	#endregion

	#region Setup Params

	public static ItemParameterDataHolder ItemParameterDataHolder
	{
		get
		{
			if ( itemParameterDataHolder == null )
			{
				// SE用リソチできてないので、ロード時のみ行う
				itemParameterDataHolder = new ItemParameterDataHolder();
				itemParameterDataHolder.LoadData();
			}
			return itemParameterDataHolder;
		}
	}

	public static MasterDataHolder<SkillLevelUpData> SkillLevelUpDataHolder
	{
		get
		{
			if ( skillLevelUpDataHolder == null )
			{
				skillLevelUpDataHolder = new MasterDataHolder<SkillLevelUpData>();
				skillLevelUpDataHolder.Load("skilllvup");
			}
			return skillLevelUpDataHolder;
		}
	}

	#endregion

	#region Helper

	/// <summary>
	/// キャラクター装備情報取得
	/// </summary>
	public static List<CharacterInfoForEquipment> charactersEquipmentInfo
	{
		get
		{
			return rpCharactersEquipmentInfo.Value;
		}
		set
		{
			rpCharactersEquipmentInfo.Value = value;
		}
	}

	public static AudioManager audioManager
	{
		get
		{
			return AudioManager.GetInstance();
		}
	}

	static UserInfo userInfo;
	public static UserInfo UserInfo
	{
		get
		{
			if (userInfo == null)
				userInfo = new UserInfo();

			return userInfo;
		}
		set
		{
			if (userInfo == null)
				userInfo = new UserInfo();

			userInfo = value;
		}
	}
	public static Art_GParams ArtParams
	{
		get
		{
			return GameObject.Find("ArtParams").GetComponent<Art_GParams>();
		}
	}

	public static string getWebMd5()
	{
		string webroot = WebRequestManager.Md5(frontWebRoot);
		return webroot.Substring(8, webroot.Length-8);
	}
	
	// クライアントから呼び出すWebApiのURLを指定する
	public static string WebApiUrl
	{
		get
		{
			return frontWebRoot + "/api/v1/";
		}
	}

	public static string assetBundleRoot = string.Empty;

	public static string frontWebRoot = string.Empty;

	#endregion

	#region DEBUG HELPER

	public static ushort _DEBUG_LOG_MAX = 300;

	public static Queue<string> debugTextArea = new Queue<string>();

	public static void AddDebugLog(string str)
	{
		if (debugTextArea.Count >= _DEBUG_LOG_MAX)
		{
			debugTextArea.Dequeue();
		}
		debugTextArea.Enqueue(str);
	}

	public static string GetOshogatsuDirectory()
	{
		string path = Application.dataPath;
		// プロジェクト直下に遡る
		path = Directory.GetParent(path).ToString();
		path = Directory.GetParent(path).ToString();

		return path;
	}
	#endregion


	/// <summary>
	/// 汎用システムメッセージ(アラート)表示
	/// </summary>
	public static void ShowSystemMessage(string msg, System.Action onClose = null)
	{
		CommonModalWindowData data = new CommonModalWindowData();
		data.text = msg;
		data.SetButton(new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.close, () =>
		{
			if (onClose != null)
			{
				onClose();
			}
			CommonUITask.CloseSystemDialog(null);
		}));
		CommonUITask.OpenSystemDialog(data);
	}

	/// <summary>
	/// ダイアログを開いて、OKボタンのアクションを追加出来るようにしたシステムメッセージ
	/// </summary>
	/// <param name="msg"></param>
	/// <param name="onOk"></param>
	public static void ShowCommonDialogMessage(string msg, Action onOk = null)
	{
		CommonOkWindowData data = new CommonOkWindowData();
		data.title = string.Empty;
		data.text = msg;
		data.onOk = () =>
		{
			if (onOk != null)
			{
				onOk();
			}
			CommonUITask.CloseModalDialog();
		};
		CommonUITask.OpenModalDialog(data);
	}

	/// <summary>
	/// ロード中画面の表示非表示
	/// </summary>
	public static void ShowLoading(bool visible)
	{
		GameMainObject uiRoot = GameMainObject.GetInstance();
		UIManager uiMan = uiRoot.m_UIManager;
		ushort panelID = uiMan.getPanel("UI/Common/Component/pre_Pnl_DummyLoading");
		if (panelID == 0)
		{
			panelID = uiMan.addPanel("UI/Common/Component/pre_Pnl_DummyLoading");
		}
		GameObject windowObj = uiMan.getTransform(panelID).Find("Grp_window").gameObject;
		windowObj.SetActive(visible);
	}
	
	#region Debug Only
	
	public static bool IsEditor()
	{
#if UNITY_EDITOR
		return true;
#else
		return false;
#endif
	}
	#endregion

}
