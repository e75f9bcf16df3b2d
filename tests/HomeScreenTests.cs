// Job 4, the home and common UI screens: the home header and footer over the signed-in user's data,
// and a system dialog opened and answered as the code does (CommonUITask's message, the button's own
// click handler). Each starts the program as the scene does, then adds the screens the sign-in adds.
using System.Collections.Generic;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class HomeScreenTests : System.IDisposable
{
	readonly List<string> m_exceptions = new List<string>();
	readonly Application.LogCallback m_onLog;

	public HomeScreenTests()
	{
		m_onLog = (text, stack, type) => { if (type == LogType.Exception) m_exceptions.Add(text + "\n" + stack); };
		Application.logMessageReceived += m_onLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= m_onLog;
		Engine.Reset();
	}

	static UILabel Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>();
	}

	[Fact]
	public void SystemMessageOpensAndItsButtonRunsTheCallback()
	{
		TestGame.StartTitle();
		TestGame.LoadCommon();
		bool closed = false;

		G.ShowSystemMessage("メンテナンスのお知らせ", () => closed = true);
		Engine.RunFrames(2);

		GameObject window = GameObject.Find("Grp_systemModal");
		Assert.NotNull(window);
		Assert.EndsWith("メンテナンスのお知らせ", window.transform.Find("Lbl_text").GetComponent<UILabel>().text);
		// One button: the one-button row shows, captioned "close".
		Assert.True(window.transform.Find("Grp_buttons1").gameObject.activeSelf);
		Assert.False(window.transform.Find("Grp_buttons2").gameObject.activeSelf);
		Assert.Equal(LANRIVEX.Tables.String.ConvertString(720900u), window.transform.Find("Grp_buttons1/Btn_0/Lbl_caption").GetComponent<UILabel>().text);

		window.transform.Find("Grp_buttons1/Btn_0").gameObject.SendMessage("OnClick");
		Assert.True(closed);
		Assert.True(Engine.RunUntil(() => !window.activeSelf, 30));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}
}
