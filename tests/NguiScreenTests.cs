/*
 * Checks two NGUI screens. The end-of-service title panel opens with its alpha tween, its open
 * button sends one URL and clears the current button, and its close tween hides the back
 * collision. The tab control calls back once on a tap and ignores a tap on the tab already
 * checked.
 */
using UnityEngine;
using Xunit;

/// <summary>Screens of the program driven through the NGUI stand-in: the end-of-service title panel from the program's start, and the tab control.</summary>
public class NguiScreenTests
{
	[Fact]
	public void TheEndOfServiceTitleOpensAndItsButtonOpensTheSite()
	{
		// The program's start shows the end-of-service title; its panel opens with its tween.
		TestGame.StartTitle();
		var panel = Object.FindObjectOfType<PnlTitleEndComponent>();
		Transform collision = panel.transform.Find("Col_back");
		Assert.True(collision.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => !panel.transform.Find("Tween_open").GetComponent<TweenAlpha>().enabled, 60));

		// Cleared so only the URL from this tap is compared.
		Application.OpenedUrls.Clear();
		panel.transform.Find("Btn_open").SendMessage("OnClick");
		Assert.Equal(new[] { "https://www.sample-games.example/preregister/" }, Application.OpenedUrls);
		Assert.Null(UIButton.current);

		bool closed = false;
		// The callback sets the flag once the close tween ends.
		panel.PlayTween(PnlTitleEndComponent.eAnimationType.CLOSE, () => closed = true);
		Assert.True(Engine.RunUntil(() => closed, 30));
		Assert.False(collision.gameObject.activeSelf);
		// This class has no Dispose, so the engine is reset here.
		Engine.Reset();
	}

	[Fact]
	public void TabControlSwitchesOnATapAndKeepsTheActiveTabChecked()
	{
		Engine.Reset();
		var tabs = new UITabControl();
		var toggles = new UIToggle[3];
		int switches = 0, switchedTo = -1;
		for (int i = 0; i < 3; i++)
		{
			var tab = new GameObject("tab" + i, typeof(UIButton), typeof(UIToggle));
			toggles[i] = tab.GetComponent<UIToggle>();
			tabs.AddTab(tab, index => { switches++; switchedTo = index; });
		}
		tabs.SetDefaultTab(0);
		// One frame lets the default tab's toggle take its checked state.
		Engine.RunFrame();
		Assert.True(toggles[0].value);

		toggles[2].SendMessage("OnClick");
		Assert.Equal(1, switches);
		Assert.Equal(2, switchedTo);
		Assert.False(toggles[0].value);
		Assert.True(toggles[2].value);

		// A second tap on the active tab fires no switch, so the count stays 1.
		toggles[2].SendMessage("OnClick");
		Assert.Equal(1, switches);
		Assert.True(toggles[2].value);
	}
}
