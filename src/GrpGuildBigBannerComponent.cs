/*
 * Drives a large guild banner that shows one of three button groups: join request, withdraw
 * request, or accept and decline an invitation. SetupByGameObjectData finds the buttons inside
 * nested Art_GameObjectList children and hooks each click to a handler. Each handler forwards the
 * public guildID to its matching action, and the decline handler also forwards guildName. SetMode
 * shows one group and hides the others, while SetJoinRequestActive and SetWithDrawActive toggle a
 * single group.
 */
using System;
using UnityEngine;
using LANRIVEX;

public class GrpGuildBigBannerComponent : GameObjectListComponentBase
{
	protected override void Awake ()
	{
		base.Awake ();
	}

	// ボタンラベルの差分
	public enum eMode : byte
	{
		JOINREQUEST,		// 参加申請モード
		WITHDRAW,			// 取り下げモード
		JOIN_OR_DENIED,		// 加入&拒否モード
	}

	/// <summary>
	/// Set by the caller; all four click callbacks pass this value.
	/// </summary>
	public int guildID;
	/// <summary>
	/// Sent only by the decline callback.
	/// </summary>
	public string guildName = string.Empty;

	public System.Action<int> PushJoinApplyRequest;
	private UIButton joinRequestButton;
	private BoxCollider joinRequestCollider; 
	private GameObject joinRequestNode;

	public System.Action<int> PushJoinApplyCancel;
	private UIButton withDrawButton;
	private BoxCollider withDrawCollider; 
	private GameObject withDrawNode;

	private GameObject joinOrDeniedNode;
	public System.Action<int> PushInvitedApply; //加入ボタン
	private UIButton joinButton;
	private BoxCollider joinCollider;
	public System.Action<int, string> PushInvitedDenied; //辞退ボタン
	private UIButton deniedButton;
	private BoxCollider deniedCollider;

	private GameObject guildBannerNode;


	/// <summary>
	/// list0, list1 and list2 are nested lists whose buttons are looked up by name. In list2,
	/// button0 is decline and button1 is join. node2 is kept for GetBannerTransform.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name) {
		case "list0":
			joinRequestNode = obj.obj;
			joinRequestButton = obj.obj.GetComponent<Art_GameObjectList> ().FindByName("button0").GetComponent<UIButton> ();
			joinRequestCollider = obj.obj.GetComponent<Art_GameObjectList> ().FindByName("button0").GetComponent<BoxCollider> ();
			EventDelegate.Add(joinRequestButton.onClick, OnPushJoinRequest);
			break;

		case "list1":
			withDrawNode = obj.obj;
			withDrawButton = obj.obj.GetComponent<Art_GameObjectList> ().FindByName("button0").GetComponent<UIButton> ();
			withDrawCollider = obj.obj.GetComponent<Art_GameObjectList> ().FindByName("button0").GetComponent<BoxCollider> ();
			EventDelegate.Add(withDrawButton.onClick, OnPushWithDraw);
			break;

		case "list2":
			joinOrDeniedNode = obj.obj;
			deniedButton = obj.obj.GetComponent<Art_GameObjectList> ().FindByName ("button0").GetComponent<UIButton> ();
			deniedCollider = obj.obj.GetComponent<Art_GameObjectList> ().FindByName ("button0").GetComponent<BoxCollider> ();
			EventDelegate.Add (deniedButton.onClick, OnPushDenied);
			joinButton = obj.obj.GetComponent<Art_GameObjectList> ().FindByName ("button1").GetComponent<UIButton> ();
			joinCollider = obj.obj.GetComponent<Art_GameObjectList> ().FindByName ("button1").GetComponent<BoxCollider> ();
			EventDelegate.Add (joinButton.onClick, OnPushJoin);
			break;

		case "node2":
			guildBannerNode = obj.obj;
			break;
		}
	}

	private void OnPushJoinRequest()
	{
		if (PushJoinApplyRequest != null)
		{
			PushJoinApplyRequest(guildID);
		}
	}

	private void OnPushWithDraw()
	{
		if (PushJoinApplyCancel != null)
		{
			PushJoinApplyCancel(guildID);
		}
	}

	private void OnPushJoin()
	{
		if (PushInvitedApply != null)
		{
			PushInvitedApply(guildID);
		}
	}

	private void OnPushDenied()
	{
		// Does nothing when no listener is assigned; otherwise passes both ID and name.
		if (PushInvitedDenied != null)
		{
			PushInvitedDenied(guildID, guildName);
		}
	}

	public void SetMode(eMode mode)
	{
		// Each case sets all three nodes, so no group from an earlier mode stays visible. A value
		// outside the enum changes nothing.
		switch(mode)
		{
		case eMode.JOINREQUEST:
			joinRequestNode.SetActive (true);
			withDrawNode.SetActive (false);
			joinOrDeniedNode.SetActive (false);
			break;

		case eMode.WITHDRAW:
			joinRequestNode.SetActive (false);
			withDrawNode.SetActive (true);
			joinOrDeniedNode.SetActive (false);
			break;

		case eMode.JOIN_OR_DENIED:
			joinRequestNode.SetActive (false);
			withDrawNode.SetActive (false);
			joinOrDeniedNode.SetActive (true);
			break;
		}
	}

	public Transform GetBannerTransform()
	{
		return guildBannerNode.transform;
	}

	/// <summary>
	/// Unlike SetMode, this leaves the other group nodes as they are.
	/// </summary>
	public void SetJoinRequestActive(bool flag)
	{
		joinRequestNode.SetActive (flag);
	}

	public void SetWithDrawActive(bool flag)
	{
		withDrawNode.SetActive (flag);
	}

}
