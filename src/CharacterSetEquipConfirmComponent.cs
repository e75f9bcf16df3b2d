/*
 * Confirmation dialog for applying an equipment set. It shows the set name, class icon, combined
 * battle power, a caller-supplied message and the set's items, and it reports the player's choice
 * through OnYes or OnNo. SetupByGameObjectData binds the named art objects, including the open and
 * close tween players and a background collider, so Setup, Open and Close rely on it having run
 * first. Open plays the opening tween and activates the collider's object. Close reverses both,
 * but only while IsOpen is set, so a repeated Close does nothing.
 */
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;
using LANRIVEX.Tables;

public class CharacterSetEquipConfirmComponent : GameObjectListComponentBase {

	[SerializeField] private UILabel setName;
	[SerializeField] private UISprite classIcon;
	[SerializeField] private UILabel battlePower;
    [SerializeField] private CharacterSetEquipItemsComponent itemViewComponent;
	[SerializeField] private UILabel message;

	public System.Action OnYes;
	public System.Action OnNo;

	/// <summary>
	/// Filled from tween0 and tween1; Dictionary.Add throws if either name is bound twice.
	/// </summary>
	private Dictionary<eANIMATION,Art_UIPlayTweens> appearAction = new Dictionary<eANIMATION,Art_UIPlayTweens>();
	[SerializeField] private Collider backgroundCollider;
	public bool IsOpen {
		get;
		private set;
	}

	private enum eANIMATION {
		OPEN,
		CLOSE,
	}

	private void onClickYes() {
		if(OnYes != null) {
			OnYes();
		}
	}

	private void onClickNo() {
		if(OnNo != null) {
			OnNo();
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj) {
		UIButton button;
        switch (obj.name) {
			case "text0":
				setName = obj.obj.GetComponent<UILabel>();
				break;

			case "icon0":
				classIcon = obj.obj.GetComponent<UISprite>();
				break;

			case "text1":
				battlePower = obj.obj.GetComponent<UILabel>();
				break;

			case "list0":
				AttachItemView(obj.obj);
				break;

			case "text2":
				message = obj.obj.GetComponent<UILabel>();
				break;
			case "text3":
                    // Fixed label text read from the string table when the object is bound;
                    // nothing later changes it.
                    obj.obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105559,1);
				break;

			case "button0":
				button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.onClickYes));
				// The yes button gets the OK sound and the no button the cancel sound.
				SoundTriggerComponent.AddSoundComponent(button,SoundTriggerComponent.eSoundType.SE_OK);
				break;

			case "button1":
				button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.onClickNo));
				SoundTriggerComponent.AddSoundComponent(button,SoundTriggerComponent.eSoundType.SE_CANCEL);
				break;

			case "tween0":
				appearAction.Add(eANIMATION.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			case "tween1":
				appearAction.Add(eANIMATION.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			case "node0":
				this.backgroundCollider = obj.obj.GetComponent<Collider>();
				break;
		}
	}

	private void AttachItemView(GameObject itemDetailRoot) {
        itemViewComponent = itemDetailRoot.gameObject.AddComponent<CharacterSetEquipItemsComponent>();
	}

	public void Setup(ItemBattleStatus characterStatus,eCLASS classCode,EquipmentSet editItem,string msgText) {
		// The shown power is character status plus equipment totals, the same sum the banner and
		// edit screens use.
		var totalStatus = characterStatus + editItem.Equipment.GetTotalStatus();

		setName.text = editItem.Name;
        // Uses the edit screen's class mapping, so a class it does not know leaves the sprite name
        // empty.
        classIcon.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(classCode);
		battlePower.text = totalStatus.TotalBattlePower.ToString();
		this.message.text = msgText;
		itemViewComponent.Setup(editItem.Equipment);
	}

	public void Open() {
		appearAction[eANIMATION.OPEN].Play();
		this.IsOpen = true;
		// The background collider's object is active only between Open and Close.
		this.backgroundCollider.gameObject.SetActive(true);
	}

	public void Close() {
		if(this.IsOpen) {
			appearAction[eANIMATION.CLOSE].Play();
			this.IsOpen = false;
			this.backgroundCollider.gameObject.SetActive(false);
		}
	}
}
