/*
 * Holds the data and static helpers for the chat UI. ChatMessageData splits a leading bracketed
 * token off the message text and turns it into an icon sprite name, while WhisperPlayerData is a
 * read-only record for one whisper candidate. ChatUIUtils maps each of its four message types
 * (CHANNEL, GUILD, WHISPER, BATTLE) to background sprites and colour entries, and builds one
 * cloned grid per type. The keys of spriteNamesForFreeWord decide which types get grids and which
 * types GetShowedMessageTypes reports.
 */
namespace LANRIVEX.Task
{
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using LANRIVEX.Tables;

	/// <summary>
	/// チャットメッセージのデータ
	/// </summary>
	public class ChatMessageData
	{
		const string MessageIconPreName = "ico_chat_";
		/// <summary>
		/// Matches a bracketed token only at the very start of the text; the lazy +? stops at the
		/// first closing bracket, so "[a][b]hi" matches "[a]".
		/// </summary>
		const string MessageIconRegexPattern = @"^\[.+?\]";

		/// <summary>
		/// チャットメッセージデータのコンストラクタ
		/// </summary>
		public ChatMessageData(eCHAT_MESSAGE_TYPE type, string friend_code, string name, uint hairCode, uint faceCode, string message, uint time)
		{
			// All fields, including the icon split, go through Set, so an existing instance can be
			// refilled later under the same rules.
			Set(type, friend_code, name, hairCode, faceCode, message, time);
		}

		/// <summary>
		/// チャットメッセージのタイプ
		/// </summary>
		public eCHAT_MESSAGE_TYPE Type { get; private set; }

		/// <summary>
		/// フレンドコード
		/// </summary>
		public string FriendCode { get; private set; }

		/// <summary>
		/// 名前
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// 髪型
		/// </summary>
		public uint HairCode { get; private set; }

		/// <summary>
		/// 顔型
		/// </summary>
		public uint FaceCode { get; private set; }

		/// <summary>
		/// メッセージ
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// 時刻
		/// </summary>
		public uint Time { get; private set; }

		/// <summary>
		/// メッセージ先頭の絵文字地
		/// </summary>
		public string IconSpriteName { get; protected set; }

		/// <summary>
		/// チャットメッセージデータの更新
		/// </summary>
		public void Set(eCHAT_MESSAGE_TYPE type, string friend_code, string name, uint hairCode, uint faceCode, string message, uint time)
		{
			this.Type = type;
			this.FriendCode = friend_code;
			this.Name = name;
			this.HairCode = hairCode;
			this.FaceCode = faceCode;
			this.Time = time;

			UpdateMessageAndIconName(message);
		}
		
		/// <summary>
		/// Derives IconSpriteName and Message from the raw text. Example: "[smile]hello" gives
		/// IconSpriteName "ico_chat_smile" and Message "hello"; "hello" gives an empty icon name
		/// and unchanged text. Replace removes every occurrence of the matched token in the text,
		/// not only the leading one. A null message throws from Regex.Match.
		/// </summary>
		private void UpdateMessageAndIconName(string basedMessage)
		{
			var regex = new Regex(MessageIconRegexPattern);
			var m = regex.Match(basedMessage);

			// マッチさせた場合
			if ( ! string.IsNullOrEmpty(m.Value))
			{
				// 先頭の絵文字の文字列を表すスプライトの名称
				this.IconSpriteName = MessageIconPreName + m.Value.Replace("[", string.Empty).Replace("]", string.Empty);

				// 先頭の絵文字部分は除外する
				this.Message = basedMessage.Replace(m.Value, string.Empty);
			}
			else
			{
				this.IconSpriteName = string.Empty;
				this.Message = basedMessage;
			}
		}
	}

	/// <summary>
	/// ささやき対象プレイヤーのデータ
	/// </summary>
	public class WhisperPlayerData
	{
		/// <summary>
		/// ささやきプレイヤーデータのコンストラクタ
		/// </summary>
		public WhisperPlayerData(string friend_code, string name, uint hairCode, uint faceCode, bool friend, bool same_guild)
		{
			this.FriendCode = friend_code;
			this.Name = name;
			this.HairCode = hairCode;
			this.FaceCode = faceCode;
			this.IsFirend = friend;
			this.IsSameGuild = same_guild;
		}

		/// <summary>
		/// フレンドコード
		/// </summary>
		public string FriendCode { get; private set; }

		/// <summary>
		/// 名前
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// 髪型
		/// </summary>
		public uint HairCode { get; private set; }

		/// <summary>
		/// 顔型
		/// </summary>
		public uint FaceCode { get; private set; }


		/// <summary>
		/// フレンドかどうかフラグ
		/// </summary>
		public bool IsFirend { get; private set; }


		/// <summary>
		/// 同ギルドかどうかフラグ
		/// </summary>
		public bool IsSameGuild { get; private set; }

	}



	#region Chat Utils

	/// <summary>
	/// チャットに関するUI操作用のユーティリティメソッド
	/// </summary>
	public static class ChatUIUtils
	{
		/// <summary>
		/// These names are looked up in G.ArtParams.ChatColor by GetChatColorData.
		/// </summary>
		private const string ChatColorDefault = "CHATLOG_DEFAULT";
		private const string ChatColorGuild = "CHATLOG_GUILD";
		private const string ChatColorWhisper = "CHATLOG_WHISPER";
		private const string ChatColorMine = "CHATLOG_BATTLE_CENTER";
		private const string ChatColorBattleLeft = "CHATLOG_BATTLE_LEFT";
		private const string ChatColorBattleRight = "CHATLOG_BATTLE_RIGHT";

