/*
 * Shows an item name in a panel that has open and close tweens. Setup caches the name label and
 * the tween0 and tween1 players. Open writes the name and plays the open tween, while Close plays
 * the close tween.
 */
using System.Collections.Generic;

public class GachaCompositionItemInfoComponent : GameObjectListComponentBase
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE
	}

	private Dictionary<GachaCompositionItemInfoComponent.eANIMATION, Art_UIPlayTweens> anim = new Dictionary<GachaCompositionItemInfoComponent.eANIMATION, Art_UIPlayTweens>();

	private UILabel itemNameLabel;

	public GachaCompositionItemInfoComponent()
	{
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text0":
			this.itemNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "tween0":
			this.anim.Add(GachaCompositionItemInfoComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.anim.Add(GachaCompositionItemInfoComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	public void Open(string itemName)
	{
		this.itemNameLabel.text = itemName;
		this.anim[GachaCompositionItemInfoComponent.eANIMATION.OPEN].Play();
	}

	public void Close()
	{
		// Leaves the label text unchanged; the next Open overwrites it.
		this.anim[GachaCompositionItemInfoComponent.eANIMATION.CLOSE].Play();
	}
}
