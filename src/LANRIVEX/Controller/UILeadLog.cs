/*
 * Shows one centre-screen message at a time from a FIFO queue, either plain text or a combo guide
 * with a name, combo image and ring-lane icon. Callers enqueue with Add, and LateUpdate shows the
 * head entry whenever nothing is playing. When the message tween finishes, the entry's callback
 * runs, and Remove dequeues it so the next one can start.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;

namespace LANRIVEX.Controller
{
	public class LeadLogArgs
	{
		/// <summary>
		/// Picks the layout: node1 with name and icons when true, node0 with plain text when false.
		/// </summary>
		public bool m_IsComboGuide;

		public string m_Text;
		public string m_Name;
		public byte  m_ComboID;
		public Task.eUILANE m_RingLane;

		public System.Action m_Callback;

		public LeadLogArgs(string text, System.Action action)
		{
			m_IsComboGuide = false;

			m_Text     = text;
			m_Callback = action;
		}

		public LeadLogArgs(string name, byte comboid, Task.eUILANE ringlane, System.Action action)
		{
			m_IsComboGuide = true;

			m_Name     = name;
			m_ComboID  = comboid;
			m_RingLane = ringlane;

			m_Callback = action;
		}
	}

	public class LeadLogController
	{
		/// <summary>
		/// The playing entry stays at the head of the queue until Remove dequeues it.
		/// </summary>
		private Queue<LeadLogArgs> m_Logs;
		private LeadLogArgs m_PlayingLog;

		private ushort      m_UIID;
	
		public LeadLogController()
		{
			m_Logs       = new Queue<LeadLogArgs>();
			m_PlayingLog = null;
			m_UIID       = 0;
		}

		private void OnCompletePlayCenterMessage()
		{
			G.g_stageTask.m_uiManager.remove(m_UIID);

			if (m_PlayingLog.m_Callback != null)
				m_PlayingLog.m_Callback();

			Remove();
		}

		private bool ShowLeadLog(LeadLogArgs args)
		{
			if (m_PlayingLog != null)
				return false;

			m_UIID = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_CenterMessage");
			if (m_UIID == 0)
				return true;

			var gol = G.g_stageTask.m_uiManager.getGameObject(m_UIID).GetComponent<Art_GameObjectList>();
			if (gol == null)
				return true;

			if (args.m_IsComboGuide)
			{
				gol.FindByName("node0").SetActive(false);
				gol.FindByName("node1").SetActive(true);

				gol.FindByName("text1").GetComponent<UILabel>().text  = args.m_Name;
				// A combo ID of 5 gives "txt_comboName_05". The lane icon uses the enum name in
				// lower case.
				gol.FindByName("icon0").GetComponent<UISprite>().spriteName = "txt_comboName_" + args.m_ComboID.ToString("D2");
				gol.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_comboMini_" + args.m_RingLane.ToString().ToLower();
			}
			else
			{
				gol.FindByName("node0").SetActive(true);
				gol.FindByName("node1").SetActive(false);

				gol.FindByName("text0").GetComponent<UILabel>().text = args.m_Text;
			}

			// Completion of tween0 ends this message through OnCompletePlayCenterMessage.
			gol.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(OnCompletePlayCenterMessage);

			m_PlayingLog = args;

			return true;
		}

		public void Add(LeadLogArgs args)
		{
			m_Logs.Enqueue(args);
		}

		public void Remove()
		{
			if (m_UIID == 0)
				return;

			G.g_stageTask.m_uiManager.remove(m_UIID);

			// Dequeues the head entry, which is the one just shown.
			m_Logs.Dequeue();
			m_PlayingLog = null;

			m_UIID = 0;
		}

		/// <summary>
		/// Drops every queued message without running its callback.
		/// </summary>
		public void AllRemove()
		{
			if (m_UIID != 0)
				G.g_stageTask.m_uiManager.remove(m_UIID);

			m_PlayingLog = null;
			m_UIID       = 0;

			m_Logs.Clear();
		}

		public void LateUpdate()
		{
			if (m_PlayingLog != null)
				return;

			if (m_Logs.Count <= 0)
				return;

			if (!ShowLeadLog(m_Logs.Peek()))
				m_Logs.Dequeue();
		}

		public bool IsPlaying()
		{
			// Still true while the last message plays, because it stays queued until removed.
			if (m_Logs.Count > 0)
				return true;

			return false;
		}
	}
}
