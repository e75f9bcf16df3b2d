/*
 * Shows progress through an area's stages: stage name, difficulty sprite, two area images and a
 * row of stage icons with a marker on the current stage. MakeProgressComponent instantiates the
 * prefab under a parent and adds this component. SetupByGameObjectData caches the named widgets
 * and builds the nested UIProgressItems from the list child, and
 * InitializeAfterSetupGameObjectList collects the two area image sprites. ShowAndSetup shows the
 * object only for normal-category areas outside tutorial and training stages, and in that case
 * fills everything in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using LANRIVEX.Tables;


public class StageProgressComponent : GameObjectListComponentBase
{
	// ステージの最大数
	private const byte StageItemMax = 5;

	/// <summary>
	/// Index 0 is sprite0 and gets image img1; index 1 is sprite1 and gets img2.
	/// </summary>
	private List<UI2DSprite> areaImageSprites = new List<UI2DSprite>();

	// ステージ名
	private UILabel stageNameLabel;

	// 難易度
	private UISprite difficulty;

	// もちアイコン他
	private UIProgressItems progress;

	/// <summary>
	/// プログレス用Prefab.
	/// </summary>
	private static GameObject ProgressPrefab
	{
		get
		{
			return Resources.Load("UI/Global/Component/pre_Grp_stageProgress") as GameObject;
		}
	}

	/// <summary>
	/// プログレスコンポーネントを作成。
	/// </summary>
	public static StageProgressComponent MakeProgressComponent(Transform parent)
	{
		var obj = GameObject.Instantiate(ProgressPrefab) as GameObject;
		obj.transform.SetParentAndReset(parent);
		return obj.AddComponent<StageProgressComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "text0":
			stageNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			difficulty = obj.obj.GetComponent<UISprite>();
			break;
		case "list0":
			progress = new UIProgressItems(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		var items = this.CurrentGameObjectList;
		this.areaImageSprites.Add(items.FindByName("sprite0").GetComponent<UI2DSprite>());
		this.areaImageSprites.Add(items.FindByName("sprite1").GetComponent<UI2DSprite>());
	}
	
	/// <summary>
	/// プログレスを表示し、設定を行う。
	/// </summary>
	public void ShowAndSetup(List<StageData> nowAreaStages, StageData nowStage)
	{
		var areaData = AreaData.Get(nowStage.area_id);
		// A null area, any other area category, or a tutorial or training stage hides the object
		// and skips all setup.
		bool isShow = !areaData.IsNull && areaData.areaCategory == AreaData.eCATEGORY.NORMAL && nowStage.stage_type != eSTAGETYPE.TUTORIAL && nowStage.stage_type != eSTAGETYPE.TRAINING;
		this.gameObject.SetActive(isShow);

		if (!isShow)
		{
			return;
		}

		stageNameLabel.text = nowStage.name;
		difficulty.spriteName = "txt_stageDifficulty_" + (byte)nowStage.stage_difficulty;
		progress.Setup(nowAreaStages, nowStage);

		Sprite[] sprites = G.dataloadManager.LoadAsAreaImages(areaData.area_model_id);
		// Array.Find gives null when no image carries the name.
		this.areaImageSprites[0].sprite2D = Array.Find<Sprite>(sprites, (sprite) => sprite.name.Equals("img1"));
		this.areaImageSprites[1].sprite2D = Array.Find<Sprite>(sprites, (sprite) => sprite.name.Equals("img2"));
	}

	private class UIProgressItems
	{
		//-----変数-----
		private GameObject mochi;
		/// <summary>
		/// stageSprites[i] is icon i and stageNode[i] is node i+1 for i from 0 to 4. node0 is the
		/// marker, and icon5, node6, node7 and node8 are the three-stage boss icon, its node, and
		/// the five- and three-stage lines.
		/// </summary>
		private List<UISprite> stageSprites = new List<UISprite>();
		private List<GameObject> stageNode = new List<GameObject>();
		private UISprite stage3BossSprite;
		private GameObject stage3BossNode;
		private GameObject stage5line;
		private GameObject stage3line;

		////-----関数-----;
		public UIProgressItems(Art_GameObjectList objList)
		{
			this.mochi = objList.FindByName("node0");
			for (int i = 0; i < StageItemMax; i++)
			{
				this.stageSprites.Add(objList.FindByName("icon" + i).GetComponent<UISprite>());
				this.stageNode.Add(objList.FindByName("node" + (i + 1)));
			}

			this.stage3BossSprite = objList.FindByName("icon" + StageItemMax).GetComponent<UISprite>();
			this.stage3BossNode = objList.FindByName("node6");
			this.stage5line = objList.FindByName("node7");
			this.stage3line = objList.FindByName("node8");
		}

		public void Setup(List<StageData> nowAreaStages, StageData nowStage)
		{
			bool isFound = false;
			// Exactly three stages picks the three-stage layout; any other count uses the
			// five-stage one, which reads indices 0 to 4 and so needs at least five stages.
			bool isStage3 = nowAreaStages.Count == 3;

			this.stage5line.SetActive(!isStage3);
			this.stage3line.SetActive(isStage3);
			this.stage3BossSprite.gameObject.SetActive(isStage3);

			if (!isStage3)
			{
				for (byte i = 0; i < StageItemMax; ++i)
				{
					this.stageSprites[i].gameObject.SetActive(true);
					// !isFound lights every icon up to and including the current stage: with the
					// current stage at index 2, icons 0 to 2 are on and 3 and 4 are off.
					SetIcon(this.stageSprites[i], nowAreaStages[i].IsBossStage, (byte)(i + 1), !isFound);
					if (nowAreaStages[i] == nowStage)
					{
						this.mochi.transform.localPosition = this.stageNode[i].transform.localPosition;
						isFound = true;
					}
				}
				return;
			}

			for (byte i = 0; i < StageItemMax; ++i)
			{
				if (i < nowAreaStages.Count)
				{
					this.stageSprites[i].gameObject.SetActive(true);

					// In the three-stage layout the third stage always uses the boss slot and boss
					// sprite, whatever its IsBossStage.
					if (i != 2)
					{
						SetIcon(this.stageSprites[i], nowAreaStages[i].IsBossStage, (byte)(i + 1), !isFound);
					}
					else
					{
						SetIcon(this.stage3BossSprite, true, (byte)(i + 1), !isFound);
					}

					if (nowAreaStages[i] == nowStage)
					{
						if (i != 2)
						{
							this.mochi.transform.localPosition = this.stageNode[i].transform.localPosition;
						}
						else
						{
							this.mochi.transform.localPosition = this.stage3BossNode.transform.localPosition;
						}
						isFound = true;
					}
				}
				else
				{
					this.stageSprites[i].gameObject.SetActive(false);
				}
			}
		}

		private void SetIcon(UISprite icon, bool isBoss, byte stageNumber, bool isActive)
		{
			if (isBoss)
			{
				icon.spriteName = string.Format("spr_stageProgress_boss_{0}", (isActive ? "on" : "off"));
				return;
			}
			// D1 prints the 1-based number as is, e.g. a stage 2 after the current one gives
			// spr_stageProgress_zako_2_off.
			icon.spriteName = string.Format("spr_stageProgress_zako_{0:D1}_{1}", stageNumber, (isActive ? "on" : "off"));
		}
	}
}
