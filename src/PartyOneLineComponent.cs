/*
 * Binds a one-row party member entry and fills it with name, ready state, owner mark, face icon
 * and total power. SetupByGameObjectData stores the widgets by child name, builds the face icon
 * under "node0" and hooks "trigger0" clicks to PushTrigger. Setup needs every widget bound and
 * shows the row; Clear only hides it.
 */
using System;
using UnityEngine;

/// <summary>
/// バーが一つだけのParty表示用。
/// </summary>
public class PartyOneLineComponent : GameObjectListComponentBase
{
	private UILabel nameLabel;
	private GameObject readyIcon;
	private GameObject ownerIcon;
	private UISprite bgSprite;
	private UILabel totalPowerLabel;

	private FaceIconComponent faceIconComponent;

	public System.Action PushTrigger;

	#region implemented abstract members of GameObjectListComponentBase

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "text0":
				this.nameLabel = obj.obj.GetComponent<UILabel>();
				break;
			
			case "icon0":
				this.readyIcon = obj.obj;
				break;
			
			case "icon1":
				this.ownerIcon = obj.obj;
				break;
			
			case "icon2":
				this.bgSprite = obj.obj.GetComponent<UISprite>();
				break;

			// Any existing children under the node are destroyed first, so a fresh face icon
			// instance is the only child.
			case "node0":
				// 顔アイコンをつける
				AttachFaceIcon(obj.obj);
				break;
			
			case "text1":
				this.totalPowerLabel = obj.obj.GetComponent<UILabel>();
				break;
			
			case "trigger0":
				var trigger = obj.obj.GetComponent<UIEventTrigger>();

				EventDelegate.Add(trigger.onClick, OnPushTrigger);
				break;
			
			default:
				break;
		}
	}

	#endregion

	private void AttachFaceIcon(GameObject faceIconRoot)
	{
		faceIconRoot.DestroyAllChildren();

		var iconPrefab = FaceIconComponent.GetPrefab();
		var iconObj = UnityEngine.Object.Instantiate(iconPrefab);
		// The instance is parented under the node and its transform reset, then given the
		// FaceIconComponent that Setup calls to draw hair and face.
		iconObj.transform.SetParentAndReset(faceIconRoot.transform);

		faceIconComponent = iconObj.AddComponent<FaceIconComponent>();
	}

	private void OnPushTrigger()
	{
		if (PushTrigger != null)
		{
			PushTrigger.Invoke();
		}
	}

	/// <summary>
	/// Activates the row first, so a row hidden by Clear reappears when it is filled again.
	/// </summary>
	public void Setup(string name, bool isReady, bool isOwner, uint hairId, uint faceId, uint totalPower)
	{
		gameObject.SetActive(true);

		nameLabel.text			= name;
		SwitchReady(isReady);
		ownerIcon.SetActive(isOwner);
		faceIconComponent.UpdateIcon(hairId, faceId);
		// The "#,0" format groups thousands with no decimals, giving "12,345" for 12345 in a
		// culture that uses commas.
		totalPowerLabel.text	= totalPower.ToString("#,0");
	}

	public void SwitchReady(bool isReady)
	{
		readyIcon.SetActive(isReady);

		// The background sprite swaps together with the ready icon, so both stay in step whenever
		// the ready state changes.
		bgSprite.spriteName = !isReady ? "bg_boxPlayerStatus_ready" : "bg_boxPlayerStatus_normal";
	}

	/// <summary>
	/// パーティ情報を空にする
	/// </summary>
	public void Clear()
	{
		gameObject.SetActive(false);
	}
}
