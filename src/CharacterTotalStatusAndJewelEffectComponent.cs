/*
 * Shows a character's total equipment status and its difference through every
 * ItemStatusParamViewComponent below this object.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using UnityEngine;

public class CharacterTotalStatusAndJewelEffectComponent : MonoBehaviour
{
	CharacterInfoForEquipment currentCharacter;

	List<ItemStatusParamViewComponent> paramViews = new List<ItemStatusParamViewComponent>();
	void Start()
	{
		paramViews = GetComponentsInChildren<ItemStatusParamViewComponent>().ToList();
		// SetData may run before Start, while the view list is still empty, so the stored
		// character is applied again here.
		if(currentCharacter != null)
		{
			SetData(currentCharacter);
		}
	}
	
	public void SetData(CharacterInfoForEquipment info)
	{
		currentCharacter = info;
		ItemBattleStatus totalStatus = info.GetTotalStatus();
		ItemBattleStatus diffStatus = info.GetDiffStatus();
		paramViews.ForEach(item => item.SetData(totalStatus, diffStatus));
	}
}
