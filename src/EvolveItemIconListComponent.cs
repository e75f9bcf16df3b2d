/// <summary>
/// Lays out three item icons in Left, Center and Right slots, one under each of the children
/// "node0", "node1" and "node2". SetData fills each slot with its id, or deactivates it for 0.
/// </summary>
public class EvolveItemIconListComponent : GameObjectListComponentBase
{
	public enum ePosition : byte
	{
		Left,
		Center,
		Right,
	}

	private System.Collections.Generic.Dictionary<ePosition, EvolveItemCountIconComponent> itemIcons = new System.Collections.Generic.Dictionary<ePosition, EvolveItemCountIconComponent>();
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "node0":
			// Each node gets its own instance of the shared icon prefab, with a plain count icon
			// component added. Setup must reach all three nodes, or SetData's dictionary lookups
			// throw.
			UnityEngine.GameObject left = NGUITools.AddChild(obj.obj, EvolveItemCountIconComponent.ItemIconPrefab);
			this.itemIcons.Add(ePosition.Left, left.AddComponent<EvolveItemCountIconComponent>());
			break;
		case "node1":
			UnityEngine.GameObject center = NGUITools.AddChild(obj.obj, EvolveItemCountIconComponent.ItemIconPrefab);
			this.itemIcons.Add(ePosition.Center, center.AddComponent<EvolveItemCountIconComponent>());
			break;
		case "node2":
			UnityEngine.GameObject right = NGUITools.AddChild(obj.obj, EvolveItemCountIconComponent.ItemIconPrefab);
			this.itemIcons.Add(ePosition.Right, right.AddComponent<EvolveItemCountIconComponent>());
			break;
		}
	}

	public void SetData(uint left, uint center, uint right)
	{
		// A 0 only deactivates the slot. The base icon's SetData never reactivates it, so a slot
		// hidden once stays hidden through later nonzero ids.
		if (left == 0)
		{
			this.itemIcons[ePosition.Left].gameObject.SetActive(false);
		}
		else
		{
			this.itemIcons[ePosition.Left].SetData(left);
		}

		if (center == 0)
		{
			this.itemIcons[ePosition.Center].gameObject.SetActive(false);
		}
		else
		{
			this.itemIcons[ePosition.Center].SetData(center);
		}

		if (right == 0)
		{
			this.itemIcons[ePosition.Right].gameObject.SetActive(false);
		}
		else
		{
			this.itemIcons[ePosition.Right].SetData(right);
		}
	}
}