		/// <summary>
		/// 各タブに対応するspriteの名前
		/// 変更を加える際は、eCHAT_MESSAGE_TYPEの変更も行うこと
		/// </summary>
		private readonly static Dictionary<eCHAT_MESSAGE_TYPE, string> spriteNamesForFreeWord = new Dictionary<eCHAT_MESSAGE_TYPE, string>() {
			{ eCHAT_MESSAGE_TYPE.CHANNEL, "bg_tapArea_world" },
			{ eCHAT_MESSAGE_TYPE.GUILD, "bg_tapArea_guild" },
			{ eCHAT_MESSAGE_TYPE.WHISPER, "bg_tapArea_wisper" },
			{ eCHAT_MESSAGE_TYPE.BATTLE, "bg_tapArea_battle" },
		};
		/// <summary>
		/// 各タブに対応するspriteの名前
		/// 変更を加える際は、eCHAT_MESSAGE_TYPEの変更も行うこと
		/// </summary>
		private readonly static Dictionary<eCHAT_MESSAGE_TYPE, string> spriteNamesForPresetTab = new Dictionary<eCHAT_MESSAGE_TYPE, string>() {
			{ eCHAT_MESSAGE_TYPE.CHANNEL, "bg_tab_world" },
			{ eCHAT_MESSAGE_TYPE.GUILD, "bg_tab_guild" },
			{ eCHAT_MESSAGE_TYPE.WHISPER, "bg_tab_wisper" },
			{ eCHAT_MESSAGE_TYPE.BATTLE, "bg_tab_battle" },
		};

		/// <summary>
		/// ミニログの点滅エフェクトのSprite名を返す
		/// </summary>
		public static string GetFreeWordBGSpriteName(eCHAT_MESSAGE_TYPE activeType)
		{
			// The dictionary indexer throws KeyNotFoundException for any type that is not one of
			// the four keys.
			return spriteNamesForFreeWord[activeType];
		}

		/// <summary>
		/// チャットプリセットタブの点滅エフェクトのSprite名を返す
		/// </summary>
		public static string GetPresetTabBGSpriteName(eCHAT_MESSAGE_TYPE activeType)
		{
			// The same four keys apply here; any other type throws.
			return spriteNamesForPresetTab[activeType];
		}


		/// <summary>
		/// 各タブで使用するチャットグリッドを作る
		/// </summary>
		public static Dictionary<eCHAT_MESSAGE_TYPE, ChatGridComponent> MakeChatGridList(UnityEngine.GameObject originalGrid)
		{
			// Children of the template are removed first, so each clone starts as an empty grid
			// instead of copying existing rows.
			originalGrid.DestroyAllChildren();

			var gridDictionary = new Dictionary<eCHAT_MESSAGE_TYPE, ChatGridComponent>();
			// Creates one grid per key of spriteNamesForFreeWord, in that dictionary's enumeration
			// order.
			foreach (eCHAT_MESSAGE_TYPE chatType in spriteNamesForFreeWord.Keys)
			{
				var gridObj = UnityEngine.Object.Instantiate(originalGrid.gameObject) as UnityEngine.GameObject;
				gridObj.transform.SetParentAndReset(originalGrid.transform.parent);
				gridObj.transform.localPosition = originalGrid.transform.localPosition; // SetParentAndResetでローカル座標がリセットされて位置が正しくない為，個別に再代入

				// Example: a template named "Grid" and the type GUILD give "Grid_guild(Clone)".
				gridObj.name = originalGrid.name + "_" + chatType.ToString().ToLower() + "(Clone)";

				// 引き継がれたオブジェクトを削除
				gridObj.DestroyAllChildren();
				ChatGridComponent grid = gridObj.AddComponent<ChatGridComponent>();
				// Each grid is bound to its type here and returned keyed by that type; the
				// template object itself is left in the scene.
				grid.Initialize(chatType);

				gridDictionary.Add(chatType, grid);
			}
			return gridDictionary;
		}

		/// <summary>
		/// Maps the message type to a colour entry name, and BATTLE always uses the left-side
		/// battle colour here. Any other type, and any failed lookup, yields null, so callers must
		/// handle a null colour.
		/// </summary>
		public static ColorData GetMessageColor(ChatMessageData message)
		{
			if (message.Type == eCHAT_MESSAGE_TYPE.CHANNEL)
			{
				return GetChatColorData(ChatColorDefault);
			}
			if (message.Type == eCHAT_MESSAGE_TYPE.BATTLE)
			{
				return GetChatColorData(ChatColorBattleLeft);
			}
			if (message.Type == eCHAT_MESSAGE_TYPE.GUILD)
			{
				return GetChatColorData(ChatColorGuild);
			}
			if (message.Type == eCHAT_MESSAGE_TYPE.WHISPER)
			{
				return GetChatColorData(ChatColorWhisper);
			}

			return null;
		}

		private static ColorData GetChatColorData(string colorName)
		{
			// Returns null when art parameters are not loaded. Otherwise a linear search returns
			// the first entry whose name matches exactly, or null if none does.
			var param = G.ArtParams;
			if (param == null) { return null; }

			var colors = param.ChatColor;
			for (int i = 0; i < colors.Length; i++)
			{
				if (colors[i].name == colorName) { return colors[i]; }
			}
			return null;
		}

		/// <summary>
		/// 表示しているチャットのタイプ一覧
		/// </summary>
		public static eCHAT_MESSAGE_TYPE[] GetShowedMessageTypes()
		{
			// Returns a fresh array copy of the grid types, so callers can change it without
			// affecting the table.
			var typeArray = new eCHAT_MESSAGE_TYPE[spriteNamesForFreeWord.Count];
			spriteNamesForFreeWord.Keys.CopyTo(typeArray, 0);
			return typeArray;
		}
	}
	#endregion
}
