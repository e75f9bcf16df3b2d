// The rules the jobs rest on in the core parts no area owns: the task scheduler's order, life cycle
// and message routing, the UI manager's ids and timers, the load-task hand-over, tutorial flags,
// the dirty-word filter, the stored user information and the request manager's error paths.
using System;
using System.Collections.Generic;
using System.Reflection;
using LANRIVEX.Task;
using LANRIVEX.Utils;
using UnityEngine;
using Xunit;

public class CoreRulesTests
{
	/// <summary>A task that writes what the scheduler does to it into a shared log.</summary>
	class Probe : TaskBase
	{
		readonly List<string> m_log;
		readonly string m_name;
		public object Answer;
		public Action OnUpdate;
		public Action<Message> OnMessage;

		public Probe(string name, List<string> log, TaskType type = TaskType.None) : base(type)
		{
			m_name = name;
			m_log = log;
		}
		public override void OnInitialize() { base.OnInitialize(); m_log.Add(m_name + ":init"); }
		public override void OnLateUpdate() { m_log.Add(m_name + ":update"); if (OnUpdate != null) OnUpdate(); }
		public override void OnRelease() { base.OnRelease(); m_log.Add(m_name + ":release"); }
		public override object HandleMessage(Message message)
		{
			m_log.Add(m_name + ":msg" + message.ID);
			if (OnMessage != null) OnMessage(message);
			return Answer;
		}
	}

	// ---- TaskScheduler --------------------------------------------------------------------------

	[Fact]
	public void TasksRunInPriorityOrderAndInitializeOnTheirFirstPass()
	{
		var log = new List<string>();
		var scheduler = new TaskScheduler(true);
		var ids = new List<uint>();
		ids.Add(scheduler.AddTask(new Probe("a", log), 50));
		ids.Add(scheduler.AddTask(new Probe("b", log), 10));
		ids.Add(scheduler.AddTask(new Probe("c", log), 50));
		ids.Add(scheduler.AddTask(new Probe("d", log), 30));
		Assert.Equal(new uint[] { 1, 2, 3, 4 }, ids);
		Assert.Empty(log);

		// Lower numbers first, equal priorities in the order added; each task is initialized and
		// updated in the same first pass, and only updated afterwards.
		scheduler.LateUpdate();
		Assert.Equal(new[] { "b:init", "b:update", "d:init", "d:update", "a:init", "a:update", "c:init", "c:update" }, log);
		log.Clear();
		scheduler.LateUpdate();
		Assert.Equal(new[] { "b:update", "d:update", "a:update", "c:update" }, log);
	}

	[Fact]
	public void ReleaseAndPostedMessagesWaitForTheEndOfThePass()
	{
		var log = new List<string>();
		var scheduler = new TaskScheduler(true);
		var first = new Probe("a", log);
		var second = new Probe("b", log, TaskType.ChatTask);
		scheduler.AddTask(first, 10);
		scheduler.AddTask(second, 20);
		scheduler.LateUpdate();
		log.Clear();

		first.OnUpdate = () =>
		{
			scheduler.ReleaseTask(second);
			scheduler.PostMessage(TaskType.ChatTask, 7);
			scheduler.PostMessage(TaskType.Broadcast, 8);
		};
		// A message posted between frames waits for the next LateUpdate.
		scheduler.PostMessage(TaskType.Broadcast, 6);
		Assert.Empty(log);

		// The released task is skipped in this pass, released after it and gone before the posted
		// messages are delivered; a message posted while delivering is delivered in the same pass.
		first.OnMessage = m => { if (m.ID == 8) scheduler.PostMessage(first.TaskId, 9, null); };
		scheduler.LateUpdate();
		Assert.Equal(new[] { "a:update", "b:release", "a:msg6", "a:msg8", "a:msg9" }, log);
		Assert.False(scheduler.IsTask(TaskType.ChatTask));

		// ReleaseOtherTasks keeps only the given task.
		scheduler.AddTask(new Probe("c", log, TaskType.TitleTask), 5);
		scheduler.ReleaseOtherTasks(first);
		first.OnUpdate = null;
		scheduler.LateUpdate();
		Assert.False(scheduler.IsTask(TaskType.TitleTask));
		Assert.Same(first, scheduler.GetTask(TaskType.None));
	}

