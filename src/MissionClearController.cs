/*
 * Shows just-cleared missions one at a time in a panel, next to a navigator character sprite.
 * OnInitialize must run first: it builds the panel, wires its buttons and starts loading the
 * sprite on a coroutine. StartMissionDisplays filters and sorts the ids, then starts OpenProgress,
 * which waits for the sprite before opening the panel. Each tap moves nowDisplayIndex forward
 * through close and open animations until the last mission. Close or go-to-mission-list then ends
 * the display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class MissionClearController
{
	private const string clearPrefabName = "UI/Battle/Component/pre_Pnl_Mission_Clear";

	/// <summary>
	/// Pairs a mission id with its table row so the list can be sorted by id.
	/// </summary>
	private class DisplayMission
	{
		public ushort id;
		public Mission data;

		public DisplayMission(ushort id, Mission data)
		{
			this.id = id;
			this.data = data;
		}
	}

	public bool IsOpen { get; private set; }
	public bool IsJumpMissionList { get; private set; }

	private MissionClearComponent clearComponent;
	private ScenarioCharacter character;

	/// <summary>
	/// Which of these two sprite ids is used depends on Mission.IsCassNavigation(), checked once
	/// when loading and again when displaying.
	/// </summary>
	private static readonly uint NavigatorIdAsCass = NyIDParser.ToIdForScenarioCharacter("001_00_01");
	private static readonly uint NavigatorIdAsMochi = NyIDParser.ToIdForScenarioCharacter("010_00_00");

	/// <summary>
	/// LoadNavigator sets this when the sprite coroutine finishes, and OpenProgress polls it every
	/// frame.
	/// </summary>
	private bool IsLoadNavigatorDone { get; set; }

	private UIManager uiManager;
	private ushort pnlMissionClearId;

	private List<DisplayMission> cleardMissions = new List<DisplayMission>();

	/// <summary>
	/// Holds the index of the next mission to show, not the one on screen: SetCurrentData reads at
	/// this index and then increments it.
	/// </summary>
	private int nowDisplayIndex;

	public MissionClearController()
	{
	}

	public void OnInitialize()
	{
		this.uiManager = new UIManager();
		this.pnlMissionClearId = this.uiManager.addPanel("UI/Battle/Component/pre_Pnl_Mission_Clear");
		this.clearComponent = this.uiManager.getTransform(this.pnlMissionClearId).gameObject.AddComponent<MissionClearComponent>();
		this.clearComponent.OnClickClose = new Action(this.onClickClose);
		this.clearComponent.OnClickGotoMissionList = new Action(this.onClickGotoMissionList);
		this.character = new ScenarioCharacter(G.dataloadManager.TalkSceneDataLoader);
		G.dataloadManager.StartCoroutine(this.LoadNavigator());
	}

	private IEnumerator LoadNavigator()
	{
		this.IsLoadNavigatorDone = false;
		if (Mission.IsCassNavigation())
		{
			yield return G.dataloadManager.StartCoroutine(this.character.LoadCharacterSprite(MissionClearController.NavigatorIdAsCass));
		}
		else
		{
			yield return G.dataloadManager.StartCoroutine(this.character.LoadCharacterSprite(MissionClearController.NavigatorIdAsMochi));
		}
		this.IsLoadNavigatorDone = true;
		yield break;
	}

	public void OnRelease()
	{
		this.uiManager.cleanUp();
	}

	/// <summary>
	/// Only NORMAL and EVENT missions are kept. If none remain, nothing opens and IsOpen stays
	/// unchanged. Example: for ids {7, 3, 5}, where 5 is a daily mission, the display order becomes
	/// 3, then 7.
	/// </summary>
	public void StartMissionDisplays(List<ushort> ids)
	{
		if (ids.Count == 0)
		{
			return;
		}
		this.cleardMissions.Clear();
		foreach (ushort num in ids)
		{
			Mission mission = G.missionDataHolder[num];
			if (mission.mission_type == Mission.eTYPE.NORMAL || mission.mission_type == Mission.eTYPE.EVENT)
			{
				this.cleardMissions.Add(new DisplayMission(num, mission));
			}
		}
		if (this.cleardMissions.Count == 0)
		{
			return;
		}
		this.IsOpen = true;
		this.nowDisplayIndex = 0;
		this.cleardMissions.Sort((MissionClearController.DisplayMission x, MissionClearController.DisplayMission y) => x.id.CompareTo(y.id));
		G.dataloadManager.StartCoroutine(this.OpenProgress());
	}

	/// <summary>
	/// Waits one frame at a time until the navigator load has finished, so the navigator is set on
	/// the panel only after its sprite is loaded.
	/// </summary>
	private IEnumerator OpenProgress()
	{
		while (!this.IsLoadNavigatorDone)
		{
			yield return null;
		}
		uint navigator = (!Mission.IsCassNavigation()) ? MissionClearController.NavigatorIdAsMochi : MissionClearController.NavigatorIdAsCass;
		this.clearComponent.UpdateNavigator(navigator, this.character);
		this.Open();
		yield break;
	}

	/// <summary>
	/// nowDisplayIndex already points past the shown mission, so this is true while the final
	/// mission is on screen. Example: with 2 missions, after the second is shown the index is 2,
	/// and 2 &lt;= 2 holds.
	/// </summary>
	private bool IsLastId()
	{
		return this.cleardMissions.Count <= this.nowDisplayIndex;
	}

	private void SetCurrentData()
	{
		Mission data = this.cleardMissions[this.nowDisplayIndex].data;
		this.nowDisplayIndex++;
		this.clearComponent.Setup(data, this.IsLastId());
	}

	private void Open()
	{
		G.audioManager.PlaySE(3003, eSOUNDPRIORITY.SYSTEM_SE);
		this.IsOpen = true;
		this.IsJumpMissionList = false;
		this.clearComponent.OnTapToNext = new Action(this.onTapToNext);
		this.SetCurrentData();
		this.clearComponent.FirstOpen();
	}

	/// <summary>
	/// The tap handler is removed at once, so taps during the transition do nothing. On the last
	/// mission a tap only plays the sound.
	/// </summary>
	private void onTapToNext()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		if (!this.IsLastId())
		{
			this.clearComponent.NextClose(new Action(this.onClosedForNextId));
		}
		this.clearComponent.OnTapToNext = null;
	}

	/// <summary>
	/// Runs after the close animation finishes. The tap handler is restored only when the next open
	/// completes and more missions remain.
	/// </summary>
	private void onClosedForNextId()
	{
		this.SetCurrentData();
		this.clearComponent.NextOpen(delegate
		{
			if (!this.IsLastId())
			{
				this.clearComponent.OnTapToNext = new Action(this.onTapToNext);
			}
		});
	}

	private void onClickClose()
	{
		G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
		this.clearComponent.EndClose();
		this.IsOpen = false;
		this.IsJumpMissionList = false;
	}

	/// <summary>
	/// Asks the quest task to move to the mission list and records that choice in
	/// IsJumpMissionList.
	/// </summary>
	private void onClickGotoMissionList()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		this.clearComponent.EndClose();
		G.taskScheduler.SendMessage(TaskType.QuestTask, 10103, null);
		this.IsOpen = false;
		this.IsJumpMissionList = true;
	}
}
