/*
 * Chooses a default target NPC ID. Living boss parts come first, ranked as torn parts, then faint
 * regions, then any living part, and after them the small-enemy list. Inside each group the lowest
 * ID wins, and 0 means nothing qualified.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
	public class TargetSelector {
		public TargetSelector() {}
		
		private bool IsTearTarget(UnitModel model)
		{
			if(model.Param.NpcType == eNPCTYPE.LESSER) {
				return false;
			}
			// Boss parts index caution_region by ID minus 100; for example, ID 101 reads entry 1.
			int localNpcID = model.LocalNpcID - 100;
			if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[localNpcID] == 4 && model.IsTear())
			{
				return true;
			}
			
			return false;
		}
		
		private bool IsFaintRegion(UnitModel model)
		{
			// A faint ID of 0 marks an unused slot and never matches. region_break_faint_pattern
			// is not consulted here.
			if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id1 != 0
				&& model.LocalNpcID == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id1) {
				return true;
			}
			if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id2 != 0
				&& model.LocalNpcID == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id2) {
				return true;
			}
			if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id3 != 0
				&& model.LocalNpcID == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id3) {
				return true;
			}
			return false;
		}
		//-----
		public byte Select(List<byte> bossList, List<byte> zakoList) {
			List<byte> partsTears 	= new List<byte>();
			List<byte> partsFaints	= new List<byte>();
			List<byte> parts	= new List<byte>();
			foreach(byte bossKey in bossList) {
				if(G.g_stageTask.m_units.ContainsKey(bossKey) == false) { continue; }
				if(G.g_stageTask.m_units[bossKey].IsDead() == true) { continue; }
				
				if(IsTearTarget(G.g_stageTask.m_units[bossKey])) {
					partsTears.Add(bossKey);
				}
				if(IsFaintRegion(G.g_stageTask.m_units[bossKey])) {
					partsFaints.Add(bossKey);
				}
				parts.Add(bossKey);
			}
			if(partsTears.Count > 0) {
				partsTears.Sort();
				return partsTears[0];
			}
			if(partsFaints.Count > 0) {
				partsFaints.Sort();
				return partsFaints[0];
			}
			if(parts.Count > 0) {
				parts.Sort();
				return parts[0];
			}
			// Small-enemy IDs are not checked for existence or death, and Sort reorders the
			// caller's list in place.
			if(zakoList.Count > 0) {
				zakoList.Sort();
				return zakoList[0];
			}
			return 0;
		}
	}
}
