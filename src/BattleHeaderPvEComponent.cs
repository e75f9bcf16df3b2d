/*
 * Holds the PvE header's three text labels, which are filled from children named "text0" to
 * "text2" during setup, and sets their text by enum key for BattleHeaderComponent.UpdatePvELabel.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHeaderPvEComponent : GameObjectListComponentBase
{
	public enum eLabel : byte
	{
		GOLD = 0,
		TREASURE,
		WING,
	}
	private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();

	protected override void Awake()
	{
		base.Awake();
	}

	override protected void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		
		switch (obj.name)
		{
            case "text0":
                Labels.Add(eLabel.GOLD, obj.obj.GetComponent<UILabel>());
                break;
            case "text1":
                Labels.Add(eLabel.TREASURE, obj.obj.GetComponent<UILabel>());
                break;
            case "text2":
                Labels.Add(eLabel.WING, obj.obj.GetComponent<UILabel>());
                break;
		}
	}

    public void UpdateLabel(eLabel label, string value)
    {
		// A label that was never registered is ignored instead of throwing.
		if (!Labels.ContainsKey(label))
		{
			return;
		}
		Labels[label].text = value;
    }
}
