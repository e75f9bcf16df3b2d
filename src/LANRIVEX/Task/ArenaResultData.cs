/*
 * Builds an arena match result from one of two sources: a fresh battle response or a stored unread
 * result. Both constructors unpack the optional point rewards (entry, win and four MVP kinds) into
 * StackedItemInfo values, and leave each one null when the server sent none. Both also build the
 * norm mission and reward lists through ResultData helpers. Only the response constructor adds the
 * points to G.StackedItemInventory and keeps the friend and enemy battle-end data. Info comes in
 * through the unread constructor or later through SetInfo.
 */
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Protocol;

namespace LANRIVEX.Task
{
	public class ArenaResultData
	{
		/// <summary>
		/// Used for a just-finished battle. Each reward that is present is wrapped for display and
		/// also added to the global stacked-item inventory, so building this twice from the same
		/// response adds the points twice. Info stays null until SetInfo is called.
		/// </summary>
		public ArenaResultData(ArenaResultResponseData result, ProtocolTeamBattleEnd friend, ProtocolTeamBattleEnd enemy)
		{
			this.Result = result.ArenaResult;
			this.friend = friend;
			this.enemy = enemy;
			this.Entry = null;
			// The same pattern repeats for every reward. A missing reward leaves its property null
			// rather than holding an empty item, so consumers must null-check each one.
			if (result.ArenaResult.EntryPointNullable != null)
			{
				this.Entry = new StackedItemInfo(result.ArenaResult.EntryPointNullable);
				G.StackedItemInventory.AddInventory(result.ArenaResult.EntryPointNullable);
			}
			this.Win = null;
			if (result.ArenaResult.WinPointNullable != null)
			{
				this.Win = new StackedItemInfo(result.ArenaResult.WinPointNullable);
				G.StackedItemInventory.AddInventory(result.ArenaResult.WinPointNullable);
			}
			this.DamageMVP = null;
			if (result.ArenaResult.TotalDamageMvpPointNullable != null)
			{
				this.DamageMVP = new StackedItemInfo(result.ArenaResult.TotalDamageMvpPointNullable);
				G.StackedItemInventory.AddInventory(result.ArenaResult.TotalDamageMvpPointNullable);
			}
			this.KillMVP = null;
			if (result.ArenaResult.TotalCrushMvpPointNullable != null)
			{
				this.KillMVP = new StackedItemInfo(result.ArenaResult.TotalCrushMvpPointNullable);
				G.StackedItemInventory.AddInventory(result.ArenaResult.TotalCrushMvpPointNullable);
			}
			this.RecoveryMVP = null;
			if (result.ArenaResult.TotalRecoveryMvpPointNullable != null)
			{
				this.RecoveryMVP = new StackedItemInfo(result.ArenaResult.TotalRecoveryMvpPointNullable);
				G.StackedItemInventory.AddInventory(result.ArenaResult.TotalRecoveryMvpPointNullable);
			}
			this.GuardMVP = null;
			if (result.ArenaResult.TotalGuardMvpPointNullable != null)
			{
				this.GuardMVP = new StackedItemInfo(result.ArenaResult.TotalGuardMvpPointNullable);
				G.StackedItemInventory.AddInventory(result.ArenaResult.TotalGuardMvpPointNullable);
			}

			// Both lists come from the same response's MissionRewards. IsExistClearNorm reads
			// normMissions.
			this.normMissions = ResultData.ConvertToActiveMasterMissions(result.MissionProgresses, result.MissionRewards);
			this.normRewardItems = ResultData.GetNormRewardItems(result.MissionRewards);
		}
		
		/// <summary>
		/// Rebuilds a result from an unread record using the same unpacking as above. It leaves the
		/// inventory untouched, and friend and enemy stay null because no battle-end data comes
		/// with it.
		/// </summary>
		public ArenaResultData(UnreadArenaResult result, ArenaResultInfo info)
		{
			this.Result = result.ArenaResult;
			this.Info = info;
			this.friend = null;
			this.enemy = null;
			
			this.Entry = null;
			if (result.ArenaResult.EntryPointNullable != null) 
			{
				this.Entry = new StackedItemInfo(result.ArenaResult.EntryPointNullable);
			}
			this.Win = null;
			if (result.ArenaResult.WinPointNullable != null) 
			{
				this.Win = new StackedItemInfo(result.ArenaResult.WinPointNullable);
			}
			this.DamageMVP = null;
			if (result.ArenaResult.TotalDamageMvpPointNullable != null) 
			{
				this.DamageMVP = new StackedItemInfo(result.ArenaResult.TotalDamageMvpPointNullable);
			}
			this.KillMVP = null;
			if (result.ArenaResult.TotalCrushMvpPointNullable != null) 
			{
				this.KillMVP = new StackedItemInfo(result.ArenaResult.TotalCrushMvpPointNullable);
			}
			this.RecoveryMVP = null;
			if (result.ArenaResult.TotalRecoveryMvpPointNullable != null) 
			{
				this.RecoveryMVP = new StackedItemInfo(result.ArenaResult.TotalRecoveryMvpPointNullable);
			}
			this.GuardMVP = null;
			if (result.ArenaResult.TotalGuardMvpPointNullable != null) 
			{
				this.GuardMVP = new StackedItemInfo(result.ArenaResult.TotalGuardMvpPointNullable);
			}
			
			this.normMissions = ResultData.ConvertToActiveMasterMissions(result.MissionProgresses, result.MissionRewards);
			this.normRewardItems = ResultData.GetNormRewardItems(result.MissionRewards);
		}
		
		public ArenaResultInfo Info{ get; private set; }
		public ArenaResult Result{ get; private set; }
		public ProtocolTeamBattleEnd friend{ get; private set; }
		public ProtocolTeamBattleEnd enemy{ get; private set; }
		public StackedItemInfo Entry{ get; private set; }
		public StackedItemInfo Win { get; private set; }
		public StackedItemInfo DamageMVP { get; private set; }
		public StackedItemInfo KillMVP { get; private set; }
		public StackedItemInfo RecoveryMVP { get; private set; }
		public StackedItemInfo GuardMVP { get; private set; }
		
		public List<ActiveMasterMission> normMissions { get; private set; }
		public List<AbstractItem> normRewardItems { get; private set; }
		
		public void SetInfo(ArenaResultInfo info)
		{
			this.Info = info;
		}
		
		/// <summary>
		/// True when at least one norm mission has CLEARED status, and false for an empty list.
		/// </summary>
		public bool IsExistClearNorm
		{
			get
			{
				return this.normMissions.Exists(delegate(ActiveMasterMission item)
				                                {
					return item.Status == ActiveMasterMission.eSTATUS.CLEARED;
				}
				                                );
			}
		}
	}
}
