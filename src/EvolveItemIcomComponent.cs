/// <summary>
/// Variant of the count icon that never shows counts: it hides the count label and "label1". For id
/// 0 it skips loading and deactivates itself, and any nonzero id reactivates it.
/// </summary>
public class EvolveItemIcomComponent : EvolveItemCountIconComponent
{
	protected override void Awake()
	{
		base.Awake();
		this.countLabel.gameObject.SetActive(false);
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "label1":
			obj.obj.SetActive(false);
			break;
		}
	}

	public override void SetData(uint itemId)
	{
		if (itemId != 0)
		{
			base.SetData(itemId);
		}
		this.gameObject.SetActive(itemId != 0);
	}
}