	[Fact]
	public void SendMessageRoutesByTypeByIdAndBroadcast()
	{
		var log = new List<string>();
		var scheduler = new TaskScheduler(true);
		var chatLate = new Probe("x2", log, TaskType.ChatTask) { Answer = 2 };
		var chatEarly = new Probe("x1", log, TaskType.ChatTask) { Answer = 1 };
		var title = new Probe("y", log, TaskType.TitleTask) { Answer = 3 };
		scheduler.AddTask(chatLate, 20);
		uint earlyId = scheduler.AddTask(chatEarly, 10);
		scheduler.AddTask(title, 30);

		// By type: every task of that type, the last one's answer in priority order.
		Assert.Equal(2, scheduler.SendMessage(TaskType.ChatTask, 1, null));
		Assert.Equal(new[] { "x1:msg1", "x2:msg1" }, log);
		log.Clear();

		// By id: that task only, even with others of its type.
		Assert.Equal(1, scheduler.SendMessage(earlyId, 2, null));
		Assert.Equal(new[] { "x1:msg2" }, log);
		log.Clear();

		// Broadcast: all; a task added by a handler meanwhile does not get this message.
		chatEarly.OnMessage = m => scheduler.AddTask(new Probe("z", log), 0);
		Assert.Equal(3, scheduler.SendMessage(TaskType.Broadcast, 4, null));
		Assert.Equal(new[] { "x1:msg4", "x2:msg4", "y:msg4" }, log);

		// A type no task has answers null.
		Assert.Null(scheduler.SendMessage(TaskType.StoreTask, 5, null));
	}

	[Fact]
	public void PostedActionRunsOnTheCommonUiTaskAtTheEndOfTheNextPass()
	{
		Engine.Reset();
		G.g_uiCamera = new GameObject("UI Root");
		var scheduler = new TaskScheduler(true);
		scheduler.AddTask(new CommonUITask(), 1);
		bool ran = false;
		scheduler.PostAction(() => ran = true);
		Assert.False(ran);
		scheduler.LateUpdate();
		Assert.True(ran);
	}

	[Fact]
	public void RemainingTimeFromServerTimeIsNeverNegative()
	{
		var clock = new TaskScheduler.GameDateTime();
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.Equal(TimeSpan.Zero, clock.RemainingTimeFromServerTime(now - 3600));
		Assert.InRange(clock.RemainingTimeFromServerTime(now + 3600).TotalSeconds, 3590, 3600);
	}

