using UnityEngine;
using Xunit;

/// <summary>Screens of the program driven through the NGUI stand-in: the end-of-service title panel and the tab control.</summary>
public class NguiScreenTests
{
	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	[Fact]
	public void TitleEndPanelAnswersItsButtonAndPlaysItsTweens()
	{
		Engine.Reset();
		var root = new GameObject("pnl_title_end");
		var list = root.AddComponent<Art_GameObjectList>();
		GameObject button = Child(root, "button0"), collision = Child(root, "collision"), open = Child(root, "tween0"), close = Child(root, "tween1");
		button.AddComponent<UIButton>();
		collision.SetActive(false);
		var sprite = Child(root, "bg").AddComponent<UISprite>();
		var fadeIn = sprite.gameObject.AddComponent<TweenAlpha>();
		fadeIn.from = 0f; fadeIn.to = 1f; fadeIn.duration = 0.5f; fadeIn.tweenGroup = 99; fadeIn.enabled = false;
		var fadeOut = Child(root, "fg").AddComponent<TweenAlpha>();
		fadeOut.duration = 0.2f; fadeOut.tweenGroup = 99; fadeOut.enabled = false;
		open.AddComponent<Art_UIPlayTweens>().targetObject = sprite.gameObject;
		close.AddComponent<Art_UIPlayTweens>().targetObject = fadeOut.gameObject;
		foreach (GameObject go in new[] { button, collision, open, close }) list.GameObjectList.Add(new GameObjectData(go.name, go));
		var panel = root.AddComponent<PnlTitleEndComponent>();

		UIButton pressed = null;
		panel.PushAction = () => pressed = UIButton.current;
		button.SendMessage("OnClick");
		Assert.Same(button.GetComponent<UIButton>(), pressed);
		Assert.Null(UIButton.current);

		bool opened = false;
		panel.PlayTween(PnlTitleEndComponent.eAnimationType.OPEN, () => opened = true);
		Assert.True(collision.activeSelf);
		Engine.RunFrames(5);
		Assert.False(opened);
		Assert.InRange(sprite.alpha, 0.1f, 0.9f);
		Assert.True(Engine.RunUntil(() => opened, 30));
		Assert.Equal(1f, sprite.alpha);
		Assert.False(fadeIn.enabled);

		bool closed = false;
		panel.PlayTween(PnlTitleEndComponent.eAnimationType.CLOSE, () => closed = true);
		Assert.True(Engine.RunUntil(() => closed, 10));
		Assert.False(collision.activeSelf);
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
		Engine.RunFrame();
		Assert.True(toggles[0].value);

		toggles[2].SendMessage("OnClick");
		Assert.Equal(1, switches);
		Assert.Equal(2, switchedTo);
		Assert.False(toggles[0].value);
		Assert.True(toggles[2].value);

		toggles[2].SendMessage("OnClick");
		Assert.Equal(1, switches);
		Assert.True(toggles[2].value);
	}
}
