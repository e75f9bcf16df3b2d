/*
 * Shows one equipment set as a banner with the set's name, the battle power of the character
 * combined with the set's equipment, and icons for the first weapon slot and the body slot.
 * SetupByGameObjectData binds the named art objects to the fields and wires the edit button, so it
 * must run before Setup. Setup fills the banner from an EditEquipmentSet and keeps that set, which
 * the edit button later hands to OnEditEquipSet.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using UnityEngine;

public class CharacterSetEquipBannerComponent : GameObjectListComponentBase {

	[SerializeField] private UIButton editButton;
	[SerializeField] private UILabel setName;
	[SerializeField] private UILabel battlePower;
    [SerializeField] private ItemIconComponent weaponItem;
    [SerializeField] private ItemIconComponent bodyItem;

	/// <summary>
	/// Set by the last Setup call; the edit button passes this exact instance to OnEditEquipSet.
	/// </summary>
	private CharacterEquipSetController.EditEquipmentSet editEquipmentSet;
    public System.Action<CharacterEquipSetController.EditEquipmentSet> OnEditEquipSet;

	private void editEquipSet() {
		if(OnEditEquipSet != null) {
			OnEditEquipSet(editEquipmentSet);
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj) {
		switch (obj.name) {
            case "button" :
                editButton = obj.obj.GetComponent<UIButton>();
                // A click runs editEquipSet, which does nothing while OnEditEquipSet is
                // unassigned.
                EventDelegate.Add(this.editButton.onClick, new EventDelegate.Callback(this.editEquipSet));
                break;
            case "text0":
                setName = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                battlePower = obj.obj.GetComponent<UILabel>();
                break;
            case "node0":
                // The icon is a new child made from the shared icon prefab under this node, not a
                // component on the node itself.
                weaponItem = CreateIcon(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1,obj.obj);
                break;
            case "node1":
                bodyItem = CreateIcon(CharacterInfoForEquipment.eEQUIPMENT.BODY,obj.obj);
                break;
		}
	}

    private ItemIconComponent CreateIcon(CharacterInfoForEquipment.eEQUIPMENT equipmentType,GameObject parent) {
        var obj =  NGUITools.AddChild(parent, ItemIconComponent.ItemIconPrefab);
        var component = obj.AddComponent<ItemIconComponent>();
        return component;
    }

	public void Setup(ItemBattleStatus characterStatus,CharacterEquipSetController.EditEquipmentSet item) {
        editEquipmentSet = item;
        setName.text = item.Data.Name;
        // A blank set shows "-" for power and hides both icons instead of reading anything from
        // its equipment.
        if(!item.IsBlank) {
            var totalEquipStatus = item.Data.Equipment.GetTotalStatus() + characterStatus;
            
            battlePower.text = totalEquipStatus.TotalBattlePower.ToString();

            var weapon = item.Data.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1);
            weaponItem.gameObject.SetActive(true);
            weaponItem.Initialize(weapon);

            var body = item.Data.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.BODY);
            bodyItem.gameObject.SetActive(true);
            bodyItem.Initialize(body);
        } else {
            battlePower.text = "-";
            weaponItem.gameObject.SetActive(false);
            bodyItem.gameObject.SetActive(false);
        }
        // Runs for blank and filled sets alike, so a locked set stays visible but its button
        // cannot be pressed.
        editButton.isEnabled = !item.IsButtonLock;
    }
}