	[Fact]
	public void TutorialFlagsChooseTheQuestTask()
	{
		var scheduler = new TaskScheduler(true);
		int saved = TerminalStorageParamator.Load("tutorial", 0);
		try
		{
			TerminalStorageParamator.DeleteKey("tutorial");
			Assert.IsType<TutorialQuestTask>(scheduler.GetQuestTask());
			G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER);
			Assert.IsType<TutorialQuestTask>(scheduler.GetQuestTask());
			G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.AUTO_EQUIP);
			Assert.IsType<TutorialQuestTask>(scheduler.GetQuestTask());
			G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING);
			Assert.IsType<QuestTask>(scheduler.GetQuestTask());

			// Each flag is its own bit, kept across later sets, under the world-prefixed key.
			Assert.True(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER));
			Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.BATTLE));
			Assert.Equal((1 << 2) | (1 << 3) | (1 << 4), PlayerPrefs.GetInt("w1_tutorial"));
		}
		finally
		{
			TerminalStorageParamator.Save("tutorial", saved);
		}
	}

	// ---- NyIDParser -----------------------------------------------------------------------------

	[Fact]
	public void PackedIdsRoundTripThroughTheirParts()
	{
		// Stage ids pack 8/3/5 bits: 0x0125 is area 1, group 1, stage 5.
		Assert.Equal("001_1_05", NyIDParser.StageStringFromID(0x0125));
		Assert.Equal(0x0125, NyIDParser.StageIDFromMultiID("001_1_05"));
		Assert.Equal(0x0125, NyIDParser.StageIDFromBytes(new byte[] { 1, 1, 5 }));
		Assert.Equal(0, NyIDParser.StageIDFromBytes(new byte[] { 1, 8, 5 }));

		// Effect ids pack 4/7/3/2 bits; message ids 8/16.
		ushort effect = NyIDParser.EffectIDFromString("01_104_2_2");
		Assert.Equal(new byte[] { 1, 104, 2, 2 }, NyIDParser.EffectBytesFromID(effect));
		Assert.Equal("002_00003", NyIDParser.MessageIDStringFromID(NyIDParser.MessageIDFromString("2_3")));
		Assert.Equal(0u, NyIDParser.MessageIDFromString("258_3"));
	}

	// ---- LoadTaskManager ------------------------------------------------------------------------

	[Fact]
	public void LoadAsksTheLoadTaskAndTheNewTaskFadesInOnce()
	{
		var log = new List<string>();
		var messages = new List<Message>();
		var scheduler = new TaskScheduler(true);
		scheduler.AddTask(new Probe("load", log, TaskType.LoadTask) { OnMessage = messages.Add }, 1);
		var to = new Probe("to", log);

		LoadTaskManager.Load(null, to, true);
		scheduler.LateUpdate();
		Assert.Single(messages);
		Assert.Equal(LoadTask.MessageID_LoadStart, messages[0].ID);
		var setting = (LoadTask.LoadSetting)messages[0].param;
		Assert.Same(to, setting.toTask);
		Assert.True(setting.isFadeOut);

		// The new task's first initialization asks the load task to fade in, once only.
		scheduler.AddTask(to, 50);
		scheduler.LateUpdate();
		Assert.Equal(2, messages.Count);
		Assert.Equal(LoadTask.MessageID_FadeIn, messages[1].ID);
		to.OnInitialize();
		scheduler.LateUpdate();
		Assert.Equal(2, messages.Count);
	}

	// ---- UIManager ------------------------------------------------------------------------------

	[Fact]
	public void UiIdsSkipZeroWrapBeforeMaxAndUnknownIdsFail()
	{
		Engine.Reset();
		var ui = new UIManager();
		Transform root = new GameObject("root").transform;
		ushort first = ui.addEmptyGroup("first", root);
		Assert.Equal(1, first);

		typeof(UIManager).GetField("m_uiid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ui, (ushort)65533);
		Assert.Equal(65534, ui.addEmptyGroup("last", root));
		Assert.True(ui.remove(first));
		Assert.Null(ui.getTransform(first));
		Assert.False(ui.remove(first));
		Assert.Equal(1, ui.addEmptyGroup("wrapped", root));

		// A parent id nobody holds gives the failure id 0.
		Assert.Equal(0, ui.addEmptyGroup("orphan", (ushort)500));
		Assert.Null(ui.getTransform(500));
	}

	[Fact]
	public void TimedUiIsRemovedWhenItsTimeRunsOutButLoopsStay()
	{
		Engine.Reset();
		var ui = new UIManager();
		Transform root = new GameObject("root").transform;
		ushort timed = ui.addEmptyGroup("timed", root);
		ushort looped = ui.addEmptyGroup("looped", root);
		Assert.True(ui.setTimeUI(timed, 4.5f * Engine.FrameTime));
		Assert.True(ui.setTimeUI(looped, Engine.FrameTime, true));
		Assert.False(ui.setTimeUI(999, 1f));

		for (int i = 0; i < 4; i++) { Engine.RunFrame(); ui.LateUpdate(); }
		Assert.NotNull(ui.getGameObject(timed));
		Engine.RunFrame(); ui.LateUpdate();
		Assert.Null(ui.getGameObject(timed));
		Engine.RunFrames(2); ui.LateUpdate();
		Assert.NotNull(ui.getGameObject(looped));
	}

	class Icon : MonoBehaviour { }

	[Fact]
	public void ComponentPoolKeepsUpToItsLimitAndHandsBackTheLastFirst()
	{
		Engine.Reset();
		var pool = new UIComponentPool<Icon>();
		pool.Initialize(2, new GameObject("root"));
		var icons = new List<Icon>();
		for (int i = 0; i < 3; i++) icons.Add(new GameObject("icon" + i).AddComponent<Icon>());
		icons.ForEach(pool.Push);

		// Past the limit the icon stays with its owner, active.
		Assert.True(icons[2].gameObject.activeSelf);
		Assert.False(icons[1].gameObject.activeSelf);
		Transform parent = new GameObject("list").transform;
		Assert.Same(icons[1], pool.Pop(parent));
		Assert.True(icons[1].gameObject.activeSelf);
		Assert.Same(parent, icons[1].transform.parent);
		Assert.Same(icons[0], pool.Pop(parent));
		Assert.Null(pool.Pop(parent));
	}

	// ---- DirtyWordManager -----------------------------------------------------------------------

	[Fact]
	public void DirtyWordsMatchAcrossKanaAndWidth()
	{
		var words = new ParamHolder<uint>();
		words.idList.Add(1);
		words.lineDict[1] = "1,ばか";
		var filter = new DirtyWordManager();
		filter.Initialize(words);

		Assert.True(filter.Contains("おまえはバカ"));
		Assert.True(filter.Contains("ﾊﾞｶだ"));
		Assert.False(filter.Contains("ばいか"));
		Assert.Equal("おまえは****", filter.Convert("おまえはバカ"));
	}

	// ---- C: stored user information -------------------------------------------------------------

	[Fact]
	public void UserInformationCountsOnlyWhenAllThreeAreStoredAndClearDropsHeaders()
	{
		Registry.Initialize();
		WebRequestManager.Setup(new GameObject("web"));
		bool had = C.LoadUserInformation();
		string login = C.loginCode, password = C.password, confirmation = C.confirmationCode;
		try
		{
			C.RegisterNewUserInformation("code", "pass", string.Empty);
			Assert.False(C.LoadUserInformation());
			C.RegisterNewUserInformation("code", "pass", "conf");
			Assert.True(C.LoadUserInformation());
			Assert.Equal("pass", C.password);

			WebRequestManager.SetHeaderKeyValue("X-Test", "1");
			C.ClearUserInformation();
			Assert.False(C.LoadUserInformation());
			Assert.Equal(string.Empty, C.loginCode);
			var headers = (Dictionary<string, string>)typeof(WebRequestManager).GetField("headers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.Empty(headers);
		}
		finally
		{
			if (had) C.RegisterNewUserInformation(login, password, confirmation);
		}
	}

	// ---- WebRequestManager ----------------------------------------------------------------------

	[Fact]
	public void UnconnectedErrorTakesTheNormalPathWithCode1000()
	{
		var holder = G.apiErrorConfigHolder;
		G.apiErrorConfigHolder = null;
		try
		{
			var actions = new List<LANRIVEX.Tables.ApiErrorConfig.eACTION>();
			var api = new LANRIVEX.Api.ApiLogin();
			api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.COMMON, null, (a, action) => actions.Add(action));
			WebRequestManager.OnUnconnectError(api, "connection refused");

			Assert.Equal(WebRequestManager.UnconnectedErrorId, api.m_errorCode);
			Assert.Equal(new[] { LANRIVEX.Tables.ApiErrorConfig.eACTION.NONE }, actions);
			Assert.False(WebRequestManager.IsEmergenceFatalApiError);
		}
		finally
		{
			G.apiErrorConfigHolder = holder;
		}
	}

	[Fact]
	public void FatalErrorDropsQueuedRequestsAndItsDialogLeadsToTheTitle()
	{
		Engine.Reset();
		var log = new List<string>();
		var ui = new List<Message>();
		var scheduler = new TaskScheduler(true);
		scheduler.AddTask(new Probe("ui", log, TaskType.CommonUI) { OnMessage = ui.Add }, 1);
		scheduler.AddTask(new Probe("load", log, TaskType.LoadTask), 2);
		WebRequestManager.Setup(new GameObject("web"));
		var holder = G.apiErrorConfigHolder;
		G.apiErrorConfigHolder = null;
		var actions = new List<LANRIVEX.Tables.ApiErrorConfig.eACTION>();
		var failed = new LANRIVEX.Api.ApiLogin();
		failed.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.COMMON, null, (a, action) => actions.Add(action));
		try
		{
			// A request still queued when the fatal error comes is dropped; the dialog opens once.
			Assert.False(WebRequestManager.WebRequest(new LANRIVEX.Api.ApiLogin()));
			WebRequestManager.OnFatalApiError(failed, null);
			for (int i = 0; i < 2; i++) { WebRequestManager.LateUpdate(); scheduler.LateUpdate(); }
			Message opened = Assert.Single(ui, m => m.ID == 10030);
			var dialog = (CommonModalWindowData)opened.param;
			Assert.Equal("unknown LANRIVEX.Api.ApiLogin error", dialog.text);

			// Its one close button tells the failing call NONE and goes to the title; sending stays
			// blocked until the reset.
			Assert.Single(dialog.ButtonSettings).action();
			scheduler.LateUpdate();
			Assert.Equal(new[] { LANRIVEX.Tables.ApiErrorConfig.eACTION.NONE }, actions);
			Assert.Contains("load:msg" + LoadTask.MessageID_GotoTitle, log);
			Assert.True(WebRequestManager.IsEmergenceFatalApiError);
			WebRequestManager.ResetFatalApiError();
			WebRequestManager.LateUpdate();
			Assert.Equal(1f, WebRequestManager.Progress());
		}
		finally
		{
			WebRequestManager.ResetFatalApiError();
			G.apiErrorConfigHolder = holder;
		}
	}

	[Fact]
	public void HashesAreLowercaseHexWithoutSeparators()
	{
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", WebRequestManager.Md5(string.Empty));
		Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", WebRequestManager.SHA256("abc"));
	}
}
