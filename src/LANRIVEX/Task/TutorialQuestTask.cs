/*
 * Quest task that picks a tutorial phase from the visited tutorial flags and forwards a footer
 * message to the tutorial character menu. Until both QUEST_TO_CHARACTER and AUTO_EQUIP are
 * visited, it initializes at once with the character phase. After that, while QUEST_TO_TRAINING is
 * unvisited, it first plays a scenario and only then initializes with the training phase.
 */
using LANRIVEX;

using System.Collections.Generic;

namespace LANRIVEX.Task
{
	
	public class TutorialQuestTask : QuestTask
	{
		public const ushort MessageID_PushFooterCharacterForTutorial = 10005;

		
		public TutorialQuestTask(EntryArgs args = null) : base(args)
		{
		}

		PhaseController phaseController;

		public override void OnInitialize()
		{
			if (!G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER) || !G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP))
			{
				base.OnInitialize();
				phaseController = new PhaseController(ePHASETYPE.TUTORIAL_QUEST_TO_CHARACTER);
			}
			else if (G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER) && G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP) && !G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING))
			{
				G.dataloadManager.StartCoroutine(this.TutorialScenario());
			}
		}

		System.Collections.IEnumerator TutorialScenario()
		{
			yield return G.dataloadManager.StartCoroutine(PlayFirstWinScenarioToTaskStart(0, 2));
			base.OnInitialize();
			phaseController = new PhaseController(ePHASETYPE.TUTORIAL_QUEST_TO_TRAINING);
		}

		public override void	OnLateUpdate()
		{
			base.OnLateUpdate();
			// phaseController stays null until one of the initialization paths creates it,
			// including the whole time the scenario is playing.
			if (phaseController != null && !phaseController.IsFinished()) phaseController.LateUpdate();
		}
		
		public override object	HandleMessage(Message message)
		{
			base.HandleMessage(message);
			switch (message.ID)
			{
				case MessageID_PushFooterCharacterForTutorial:
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, new TutorialCharacterMenuTask(G.UserInfo.leaderJobCode)));
					break;
			}
			return null;
		}
	}

}
