// The steps the job tests share: the game started as the scene does, a saved account signed in from
// the title's tap to the home (or its next login), and frames run until a condition holds while the
// game-server stand-in answers in real time.
using System;
using System.Reflection;
using System.Threading;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public static class TestGame
{
	/// <summary>Starts the game as the scene does and runs frames until the (end-of-service) title is up.</summary>
	public static TitleTask StartTitle()
	{
		// The game-server stand-in answers as the proxy from the first request on.
		TestServer.Instance.UseAsProxy();
		// A new start has no stage task; the one an earlier test left is not the program's.
		G.g_stageTask = null;
		Engine.Reset();
		new GameObject("GameMainObject").AddComponent<GameMainObject>();
		Assert.True(Engine.RunUntil(() => G.taskScheduler.IsTask(TaskType.TitleTask), 300));
		Engine.RunFrames(10);
		TitleFlagController.SetVisited(eTITLEFLAG.AGREEMENT);
		return (TitleTask)G.taskScheduler.GetTask(TaskType.TitleTask);
	}

	/// <summary>
	/// The title panel's tap (PnlTitleComponent.PushTitle = OnPushTitle): it asks destination/info,
	/// then posts MessageID_LoginRequest. The end-of-service title has no such panel, so the test taps.
	/// </summary>
	public static void TapTitle(TitleTask title)
	{
		typeof(TitleTask).GetMethod("OnPushTitle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(title, null);
	}

	/// <summary>
	/// A saved account past the tutorial signs in from the title and the program goes on by itself,
	/// through LoginTask, to the home (QuestTask's lobby). The account is one the server signed up;
	/// the device keeps its codes and the tutorial's flags, as the device of a returning player does.
	/// Returns the player's friend code.
	/// </summary>
	public static string SignInToHome(string name = "Player")
	{
		// Missions cleared that an earlier test's player was notified of are not this one's.
		G.UserInfo.CleardMissionIds.Clear();
		TitleTask title = StartTitle();
		string friendCode = TestServer.Instance.AddPlayer(name);
		string[] account = TestServer.Instance.AccountOf(friendCode);
		C.RegisterNewUserInformation(account[0], account[1], account[2]);
		LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", 0);
		foreach (G.eTUTORIALFLAG flag in Enum.GetValues(typeof(G.eTUTORIALFLAG))) G.TutorialFlagControl.SetVisited(flag);
		Login(title);
		// The home's lobby opens.
		Assert.True(Wait(() => G.taskScheduler.IsTask(TaskType.QuestTask) && UnityEngine.Object.FindObjectOfType<LobbyScreenComponent>() != null
			&& UnityEngine.Object.FindObjectOfType<LobbyScreenComponent>().IsOpened, 30), "the home did not open");
		Engine.RunFrames(10);
		return friendCode;
	}

	/// <summary>The same account's next login: the program started again, the title's tap, and frames run until the login opens the given task.</summary>
	public static void SignInAgain(TaskType opens)
	{
		Login(StartTitle());
		Assert.True(Wait(() => G.taskScheduler.IsTask(opens)), "the login did not open " + opens);
	}

	/// <summary>The title's tap as the login title takes it: its createUI adds the load task; the end-of-service title has none.</summary>
	public static void Login(TitleTask title)
	{
		G.taskScheduler.AddTask(new LoadTask(), 50);
		TapTitle(title);
	}

	/// <summary>Waits for the system dialog an API error opens, taps its close button and returns its text.</summary>
	public static string CloseErrorDialog()
	{
		GameObject dialog = null;
		Assert.True(Wait(() => (dialog = GameObject.Find("Grp_systemModal")) != null && dialog.activeInHierarchy), "no error dialog");
		string text = dialog.transform.Find("Lbl_text").GetComponent<UILabel>().text;
		Engine.RunFrames(20);
		dialog.transform.Find("Grp_buttons1/Btn_0").gameObject.SendMessage("OnClick");
		return text;
	}

	/// <summary>Runs the routine, then the action when it has ended.</summary>
	public static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action done)
	{
		yield return routine;
		done();
	}

	/// <summary>Runs frames until the condition holds, for up to the given seconds of real time.</summary>
	public static bool Wait(Func<bool> condition, int seconds = 15)
	{
		DateTime until = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > until) return false;
			Engine.RunFrame();
			Thread.Sleep(2);
		}
		return true;
	}

	/// <summary>Runs frames until the condition holds, for up to the given frames; each frame waits a little.</summary>
	public static bool RunUntil(Func<bool> condition, int maxFrames)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			Engine.RunFrame();
			Thread.Sleep(10);
		}
		return condition();
	}
}

/// <summary>The exceptions the engine logs from the log's creation until it is disposed (a test class's life).</summary>
public sealed class ExceptionLog : System.Collections.Generic.List<string>, IDisposable
{
	readonly Application.LogCallback m_onLog;

	public ExceptionLog()
	{
		m_onLog = (text, stack, type) => { if (type == LogType.Exception) Add(text + "\n" + stack); };
		Application.logMessageReceived += m_onLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= m_onLog;
	}
}
