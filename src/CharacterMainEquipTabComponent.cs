/*
 * Builds the main equipment tab of the character screen: one item icon for each of six slots
 * (three weapons, body, head, accessory) and one lock sprite per slot, found by name while the
 * layout list is set up. SetIcons stores the given character equipment and, once the icons exist,
 * shows each slot either as its equipped item or as a lock when the region allows fewer slots than
 * the slot number. Awake calls SetIcons again with the stored equipment, so data handed over
 * before the icons existed is applied then. Tapping an icon forwards its slot and item to the
 * equipment-change task.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterMainEquipTabComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Keyed by character slot; the slot numbers passed to InstantiateItemIcon are 1-based within
    /// each region, so WEAPON1..WEAPON3 become WEAPON region slots 1..3.
    /// </summary>
    Dictionary<CharacterInfoForEquipment.eEQUIPMENT, EquipItemIconComponent> equipIcons = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, EquipItemIconComponent>();
    /// <summary>
    /// Lock sprite per slot, shown in place of the icon when that slot is locked.
    /// </summary>
    Dictionary<CharacterInfoForEquipment.eEQUIPMENT, UISprite> lockIcons = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, UISprite>();
    CharacterInfoForEquipment currentEquipment;
    

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "weapon0":
                equipIcons[CharacterInfoForEquipment.eEQUIPMENT.WEAPON1] = InstantiateItemIcon(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON,1,obj.obj);
                break;
            case "weapon1":
                equipIcons[CharacterInfoForEquipment.eEQUIPMENT.WEAPON2] = InstantiateItemIcon(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON, 2, obj.obj);
                break;
            case "weapon2":
                equipIcons[CharacterInfoForEquipment.eEQUIPMENT.WEAPON3] = InstantiateItemIcon(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON, 3, obj.obj);
                break;
            case "armor0":
                equipIcons[CharacterInfoForEquipment.eEQUIPMENT.BODY] = InstantiateItemIcon(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.BODY, 1, obj.obj);
                break;
            case "armor1":
                equipIcons[CharacterInfoForEquipment.eEQUIPMENT.HEAD] = InstantiateItemIcon(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.HEAD, 1, obj.obj);
                break;
            case "accessory0":
                equipIcons[CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY] = InstantiateItemIcon(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.ACCESSORY, 1, obj.obj);
                break;
            case "lock_we0":
                lockIcons[CharacterInfoForEquipment.eEQUIPMENT.WEAPON1] = obj.obj.GetComponent<UISprite>();
                break;
            case "lock_we1":
                lockIcons[CharacterInfoForEquipment.eEQUIPMENT.WEAPON2] = obj.obj.GetComponent<UISprite>();
                break;
            case "lock_we2":
                lockIcons[CharacterInfoForEquipment.eEQUIPMENT.WEAPON3] = obj.obj.GetComponent<UISprite>();
                break;
            case "lock_ar0":
                lockIcons[CharacterInfoForEquipment.eEQUIPMENT.BODY] = obj.obj.GetComponent<UISprite>();
                break;
            case "lock_ar1":
                lockIcons[CharacterInfoForEquipment.eEQUIPMENT.HEAD] = obj.obj.GetComponent<UISprite>();
                break;
            case "lock_ac0":
                lockIcons[CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY] = obj.obj.GetComponent<UISprite>();
                break;
			// This button only gets its OK sound and is hidden at once; nothing in this class
			// shows it again.
			case "button0":
				SoundTriggerComponent.AddSoundComponent(obj.obj, SoundTriggerComponent.eSoundType.SE_OK);
				obj.obj.SetActive(false);
				break;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        SetIcons(currentEquipment);
    }


    /// <summary>
    /// Creates the icon under parent for the given region and 1-based slot, with OnEquipIcon as its
    /// tap handler.
    /// </summary>
    private EquipItemIconComponent InstantiateItemIcon(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION region, byte slot, GameObject parent)
    {
        return EquipItemIconComponent.InstantiateItemIcon(parent, region, slot, OnEquipIcon);
    }

    /// <summary>
    /// キャラクターの装備アイコンをセットする
    /// </summary>
    /// <param name="equipment"></param>
    public void SetIcons(CharacterInfoForEquipment equipment)
    {
        // Skips until the layout icons exist or data arrives; arriving data is kept so Awake can
        // apply it later.
        if (equipment != null)
        {
            currentEquipment = equipment;
        }
        if (equipIcons.Count == 0 || equipment == null)
        {
            return;// ロード中
        }

        currentEquipment = equipment;

        // Every icon is cleared first, so a slot that becomes locked or loses its item keeps no
        // leftover item.
        foreach (var icon in equipIcons)
        {
            icon.Value.Initialize(null);
        }
        foreach (var icon in equipIcons)
        {
            // A slot counts as locked only if its region is restricted and a lock sprite was
            // registered for it.
            var locked = IsLocked(icon.Value.RegionSlot) && lockIcons.ContainsKey(icon.Key);
            icon.Value.gameObject.SetActive(!locked);
            lockIcons[icon.Key].gameObject.SetActive(locked);
            if (!locked)
            {
                var item = equipment.Equipment.GetItemInfo(icon.Key);
                icon.Value.Initialize(item);
                // The background sprite is on only for a real item; a null item and an item with
                // Id 0 both count as empty.
                icon.Value.SetEnableBGSprite((item != null) && (item.Id != 0));
            }
            else
            {
                // Locked slots are initialized with no item and the locked flag.
                icon.Value.Initialize(null, locked);
            }
        }
    }

    /// <summary>
    /// A slot is locked when its number exceeds the count the restriction feature allows for its
    /// region; with 2 weapon slots available, slot 3 (WEAPON3) is locked, and a count of 0 locks
    /// every slot of that region.
    /// </summary>
    private bool IsLocked(LANRIVEX.Utils.Equipment.RegionSlot regionSlot)
    {
        int availableNum = G.RestrictionFeature.GetAvailableEquipmentSlotCont(regionSlot.Region);
        return regionSlot.Slot > availableNum;
    }

    /// <summary>
    /// Tap handler for every icon: passes the icon's region slot and its current item to
    /// CharacterEquipTask.SelectEquipChangeItemMessage.
    /// </summary>
    private void OnEquipIcon(EquipItemIconComponent icon)
    {
        LANRIVEX.Task.CharacterEquipTask.SelectEquipChangeItemMessage(icon.RegionSlot, icon.currentItemInfo);
    }
}
