/*
 * Caches the state of the guild the player belongs to and wraps the guild API calls that read or
 * change it. That state is the guild details, member friend codes, invited users, join requests
 * and the last search result. Each Update method sends a request and, in its success callback,
 * replaces the matching cached field before calling the caller's callback, so cached data is only
 * as fresh as the last completed request. UpdateCurrentAll and UpdateCurrentAllForQuest chain
 * requests so each starts only after the previous one returns. Leaving the guild clears the guild
 * id in the shared user info and replaces every cached collection with an empty one.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Model
{
	/// <summary>
	/// ギルドモデルクラス.
	/// </summary>
	public class GuildModel
	{
		/// <summary>
		/// Api情報.
		/// </summary>
		public GuildApi Api;

		/// <summary>
		/// 初期化.
		/// </summary>
		public GuildModel()
		{
			// Every collection starts empty and Guild starts as a blank instance, so the checks
			// below can run before any request has completed.
			Guild = new Guild();
			InvitedUsers = new List<Friend>();
			RequestedUsers = new List<Friend>();
			Api = new GuildApi();
			SearchGuilds = new List<GuildSummary>();
			MemberFriendCodes = new List<string>();
			ResetFunction = null;
		}

		/// <summary>
		/// ギルド情報.
		/// </summary>
		public Guild Guild { get; private set; }

		/// <summary>
		/// 招待したユーザー一覧.
		/// </summary>
		public List<Friend> InvitedUsers { get; private set; }

		/// <summary>
		/// 申請されたユーザー一覧.
		/// </summary>
		public List<Friend> RequestedUsers { get; private set; }

		/// <summary>
		/// 前回検索したギルドリスト.
		/// </summary>
		public List<GuildSummary> SearchGuilds { get; set; }

		/// <summary>
		/// ギルドのメンバの人数
		/// </summary>
		public List<string> MemberFriendCodes { get; private set; }

		/// <summary>
		/// ギルドマスターかどうか?
		/// </summary>
		public bool IsGuildMaster
		{
			get
			{
				if (Guild == null)
				{
					return false;
				}
				// Uses the cached Guild, so the answer reflects the last completed
				// UpdateCurrentGuild.
				return (Guild.OwnerFriendCode == G.UserInfo.FriendCode);
			}
		}

		/// <summary>
		/// 指定のギルドの所属しているか?
		/// </summary>
		/// <param name="guildID"></param>
		/// <returns></returns>
		public bool IsMember(int guildID)
		{
			// Checks the shared user info rather than the cached Guild, so it needs no prior
			// request.
			if (!G.UserInfo.IsGuild)
			{
				return false;
			}
			return G.UserInfo.GuildID == guildID;
		}

		/// <summary>
		/// 指定のプレイヤーがギルマスか?
		/// </summary>
		/// <param name="friendCode"></param>
		/// <returns></returns>
		public bool IsMaster(string friendCode)
		{
			// Reads the cached Guild's owner; the result is only as current as the last
			// UpdateCurrentGuild.
			return Guild.OwnerFriendCode == friendCode;
		}


		/// <summary>
		/// 指定のギルドのマスターかどうか?
		/// </summary>
		/// <param name="friendCode"></param>
		/// <returns></returns>
		public bool IsSearchGuildMaster(int guildID, string friendCode)
		{
			// Searches only the cached last search result; the Any check comes first because Find
			// returns null for a missing id and the owner lookup would then throw.
			if (SearchGuilds.Any((guild) => guild.Id == guildID) == false)
			{
				return false;
			}
			return SearchGuilds.Find((guild) => guild.Id == guildID).OwnerFriendCode == friendCode;
		}

		/// <summary>
		/// Optional callback run by NotGuildMember after the cache is reset; set through
		/// SetResetFunction, where a later call replaces the earlier one.
		/// </summary>
		private Action ResetFunction;

		/// <summary>
		/// リセットの通知を何らかのクラスに通知するように設定が可能
		/// </summary>
		/// <param name="function"></param>
		public void SetResetFunction(Action function)
		{
			ResetFunction = function;
		}

		/// <summary>
		/// ギルドを抜けた時やほかのギルドに移動した時
		/// </summary>
		private void CleanUp()
		{
			// Replaces the collections with new ones rather than clearing them, so lists
			// previously handed to callers keep their old contents.
			Guild = new Guild();
			InvitedUsers = new List<Friend>();
			RequestedUsers = new List<Friend>();
			SearchGuilds = new List<GuildSummary>();
			MemberFriendCodes = new List<string>();
		}

		/// <summary>
		/// クエストに必要な情報だけ通信取得する
		/// </summary>
		/// <param name="screenID"></param>
		public void UpdateCurrentAllForQuest(Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			// Fetches member friend codes instead of the full guild, then invited users, then join
			// requests; OnComplete runs only after all three success callbacks have run.
			UpdateCurrentMemberNum(
				(codes) =>
				{
					UpdateCurrentInvitedUsers(
					(invited) =>
					{
						UpdateCurrentRequestedUsers(
						(requested) =>
						{
							if (OnComplete != null)
							{
								OnComplete();
							}
						},
					   screenID
					 );
					}, screenID
				  );
				}, screenID);
		}

		/// <summary>
		/// ギルドに必要な通信をすべて取得する。
		/// </summary>
		public void UpdateCurrentAll(Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			// Same chain as the quest variant but starts with the full guild record, which also
			// rebuilds MemberFriendCodes.
			UpdateCurrentGuild(
				(guild) =>
				{
					UpdateCurrentInvitedUsers(
					(invited) =>
					{
						UpdateCurrentRequestedUsers(
						(requested) =>
						{
							if (OnComplete != null)
							{
								OnComplete();
							}
						},
						screenID
					  );
					}, screenID
				  );
				}, screenID
				);
		}

		public bool IsAlertIcon()
		{
			if (!IsGuildMaster)
			{
				return false;
			}
			else
			{
				// The alert shows only to the guild master and only while at least one join
				// request is pending.
				return RequestedUsers.Count > 0;
			}
		}


		/// <summary>
		/// ギルドのステータス取得.
		/// </summary>
		public void UpdateCurrentGuild(Action<Guild> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			// Requests the guild whose id is stored in the shared user info.
			Api.RequestGuildShow(G.UserInfo.GuildID, (guild) =>
			{
				Guild = guild;
				// MemberFriendCodes is rebuilt from Guild.Members, so this and
				// UpdateCurrentMemberNum overwrite each other and whichever completes last wins.
				MemberFriendCodes = new List<string>();
				foreach (Friend friend in Guild.Members)
				{
					MemberFriendCodes.Add(friend.FriendCode);
				}
				if (OnComplete != null)
				{
					OnComplete(guild);
				}
			}, screenID);
		}

		/// <summary>
		/// 現在の招待したユーザー情報を更新する.
		/// </summary>
		public void UpdateCurrentInvitedUsers(Action<List<Friend>> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestGuildInvitedUsers((users) =>
			{
				InvitedUsers = users;
				if (OnComplete != null)
				{
					OnComplete(users);
				}
			}, screenID);
		}

		/// <summary>
		/// 現在の申請されたユーザーを更新する.
		/// </summary>
		public void UpdateCurrentRequestedUsers(Action<List<Friend>> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestGuildRequestedUsers((users) =>
			{
				RequestedUsers = users;
				if (OnComplete != null)
				{
					OnComplete(users);
				}
			}, screenID);
		}

		/// <summary>
		/// ギルドの現在のメンバー人数参照
		/// </summary>
		public void UpdateCurrentMemberNum(Action<List<string>> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestGuildMemberFriendCodes((codes) =>
			{
				MemberFriendCodes = codes;
				if (OnComplete != null)
				{
					OnComplete(codes);
				}
			}, screenID);
		}

		/// <summary>
		/// 他のギルド情報参照
		/// </summary>
		public void GetOtherGuild(int guildID, Action<Guild> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestGuildShow(guildID, (guild) =>
			{
				if (OnComplete != null)
				{
					OnComplete(guild);
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド作成
		/// </summary>
		public void CreateGuild(string guildName, Action<Guild> OnComplete, Action<int> OnError, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestCreateGuild(guildName, (guild) =>
			{
				if (OnComplete != null)
				{
					OnComplete(guild);
				}
			}, OnError, screenID);
		}

		/// <summary>
		/// ギルド検索　
		/// </summary>
		public void SearchGuild(string guildName, int recruitment, int initiation, Action<List<GuildSummary>> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestSearchGuild(guildName, recruitment, initiation, (guildSummaries) =>
			{
				if (OnComplete != null)
				{
					// The cached search result is replaced only when a callback was supplied.
					SearchGuilds = guildSummaries;
					OnComplete(guildSummaries);
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド加入申請却下
		/// </summary>
		public void RequestReject(string friendCode, Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestReject(friendCode, () =>
			{
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド加入申請承認
		/// </summary>
		public void RequestAccept(string friendCode, Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestAccept(friendCode, () =>
			{
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド脱退
		/// </summary>
		public void LeaveGuild(Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestLeaveGuild(() =>
			{
				// With the id at 0, IsMember returns false for any nonzero guild id. Unlike
				// NotGuildMember, this path does not invoke the reset callback.
				G.UserInfo.GuildID = 0;
				CleanUp();
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, screenID);
		}

		/// <summary>
		/// ギルドメンバー放逐
		/// </summary>
		public void PurgeGuildMember(string friendCode, Action OnComplete, Action OnError, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestPurgeGuildMembership(friendCode, () =>
			{
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, () =>
			{
				if (OnError != null)
				{
					OnError();
				}
			}, screenID);
		}

		/// <summary>
		/// ギルドオーナー権限委譲
		/// </summary>
		public void ChangeGuildOwner(string friendCode, Action OnComplete, Action OnError, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestChangeGuildOwner(friendCode, () =>
			{
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, () =>
			{
				if (OnError != null)
				{
					OnError();
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド状態更新
		/// </summary>
		public void UpdateGuildStatus(string guildName, int recruitment, int initiation, string information, string introduction, Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestGuildStatus(guildName, recruitment, initiation, information, introduction, () =>
			{
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド招待
		/// </summary>
		public void InviteUser(string friendCode, Action OnComplete, Action<int> OnError, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestInviteUser(friendCode, () =>
			{
				// Success and failure both refresh InvitedUsers before calling back, so the cache
				// matches the server after either outcome; the error code reaches OnError only
				// after that refresh.
				UpdateCurrentInvitedUsers((friends) =>
				{
					if (OnComplete != null)
					{
						OnComplete();
					}
				}, screenID);
			}, (errorcode) =>
			{
				UpdateCurrentInvitedUsers((friends) =>
				{
					if (OnError != null)
					{
						OnError(errorcode);
					}
				}, screenID);
			}, screenID);
		}

		/// <summary>
		/// ギルド招待をキャンセル
		/// </summary>
		public void InviteCancel(string friendCode, Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestInviteCancel(friendCode, () =>
			{
				// The invited list is refreshed before OnComplete so callers already see the
				// cancellation.
				UpdateCurrentInvitedUsers((friends) =>
				{
					if (OnComplete != null)
					{
						OnComplete();
					}
				}, screenID);
			}, screenID);
		}

		/// <summary>
		/// ギルドメンバーが離脱
		/// </summary>
		public void NotGuildMember()
		{
			// Handles removal from the guild without sending a request: clears the guild id,
			// empties the caches, then notifies the registered reset callback if one is set.
			G.UserInfo.GuildID = 0;
			this.CleanUp();

			if (ResetFunction != null)
			{
				ResetFunction();
			}
		}
	}
}
