/*
 * Shows an unlock notice for either a new area or a new difficulty, along with the area's name and
 * two images, and relays taps on "node2" to OnTap. Both open paths call SetArea first and then
 * show exactly one of the two message nodes before playing the open tween. The two info labels are
 * filled once in InitializeAfterSetupGameObjectList, which also collects the image sprites in a
 * fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;

public class QuestNewAreaOpenComponent : GameObjectListComponentBase
{
	private enum eANIMATION : int
	{
		OPEN = 0,
		CLOSE,
	}
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	private UILabel areaNameLabel;

	private List<UI2DSprite> areaImageSprites = new List<UI2DSprite>();

	private GameObject areaMessage;
	private GameObject difficultyMessage;
	private UISprite difficultySprite;

	private UILabel newAreaOpenInfoLabel;
	private UILabel newDifficultyOpenInfoLabel;

	public Action OnTap;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "tween0":
				this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "node2": {
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, new EventDelegate.Callback(this.tap));
			}	break;
			case "node0":
				this.areaMessage = obj.obj;
				break;
			case "node1":
				this.difficultyMessage = obj.obj;
				break;
			case "icon0":
				this.difficultySprite = obj.obj.GetComponent<UISprite>();
				break;
			case "loc0":
				this.newDifficultyOpenInfoLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "loc1":
				this.newAreaOpenInfoLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text0":
				this.areaNameLabel = obj.obj.GetComponent<UILabel>();
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		var component = this.CurrentGameObjectList;
		// The order matters: index 0 ("2d0") receives the sprite named img1, and index 1 ("2d1")
		// receives img2 in SetArea.
		this.areaImageSprites.Add(component.FindByName("2d0").GetComponent<UI2DSprite>());
		this.areaImageSprites.Add(component.FindByName("2d1").GetComponent<UI2DSprite>());

		// These texts are set once here and are not refreshed when the notice opens again.
		this.newDifficultyOpenInfoLabel.text = G.stringsParamHolder.Param<string>(3276901u, 1);
		this.newAreaOpenInfoLabel.text = G.stringsParamHolder.Param<string>(3276902u, 1);
	}

	void tap()
	{
		if (this.OnTap != null)
		{
			this.OnTap();
		}
	}



	public void OpenDifficulty(eSTAGE_DIFFICULTY difficulty, byte areaid)
	{
		this.SetArea(areaid);

		// The sprite name comes from the enum's byte value, so a difficulty whose value is 2
		// selects "txt_stageDifficulty_2".
		string spriteName = "txt_stageDifficulty_" + ((byte)difficulty).ToString();
		this.difficultySprite.spriteName = spriteName;

		// Hides the area message and shows the difficulty one, so only one message is visible at a
		// time.
		this.areaMessage.SetActive(false);
		this.difficultyMessage.SetActive(true);
		this.anim[eANIMATION.OPEN].Play();
	}

	public void OpenArea(byte areaid)
	{
		this.SetArea(areaid);

		this.areaMessage.SetActive(true);
		this.difficultyMessage.SetActive(false);
		this.anim[eANIMATION.OPEN].Play();
	}

	/// <summary>
	/// Close leaves the message nodes as they are; the next OpenArea or OpenDifficulty sets them
	/// again.
	/// </summary>
	public void Close(Action onTweenEnd)
	{
		this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}

	/// <summary>
	/// Looks up the area row by id and loads that model's images. Array.Find returns null when no
	/// sprite has the name, so a missing image leaves that sprite slot empty.
	/// </summary>
	private void SetArea(byte areaid)
	{
		var data = AreaData.Get(areaid);
		var sprites = G.dataloadManager.LoadAsAreaImages(data.area_model_id);
		this.areaImageSprites[0].sprite2D = Array.Find<Sprite>(sprites, (sprite) => {
			return sprite.name.Equals("img1");
		});
		this.areaImageSprites[1].sprite2D = Array.Find<Sprite>(sprites, (sprite) => {
			return sprite.name.Equals("img2");
		});
		this.areaNameLabel.text = data.name;
	}
}
