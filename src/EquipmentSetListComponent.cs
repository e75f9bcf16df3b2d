/*
 * Creates one EquipmentSetComponent under each btn_set1..btn_set5 object from the shared prefab,
 * and Initialize resets every entry to the no-set state.
 */
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;

/// <summary>
/// 装備設定リストを表示するため
/// </summary>
public class EquipmentSetListComponent : GameObjectListComponentBase
{
    GameObject equipmentSetPrefab;

    private List<EquipmentSetComponent> equipmentSetList = new List<EquipmentSetComponent>();

    protected override void Awake()
    {
        // Loaded before base.Awake, since SetupByGameObjectData instantiates it for each set
        // button.
        equipmentSetPrefab = EquipmentSetComponent.Prefab;

        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "btn_set1":
            case "btn_set2":
            case "btn_set3":
            case "btn_set4":
            case "btn_set5":
                // AddChild places the prefab under the button; entries are kept in the order
                // SetupByGameObjectData receives them.
                equipmentSetList.Add(NGUITools.AddChild(obj.obj, equipmentSetPrefab).AddComponent<EquipmentSetComponent>());
                break;
        }
    }

    public void Initialize()
    {
        foreach (var id in equipmentSetList)
        {
            id.SetData(null);
        }
    }
}
