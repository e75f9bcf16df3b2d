/*
 * Prepares the battle screen for a tutorial turn and plays a start banner, finishing when the
 * banner's tween ends. Awake plays a sound effect, shows enemy HP, refreshes the local lane's
 * command buttons and then disables them all, tweens the skill commands down, clears every
 * player's queued commands and updates the turn header before PlayTutorialStart adds the banner.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Phase;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル戦闘演出3_01_3
	/// </summary>
	public class Tutorial_3_01_3 : PhaseBase
	{
		private bool IsEnd;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Awake()
		{
			G.audioManager.PlaySE(2000, eSOUNDPRIORITY.BATTLE_SE);
			G.g_stageTask.m_enemies.SetActiveHp(true);
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
			foreach(var item in G.g_stageTask.m_players.Values) {
				item.clearCommands();
			}
			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);

			// Reset before the banner is created, so IsFinished stays false until the tween
			// callback runs.
			IsEnd = false;
			PlayTutorialStart();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void LateUpdate()
		{

		}

		/// <summary>
		/// 正常終了チェック
		/// </summary>
		/// <returns>True:正常終了 False:非正常終了</returns>
		public bool IsFinished()
		{
			if(IsEnd)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Tutorialスタートの再生
		/// </summary>
		private void PlayTutorialStart()
		{
			var tutorialObjectId = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Tutorial_start");
			var panel = G.g_stageTask.m_uiManager.getTransform (tutorialObjectId).GetComponent<Art_GameObjectList> ();

			// The completion delegate of the panel's tween0 is the only place IsEnd becomes true,
			// and it also removes the panel that played the tween.
			panel.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(delegate() {
				IsEnd = true;
				G.g_stageTask.m_uiManager.remove( tutorialObjectId );
			});
		}
	}
}
