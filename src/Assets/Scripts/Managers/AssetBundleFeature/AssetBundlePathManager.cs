using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Managers.AssetBundleFeature
{
	/// <summary>
	/// Asset bundle path manager.
	/// </summary>
	public class AssetBundlePathManager
	{
		private static bool m_lastLocal;

		private static bool m_local;

		private static string m_AssetBundlePath = string.Empty;

		private static string m_AssetBundleManifestPath = string.Empty;

		private static string m_lastFrontWebRoot = string.Empty;

		/// <summary>
		/// Switchs the remote or local.
		/// </summary>
		public static void SwitchRemoteOrLocal()
		{
			AssetBundlePathManager.m_local = !AssetBundlePathManager.m_local;
		}

		/// <summary>
		/// Gets the asset bundle path.
		/// </summary>
		/// <returns>The asset bundle path.</returns>
		private static string getAssetBundlePath()
		{
			if (AssetBundlePathManager.m_local)
			{
				// The local path is fixed to the Android output folder, so switching to local
				// ignores any other platform.
				return "file://" + G.GetOshogatsuDirectory() + "/asset_bundles/output/AssetBundle-Android/";
			}
			// The {platform} placeholder is left in here and replaced by initOnce, so callers must
			// not use this value directly.
			return G.assetBundleRoot + "/{platform}/";
		}

		/// <summary>
		/// Inits the once.
		/// </summary>
		private static void initOnce()
		{
			bool flag = false;
			// An empty cached path means no build has happened yet, so the first call always
			// rebuilds.
			if (AssetBundlePathManager.m_AssetBundlePath.Length == 0)
			{
				flag = true;
			}
			// A change of G.frontWebRoot forces a rebuild even though only assetBundleRoot feeds
			// the remote path.
			if (G.frontWebRoot != AssetBundlePathManager.m_lastFrontWebRoot)
			{
				flag = true;
			}
			// SwitchRemoteOrLocal only flips a flag; the cached paths change on the next call that
			// goes through here.
			if (AssetBundlePathManager.m_local != AssetBundlePathManager.m_lastLocal)
			{
				flag = true;
			}
			if (!flag)
			{
				return;
			}
			string text = "Android";
			AssetBundlePathManager.m_AssetBundlePath = AssetBundlePathManager.getAssetBundlePath();
			// The manifest name is appended before placeholders are replaced, so both strings get
			// the same {platform} and {version} values, for example "AssetBundle-{platform}"
			// becomes "AssetBundle-Android".
			AssetBundlePathManager.m_AssetBundleManifestPath = AssetBundlePathManager.m_AssetBundlePath + "AssetBundle-{platform}";
			AssetBundlePathManager.m_AssetBundlePath = AssetBundlePathManager.m_AssetBundlePath.Replace("{platform}", text);
			AssetBundlePathManager.m_AssetBundleManifestPath = AssetBundlePathManager.m_AssetBundleManifestPath.Replace("{platform}", text);
			// {version} is replaced only if it appears in the root; getAssetBundlePath itself
			// never adds it.
			AssetBundlePathManager.m_AssetBundlePath = AssetBundlePathManager.m_AssetBundlePath.Replace("{version}", VersionLabel.version);
			AssetBundlePathManager.m_AssetBundleManifestPath = AssetBundlePathManager.m_AssetBundleManifestPath.Replace("{version}", VersionLabel.version);
			TriLogger.Log("===============================================================");
			TriLogger.Log("  Bundle information  ");
			TriLogger.Log("===============================================================");
			TriLogger.Log("AssetBundlePath = " + AssetBundlePathManager.m_AssetBundlePath);
			TriLogger.Log("AssetBundleManifestPath = " + AssetBundlePathManager.m_AssetBundleManifestPath);
			TriLogger.Log(string.Empty);
			TriLogger.Log(string.Empty);
			// The last-seen values are stored only after a rebuild, so an unchanged state skips
			// all work and logging.
			AssetBundlePathManager.m_lastFrontWebRoot = G.frontWebRoot;
			AssetBundlePathManager.m_lastLocal = AssetBundlePathManager.m_local;
		}

		/// <summary>
		/// Gets the bundle URI.
		/// </summary>
		/// <returns>The bundle URI.</returns>
		/// <param name="bundleRelativePath">Bundle relative path.</param>
		public static Uri GetBundleUri(string bundleRelativePath)
		{
			// The cache is refreshed before the base URI is built, so a switch between local and
			// remote takes effect here.
			AssetBundlePathManager.initOnce();
			Uri baseUri = new Uri(AssetBundlePathManager.m_AssetBundlePath);
			// The base ends in a slash, so the relative path is appended rather than replacing the
			// last segment; a leading slash in bundleRelativePath would instead resolve from the
			// host root.
			return new Uri(baseUri, bundleRelativePath);
		}

		/// <summary>
		/// Gets the asset bundle manifest absolute path.
		/// </summary>
		/// <returns>The asset bundle manifest absolute path.</returns>
		public static string GetAssetBundleManifestAbsolutePath()
		{
			AssetBundlePathManager.initOnce();
			return AssetBundlePathManager.m_AssetBundleManifestPath;
		}

		/// <summary>
		/// Adds an name of the asset bundle to read as an additional.
		/// </summary>
		/// <param name="assetBundleNames">Asset bundle names.</param>
		/// <param name="assetBundleName">Asset bundle name.</param>
		private static void AddAssetBundleName(ref List<string> assetBundleNames, string assetBundleName)
		{
			// Empty names come from resolvers that found no match and are dropped; duplicates are
			// not filtered.
			if (string.IsNullOrEmpty(assetBundleName))
			{
				return;
			}
			assetBundleNames.Add(assetBundleName);
		}

		/// <summary>
		/// Gets the item master id.
		/// </summary>
		/// <returns>The item master id.</returns>
		/// <param name="inventory">Inventory.</param>
		/// <param name="uniqueId">Unique id.</param>
		private static uint GetItemMasterId(List<ItemInfo> inventory, ulong uniqueId)
		{
			// An id of zero means the slot is empty and is never looked up in the inventory.
			if (uniqueId == 0UL)
			{
				return 0u;
			}
			ItemInfo itemInfo = inventory.Find((ItemInfo tmp) => tmp.Id == uniqueId);
			// An item that is equipped but missing from the inventory is treated the same as an
			// empty slot.
			if (itemInfo == null)
			{
				return 0u;
			}
			return itemInfo.MasterItemId;
		}

		/// <summary>
		/// Gets the  asset bundle names.
		/// </summary>
		/// <param name="inventory">プレイヤーの所持アイテム.</param>
		/// <param name="assetBundleNames">追加するアセットバンドルの list</param>
		/// <param name="info">キャラクター情報.</param>
		public static void GetPlayerAssetBundleNames(List<ItemInfo> inventory, ref List<string> assetBundleNames, CharacterInfoForEquipment info)
		{
			// Hair and face are added without a zero check; a code that yields no "/pc_" path adds
			// nothing.
			AssetBundlePathManager.AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.PlayerModelAssetName(info.HairCode)));
			AssetBundlePathManager.AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.PlayerModelAssetName(info.FaceCode)));
			CharacterInfoForEquipment.eEQUIPMENT[] array = new CharacterInfoForEquipment.eEQUIPMENT[]
			{
				CharacterInfoForEquipment.eEQUIPMENT.BODY,
				CharacterInfoForEquipment.eEQUIPMENT.HEAD,
				CharacterInfoForEquipment.eEQUIPMENT.WEAPON1,
				CharacterInfoForEquipment.eEQUIPMENT.WEAPON2,
				CharacterInfoForEquipment.eEQUIPMENT.WEAPON3
			};
			// Only these five slots are scanned, in this order, so the list follows this order per
			// character.
			foreach (CharacterInfoForEquipment.eEQUIPMENT equipment in array)
			{
				uint itemMasterId = AssetBundlePathManager.GetItemMasterId(inventory, info.Equipment.Get(equipment));
				if (itemMasterId != 0u)
				{
					// Each equipped item contributes both its model bundle and its default-color
					// bundle, when each resolves.
					AssetBundlePathManager.AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.PlayerModelAssetName(itemMasterId)));
					AssetBundlePathManager.AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.DefaultColorPlayerModelAssetName(itemMasterId)));
				}
			}
		}

		/// <summary>
		/// Gets the my character asset bundle names.
		/// </summary>
		/// <returns>The my character asset bundle names.</returns>
		/// <param name="inventory">Inventory.</param>
		/// <param name="characterInfos">Character infos.</param>
		public static List<string> GetMyCharacterAssetBundleNames(List<ItemInfo> inventory, List<CharacterInfoForEquipment> characterInfos)
		{
			// Names are collected across all characters without de-duplication, so shared parts
			// appear once per character.
			List<string> list = new List<string>();
			foreach (CharacterInfoForEquipment current in characterInfos)
			{
				AssetBundlePathManager.GetPlayerAssetBundleNames(inventory, ref list, current);
			}
			return list;
		}

		public static class GetBundleName
		{
			/// <summary>
			/// Gets the function list from bundle name.
			/// </summary>
			/// <returns>The function list from bundle name.</returns>
			/// <param name="funcs">Funcs.</param>
			/// <param name="dataPathName">Data path name.</param>
			private static string GetFunctionListFromBundleName(Func<string, string>[] funcs, string dataPathName)
			{
				foreach (Func<string, string> current in funcs)
				{
					string text = current(dataPathName);
					if (string.IsNullOrEmpty(text) == false)
					{
						return text;
					}
				}
				return string.Empty;
			}

			public static class GameObjectType
			{
				/// <summary>
				/// Order matters: Town and NPC are tried before PlayerModel, and Levels before
				/// PlayerJobModel.
				/// </summary>
				private static Func<string, string>[] gameObjectBundleFuncs = new Func<string, string>[]
				{
					Town,
					NPC,
					PlayerModel,
					Levels,
					PlayerJobModel
				};

				/// <summary>
				/// Npcs the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string NPC(string dataPathName)
				{
					// Group 1 keeps the full "np_NN_NNN" name, so the bundle is named after the
					// NPC, for example "/np_01_002" gives "np_01_002.unity3d".
					Match match = Regex.Match(dataPathName, "\\/(np_([0-9][0-9])_([0-9][0-9][0-9]))");
					if (match.Success)
					{
						return match.Groups[1].Value + ".unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// プレイヤーモデルの名前からアセットバンドルを。
				/// </summary>
				/// <param name="dataPathName">DataPath name.</param>
				public static string PlayerModel(string dataPathName)
				{
					// The digit run is greedy and needs no end anchor, so "/pc_123_a" still gives
					// "pc_123.unity3d".
					Match match = Regex.Match(dataPathName, "\\/(pc_[0-9]+)");
					if (match.Success)
					{
						return match.Groups[1].Value + ".unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// プレイヤーモデルのアセットバンドルを。
				/// </summary>
				/// <param name="dataPathName">DataPath name.</param>
				public static string PlayerJobModel(string dataPathName)
				{
					// All base player assets share one bundle regardless of the file under the
					// folder.
					Match match = Regex.Match(dataPathName, "Players\\/Base\\/.+");
					if (match.Success)
					{
						return "pc_base.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Town the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string Town(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "Towns\\/.+");
					if (match.Success)
					{
						return "towns.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Levels the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string Levels(string dataPathName)
				{
					// The level number in the folder selects the bundle, for example "Levels/3/x"
					// gives "level_3.unity3d".
					Match match = Regex.Match(dataPathName, "Levels\\/([0-9]+)\\/.+");
					if (match.Success)
					{
						return "level_" + match.Groups[1].Value + ".unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Alls the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string All(string dataPathName)
				{
					return AssetBundlePathManager.GetBundleName.GetFunctionListFromBundleName(AssetBundlePathManager.GetBundleName.GameObjectType.gameObjectBundleFuncs, dataPathName);
				}
			}

			public static class TextureType
			{
				/// <summary>
				/// ItemIcons and ItemIconNone both map to item_icons.unity3d; ItemIconNone covers
				/// "/ic_none", which the numeric pattern does not match.
				/// </summary>
				private static Func<string, string>[] textureBundleFuncs = new Func<string, string>[]
				{
					BossIcons,
					GachaIcons,
					TipsIcons,
					LevelIcons,
					GuideImages,
					ItemIcons,
					ItemIconNone,
					HomeIcons
				};

				/// <summary>
				/// Bosses the icons.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string BossIcons(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "BossIcons\\/.+");
					if (match.Success)
					{
						return "boss_icons.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Gachas the icons.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string GachaIcons(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "GachaIcons\\/.+");
					if (match.Success)
					{
						return "gacha_icons.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Tipses the icons.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string TipsIcons(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "TipsIcons\\/.+");
					if (match.Success)
					{
						return "tips_icons.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Levels the icons.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string LevelIcons(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "LevelIcons\\/.+");
					if (match.Success)
					{
						return "level_icons.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// インタラクションガイドのイメージ.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string GuideImages(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "GuideImages\\/.+");
					if (match.Success)
					{
						return "guide_images.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Items the icons.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string ItemIcons(string dataPathName)
				{
					// The path must contain "/ic_" followed by two digit runs split by an
					// underscore to count as an item icon.
					Match match = Regex.Match(dataPathName, "\\/(ic_[0-9]+_[0-9]+)");
					if (match.Success)
					{
						return "item_icons.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// nullアイテムアイコン.
				/// </summary>
				/// <returns>The icon none.</returns>
				/// <param name="dataPathName">DataPath name.</param>
				public static string ItemIconNone(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "\\/ic_none");
					if (match.Success)
					{
						return "item_icons.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// HomeIcons the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string HomeIcons(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "HomeIcons\\/.+");
					if (match.Success)
					{
						return "home_icons.unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// Alls the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string All(string dataPathName)
				{
					return AssetBundlePathManager.GetBundleName.GetFunctionListFromBundleName(AssetBundlePathManager.GetBundleName.TextureType.textureBundleFuncs, dataPathName);
				}
			}

			public static class TextType
			{
				/// <summary>
				/// Tables is kept out of this list because it matches everything; All uses it only
				/// as a fallback.
				/// </summary>
				private static Func<string, string>[] textBundleFuncs = new Func<string, string>[]
				{
					Stage,
					PlayerMotionToFace,
					Arena
				};

				/// <summary>
				/// DataPathName を キーに取り。
				/// 例えば"Data/Stages/000_01/Battle/S_tl101_002_n03"は
				/// "stage_000_01.unity3d" を返す。
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string Stage(string dataPathName)
				{
					// Group 1 allows only digits and underscores, so the stage folder names the
					// bundle as in the example above.
					Match match = Regex.Match(dataPathName, "Data\\/Stages\\/([0-9_]+)\\/([A-Za-z0-9_]+)");
					if (match.Success)
					{
						return "stage_" + match.Groups[1].Value + ".unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// DataPathName を キーに取り。
				/// 例えば"Data/Arena/000_01/Battle/S_tl101_002_n03"は
				/// "arena_000_01.unity3d" を返す。
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string Arena(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "Data\\/Arena\\/([0-9_]+)\\/([A-Za-z0-9_]+)");
					if (match.Success)
					{
						return "arena_" + match.Groups[1].Value + ".unity3d";
					}
					return string.Empty;
				}

				/// <summary>
				/// プレイヤーのモーションを正面に向かせるパラメータを保持したテキスト。
				/// </summary>
				/// <returns>The player motion to face.</returns>
				/// <param name="dataPathName">Data path name.</param>
				public static string PlayerMotionToFace(string dataPathName)
				{
					// The match is unanchored, so any path containing "motion_to_face" is sent to
					// this bundle.
					Match match = Regex.Match(dataPathName, "motion_to_face");
					if (match.Success)
					{
						return "motion_to_face.unity3d";
					}
					return string.Empty;
				}

				public static string Tables(string dataPathName)
				{
					// Returns the same bundle for any input, including null.
					return "tables.unity3d";
				}

				/// <summary>
				/// Alls the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string All(string dataPathName)
				{
					string functionListFromBundleName = AssetBundlePathManager.GetBundleName.GetFunctionListFromBundleName(AssetBundlePathManager.GetBundleName.TextType.textBundleFuncs, dataPathName);
					if (!string.IsNullOrEmpty(functionListFromBundleName))
					{
						return functionListFromBundleName;
					}
					// Text lookups never return empty: anything not matched falls into
					// tables.unity3d.
					return AssetBundlePathManager.GetBundleName.TextType.Tables(dataPathName);
				}
			}

			public static class ObjectType
			{
				private static Func<string, string>[] objectBundleFuncs = new Func<string, string>[]
				{
					TalkScene,
					Tutorial
				};

				/// <summary>
				/// Talk start
				/// </summary>
				/// <returns>The scene.</returns>
				/// <param name="dataPathName">Data path name.</param>
				public static string TalkScene(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "TalkScene\\/.+");
					if (match.Success)
					{
						return AssetBundlePathManager.GetBundleName.ObjectType.TalkScene();
					}
					return string.Empty;
				}

				/// <summary>
				/// Talk start
				/// </summary>
				/// <returns>The asset bundle name.</returns>
				public static string TalkScene()
				{
					return "talk_scene.unity3d";
				}

				/// <summary>
				/// チュートリアルオブジェクト.
				/// </summary>
				/// <returns>The tutorial.</returns>
				/// <param name="dataPathName">Data path name.</param>
				public static string Tutorial(string dataPathName)
				{
					Match match = Regex.Match(dataPathName, "Tutorial\\/.+");
					if (match.Success)
					{
						return AssetBundlePathManager.GetBundleName.ObjectType.Tutorial();
					}
					return string.Empty;
				}

				/// <summary>
				/// チュートリアルオブジェクト.
				/// </summary>
				/// <returns>The tutorial.</returns>
				public static string Tutorial()
				{
					return "tutorial.unity3d";
				}

				/// <summary>
				/// Alls the specified dataPathName.
				/// </summary>
				/// <param name="dataPathName">Data path name.</param>
				public static string All(string dataPathName)
				{
					return AssetBundlePathManager.GetBundleName.GetFunctionListFromBundleName(AssetBundlePathManager.GetBundleName.ObjectType.objectBundleFuncs, dataPathName);
				}
			}
		}
	}
}
