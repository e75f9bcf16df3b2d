/*
 * Edit panel for one equipment set. It shows the set's name, class and combined battle power,
 * passes stats to a switchable parameter view, lists the set's items, and raises events for
 * renaming and for copying between the set and the character. SetupByGameObjectData binds the art
 * objects one at a time, and InitializeAfterSetupGameObjectList then adds the parameter switcher
 * from four objects looked up by name; Setup needs both to have run. A submitted name goes out
 * through OnSubmitSetName, and ResetBeforeName lets the caller put the old name back in the label
 * and the input.
 */
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;
using LANRIVEX.Tables;

public class CharacterSetEquipEditComponent : GameObjectListComponentBase {

	[SerializeField] private UILabel setName;
	[SerializeField] private UIInput inputName;
	[SerializeField] private UISprite classIcon;
	[SerializeField] private UILabel battlePower;
	[SerializeField] private UIButton setToCharaButton;
    [SerializeField] private CharacterSetEquipItemsComponent itemViewComponent;
    [SerializeField] private CharacterEquipSwitchableParameterComponent paramSwitchComponent;

	public System.Action OnSetToCharacter;
	public System.Action OnCharacterToSet;
	public System.Action<string> OnSubmitSetName;

	private Dictionary<eANIMATION,Art_UIPlayTweens> appearAction = new Dictionary<eANIMATION,Art_UIPlayTweens>();

	public bool IsOpen {
		get;
		private set;
	}
	private enum eANIMATION {
		OPEN,
		CLOSE,
	}

	private enum eVIEWMODE {
		BASIC,
		ELEMENT,
	}

	private void onSetToCharacter() {
		if(OnSetToCharacter != null) {
			OnSetToCharacter();
		}
	}

	private void onCharacterToSet() {
		if(OnCharacterToSet != null) {
			OnCharacterToSet();
		}
	}

	private void onSubmitSetName() {
		if(OnSubmitSetName != null) {
			OnSubmitSetName(this.inputName.value);
		}
	}

	/// <summary>
	/// Artで作成されたプレハブを対応したコンポーネントに割り当てる
	/// </summary>
	/// <param name="obj">Obj.</param>
	protected override void SetupByGameObjectData(GameObjectData obj) {
        switch (obj.name) {
			case "node0":	// 通常ステータス表示モード
			// These names are recognised but need no binding here.
			case "itemList_scrollView":
				break;

			case "node1":	// アイテムリスト
				// The item view goes on a detail prefab loaded under this node, not on the node
				// itself.
				AttachItemView(obj.obj);
				break;
			case "text0":
				setName = obj.obj.GetComponent<UILabel>();
				// The name input must sit on the label's parent; submitting it sends the input's
				// current value to OnSubmitSetName.
				this.inputName = setName.transform.parent.gameObject.GetComponent<UIInput>();
				EventDelegate.Add(this.inputName.onSubmit,new EventDelegate.Callback(this.onSubmitSetName));
				break;
			case "icon0":
				classIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "button1":
				UIButton button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.onSetToCharacter));
				// Kept so that Setup can turn the button back on.
				this.setToCharaButton = button;
				SoundTriggerComponent.AddSoundComponent(button,SoundTriggerComponent.eSoundType.SE_PUSH);
				break;
			case "button2":	// キャラ装備⇒現在の装備セット
				button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.onCharacterToSet));
				SoundTriggerComponent.AddSoundComponent(button,SoundTriggerComponent.eSoundType.SE_PUSH);
				break;
			case "text1":
				battlePower = obj.obj.GetComponent<UILabel>();
				break;
			case "text2":
                    // Fixed label text from the string table, the same entry the confirm dialog
                    // uses.
                    obj.obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105559,1);
				break;
			case "tween0":
				appearAction.Add(eANIMATION.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				appearAction.Add(eANIMATION.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}


	/// <summary>
	/// Runs after the per-object binding. list0, list1, icon1 and button0 are not handled in
	/// SetupByGameObjectData and go straight to the parameter switcher here.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList() {
		Art_GameObjectList artGameList = this.CurrentGameObjectList;
		this.paramSwitchComponent = this.gameObject.AddComponent<CharacterEquipSwitchableParameterComponent>();
		this.paramSwitchComponent.AttachArtGameObject(
			artGameList.FindByName("list0").GetComponent<Art_GameObjectList>(),
			artGameList.FindByName("list1").GetComponent<Art_GameObjectList>(),
			artGameList.FindByName("icon1").GetComponent<UISprite>(),
			artGameList.FindByName("button0").GetComponent<UIButton>()
		);
	}

	private GameObject LoadItemDetailPrefab() {
		return Resources.Load("UI/Common/Component/pre_Grp_equipSetDetail") as GameObject;
	}

	private void AttachItemView(GameObject itemDetailRoot) {
		// Existing children are removed first, so the loaded detail prefab is the only child.
		itemDetailRoot.DestroyAllChildren();
		var prefab = NGUITools.AddChild(itemDetailRoot,LoadItemDetailPrefab());
        this.itemViewComponent = prefab.gameObject.AddComponent<CharacterSetEquipItemsComponent>();
	}


	public void Setup(ItemBattleStatus characterStatus,CharacterEquipSetController.EditEquipmentSet editItem) {
		// The stats view gets the summed status and, separately, the jewel-effect status of the
		// equipment alone.
		var totalEquipStatus = characterStatus + editItem.Data.Equipment.GetTotalStatus();
		var totalJewel = editItem.Data.Equipment.GetJewelEffectStatus();

		setName.text = editItem.Data.Name;
		// Both the label and the input are set, so an edit starts from the current name.
		inputName.value = editItem.Data.Name;
		this.classIcon.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(editItem.ClassCode);
		this.battlePower.text = totalEquipStatus.TotalBattlePower.ToString();
		this.paramSwitchComponent.Setup(totalEquipStatus,totalJewel);
		this.setToCharaButton.isEnabled = true;	// 常に装備変更できる
        this.itemViewComponent.Setup(editItem.Data.Equipment);
	}

	/// <summary>
	/// Writes the given name back to both the label and the input, so the caller can undo a name
	/// the player submitted.
	/// </summary>
	public void ResetBeforeName(string beforeName) {
		this.setName.text = beforeName;
		this.inputName.value = beforeName;
	} 


	/// <summary>
	/// Maps KNIGHT, HEALER and HUNTER to their job sprites; any other class returns an empty
	/// string. The confirm dialog uses it too.
	/// </summary>
	public static string ClassCodeToSpriteName(eCLASS classCode) {
		switch(classCode) {
		case eCLASS.KNIGHT:
			return "txt_job_1";
		case eCLASS.HEALER:
			return "txt_job_2";
		case eCLASS.HUNTER:
			return "txt_job_3";
		default:
			return string.Empty;
		}
	}

	public void Open() {
		appearAction[eANIMATION.OPEN].Play();
		this.IsOpen = true;
	}

	/// <summary>
	/// Unlike the confirm dialog, there is no background collider to toggle here.
	/// </summary>
	public void Close() {
		if(this.IsOpen) {
			appearAction[eANIMATION.CLOSE].Play();
			this.IsOpen = false;
		}
	}
}
