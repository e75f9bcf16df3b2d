/*
 * Holds guild lists for a player who is not in a guild: recommended guilds, guilds that invited
 * the player and guilds the player applied to, each refreshed through its own request.
 * CurrentAllUpdate chains the three refreshes in that order and calls OnComplete only after the
 * last one returns. Joining a guild, by request or by accepting an invitation, stores the new
 * guild id in the shared user info and empties all three lists.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Model
{
	public class NotBelongGuild
	{
		private NotBelongGuildApi Api;

		public NotBelongGuild()
		{
			RecommendGuilds = new List<GuildSummary>();
			InvitedGuilds = new List<GuildSummary>();
			RequestedGuilds = new List<GuildSummary>();
			Api = new NotBelongGuildApi();
		}

		public List<GuildSummary> RecommendGuilds { get; private set; }
		public List<GuildSummary> InvitedGuilds { get; private set; }
		public List<GuildSummary> RequestedGuilds { get; private set; }

		/// <summary>
		/// ギルドに所属できたの時
		/// </summary>
		private void CleanUp()
		{
			RecommendGuilds = new List<GuildSummary>();
			InvitedGuilds = new List<GuildSummary>();
			RequestedGuilds = new List<GuildSummary>();
		}

		/// <summary>
		/// ギルドの推測、招待、申請されたときの通信をとる。
		/// </summary>
		/// <param name="OnComplete"></param>
		/// <param name="screenID"></param>
		public void CurrentAllUpdate(Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			//推奨検索
			UpdateRecommendGuilds((guild) =>
			{
				//招待されたギルド
				UpdateCurrentInvitedGuilds((invited) =>
				{
					//申請したギルド
					UpdateCurrentRequestedGuilds((requested) =>
					{
						if (OnComplete != null)
						{
							OnComplete();
						}
					}, screenID);
				}, screenID);
			}, screenID);
		}

		/// <summary>
		/// 指定のGuildIDが申請したギルドかどうか?
		/// </summary>
		/// <param name="guildID"></param>
		/// <returns></returns>
		public bool IsRequestedGuild(int guildID)
		{
			// Both membership checks read only the cached lists, so they reflect the last
			// completed refresh.
			return RequestedGuilds.Any((guild) => guild.Id == guildID);
		}

		/// <summary>
		/// 指定のGuildIDが招待されたギルドかどうか?
		/// </summary>
		/// <param name="guildID"></param>
		/// <returns></returns>
		public bool IsInvitedGuild(int guildID)
		{
			return InvitedGuilds.Any((guild) => guild.Id == guildID);
		}

		public bool IsAlertIcon()
		{
			// The alert depends on pending invitations only, not on the player's own requests.
			return (InvitedGuilds.Count > 0);
		}

		/// <summary>
		/// おすすめのギルドリスト
		/// </summary>
		public void UpdateRecommendGuilds(Action<List<GuildSummary>> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestRecommendGuild((guildSummaries) =>
			{
				RecommendGuilds = guildSummaries;
				// Also stored as the guild model's search result, so IsSearchGuildMaster there can
				// resolve owners of recommended guilds.
				G.GuildModel.SearchGuilds = guildSummaries;
				if (OnComplete != null)
				{
					OnComplete(guildSummaries);
				}
			}, screenID);
		}

		/// <summary>
		/// 現在招待されたギルド
		/// </summary>
		public void UpdateCurrentInvitedGuilds(Action<List<GuildSummary>> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestGuildMembershipInvitationList((guildSummaries) =>
			{
				InvitedGuilds = guildSummaries;
				if (OnComplete != null)
				{
					OnComplete(guildSummaries);
				}
			}, screenID);
		}

		/// <summary>
		/// 現在申請しているギルド
		/// </summary>
		public void UpdateCurrentRequestedGuilds(Action<List<GuildSummary>> OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestGuildMembershipRequestList((guildSummaries) =>
			{
				RequestedGuilds = guildSummaries;
				if (OnComplete != null)
				{
					OnComplete(guildSummaries);
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド入会申請
		/// </summary>
		public void RequestJoin(int guildID, Action OnComplete, Action<int> OnError, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestJoin(guildID, guild =>
			{
				//所属できたら
				if (guild != null)
				{
					// A non-null guild in the callback means the player is now a member; with null
					// only OnComplete runs and the lists are kept.
					G.UserInfo.GuildID = guild.Id;
					CleanUp();
				}

				if (OnComplete != null)
				{
					OnComplete();
				}
			}
			, OnError, screenID);
		}

		/// <summary>
		/// ギルド申請キャンセル
		/// </summary>
		public void RequestCancel(int guildID, Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			// RequestedGuilds is not refreshed here; callers that show it must call
			// UpdateCurrentRequestedGuilds.
			Api.RequestCancel(guildID, () =>
			{
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, screenID);
		}

		/// <summary>
		/// ギルド招待却下
		/// </summary>
		public void InvitedReject(int guildID, Action OnComplete, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestInvitedReject(guildID, () =>
			{
				// The invited list is refreshed before OnComplete, so a rejected invitation is
				// already gone from InvitedGuilds when the caller runs.
				UpdateCurrentInvitedGuilds((guilds) =>
				{
					if (OnComplete != null)
					{
						OnComplete();
					}
				}, screenID);
			}, screenID);
		}

		/// <summary>
		/// ギルド招待承認
		/// </summary>
		public void InvitedAccept(int guildID, Action OnComplete, Action<int> OnError, ApiErrorConfig.eSCREENID screenID)
		{
			Api.RequestInvitedAccept(guildID, guild =>
			{
				// Accepting joins immediately: the guild id is stored and the lists are cleared
				// before OnComplete.
				G.UserInfo.GuildID = guild.Id;
				CleanUp();
				if (OnComplete != null)
				{
					OnComplete();
				}
			}, errorCode =>
			{
				if (OnError != null)
				{
					OnError(errorCode);
				}
			}, screenID);
		}
	}
}
