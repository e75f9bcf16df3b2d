/*
 * Sets up an evolve-item inventory panel as the base class walks its named children. It writes a
 * string-table caption into text0 and turns each of the four child lists into an
 * EvolveItemIconListComponent with three numeric keys. Each list's own text0 label also gets a
 * caption.
 */
using UnityEngine;

public class EvolveItemInventoryComponent : GameObjectListComponentBase
{
	public EvolveItemInventoryComponent()
	{
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "text0":
				obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(327697u, 1);
				break;
			case "list0":
			{
				EvolveItemIconListComponent iconList = obj.obj.AddComponent<EvolveItemIconListComponent>();
				iconList.SetData(13111328u, 13111360u, 13111392u);
				// Each list prefab must hold a child named text0 that has a UILabel, because the
				// result of FindByName is used directly.
				obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(393234u, 1);
				break;
			}
			case "list1":
			{
				EvolveItemIconListComponent iconList = obj.obj.AddComponent<EvolveItemIconListComponent>();
				iconList.SetData(13115424u, 13115456u, 13115488u);
				obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(393235u, 1);
				break;
			}
			case "list2":
			{
				EvolveItemIconListComponent iconList = obj.obj.AddComponent<EvolveItemIconListComponent>();
				iconList.SetData(13119520u, 13119552u, 13119584u);
				obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(393236u, 1);
				break;
			}
			case "list3":
			{
				EvolveItemIconListComponent iconList = obj.obj.AddComponent<EvolveItemIconListComponent>();
				// This list passes zero for its first and last keys and sets only the middle one;
				// how zero is treated is up to SetData.
				iconList.SetData(0u, 13123616u, 0u);
				obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(393237u, 1);
				break;
			}
		}
	}
}
