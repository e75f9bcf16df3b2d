/*
 * Adds the user's total stone count to a common modal window, read again each time it opens.
 */
using LANRIVEX;
using UnityEngine;

public class CommonModalStoneComponent : CommonModalWindowComponent
{
	UILabel stoneCountLabel;    
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "text5":
			{
				stoneCountLabel = obj.obj.GetComponent<UILabel>();
				break;
			}
		}
	}

	public override void Open(LANRIVEX.Task.CommonModalWindowData data)
	{
		//現在のストーン量
		stoneCountLabel.text = G.UserInfo.stone.GetTotalStone().ToString();
		// The label is filled before base.Open so it is current when the window opens.
		base.Open(data);
	}
}
