/*
 * Manages chat balloons shown above lobby members' heads. Two pools, normal and small (the small
 * one is used when the member's IsSmallBalloonPosition is set), hold components made from prefabs
 * under a root object that is parented to the UI camera and moved to its layer. PopBalloon picks a
 * pool, takes a balloon from it, opens the balloon at the model's head node and then re-layers
 * both pools by pop time. CloseAllBalloon closes the shown balloons but keeps them, while
 * DeleteAllBalloon, also run by OnRelease, destroys them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LANRIVEX.Task;

public class LobbyChatBalloonController
{
	public interface IChatBalloonComponent
	{
		string		FriendCode		{ get; }
		long		PopTime			{ get; }
		bool		IsBlank			{ get; }
		
		void Open(BalloonMessage data, Transform modelTransform);
		void UpdateDepth(int depth);
		
		void ForceClose();
		void Close();
	}

	/// <summary>
	/// Rebuilds the message through the base constructor from the already stripped text, then
	/// copies the icon name from the source, because parsing the stripped text again may not find
	/// the leading token.
	/// </summary>
	public class BalloonMessage : ChatMessageData
	{
		public BalloonMessage(LobbyVisibleChatMessageData message):
			base(message.Type, message.FriendCode, message.Name, message.HairCode, message.FaceCode, message.Message, message.Time)
		{
			this.IconSpriteName = message.IconSpriteName;
		}

		public bool IsEmpty()
		{
			// Uses the same 30-second emptiness rule as LobbyVisibleChatMessageData.
			return string.IsNullOrEmpty(this.FriendCode) || (G.gameDateTime.Now - this.Time.UnixTimeToDateTime()).TotalSeconds > 30.0;
		}
	}

	private List<LobbyChatBalloonComponent> balloons;
	private List<LobbyChatSmallBalloonComponent> smallBalloons;
	private GameObject balloonPrefab	= null;
	private GameObject smallBalloonPrefab = null;
	private GameObject balloonRoot		= null;

	public LobbyChatBalloonController()
	{
		balloons		= new List<LobbyChatBalloonComponent>();
		smallBalloons	= new List<LobbyChatSmallBalloonComponent>(); 

		balloonRoot = new GameObject("ChatBalloonRoot");
		balloonRoot.transform.SetParentAndReset(G.g_uiCamera.transform);
		ChangeLayer.Change(balloonRoot, G.g_uiCamera.layer, false);

		balloonPrefab		= UnityEngine.Resources.Load("UI/Common/Component/pre_Grp_huki-lobby")	as GameObject;
		smallBalloonPrefab	= UnityEngine.Resources.Load("UI/Common/Component/pre_Grp_huki-far")	as GameObject;
	}
	
	public void PopBalloon(QuestTask.RoomMemberInfo roomModel, LobbyVisibleChatMessageData message)
	{
		var balloonMessage = new BalloonMessage(message);

		IChatBalloonComponent balloon = null;

		if(roomModel.IsSmallBalloonPosition)
		{
			balloon = GetBalloon(roomModel.FriendCode, smallBalloons,	smallBalloonPrefab);
		}
		else
		{
			balloon = GetBalloon(roomModel.FriendCode, balloons,		balloonPrefab);
		}

		balloon.Open(balloonMessage, roomModel.Component.Model.GetNodeTransform(LANRIVEX.Units.eMODELNODES.HEAD));

		// Normal balloons get depths from 30 upwards and small balloons from 0 upwards.
		DepthUpdateByTime(balloons,		30);
		DepthUpdateByTime(smallBalloons, 0);
	}

	/// <summary>
	/// Reuses the balloon already bound to this friend code, else the first blank one, else
	/// instantiates the prefab under the root and adds it to the pool. Pools only ever grow here.
	/// </summary>
	private T GetBalloon<T>(string friendCode, List<T> balloons, GameObject balloonPrefab) where T : LobbyChatSmallBalloonComponent
	{
		var balloon = balloons.Find(item => item.FriendCode == friendCode);

		if (balloon != null)
		{
			return balloon;
		}

		balloon = balloons.Find(item => item.IsBlank);
		
		if (balloon == null)
		{
			var balloonGameObject = UnityEngine.Object.Instantiate(balloonPrefab) as GameObject;
			balloonGameObject.transform.SetParentAndReset(balloonRoot.transform);
			
			balloon = balloonGameObject.AddComponent<T>();
			
			balloons.Add(balloon);
		}

		return balloon;
	}

	private static void DepthUpdateByTime<T>(List<T> components, int depthOffset) where T : LobbyChatSmallBalloonComponent
	{
		// Orders balloons by PopTime, then gives open balloons consecutive depths and blank ones
		// the base depth. Example: offset 30 with PopTimes 2 (blank), 5 and 9 gives depths 30, 30
		// and 31.
		components.Sort((x, y) => x.PopTime.CompareTo(y.PopTime));

		var depth = depthOffset;

		for(int i = 0; i < components.Count; i++)
		{
			if (components[i].IsBlank == false)
			{
				components[i].UpdateDepth(depth);
				depth++;
			}
			else
			{
				components[i].UpdateDepth(depthOffset);
			}
		}
	}

	public void CloseAllBalloon()
	{
		// Closes only the open balloons; the objects stay in the pools for reuse.
		foreach(var balloon in balloons)
		{
			if (balloon.IsBlank == false)
			{
				balloon.ForceClose();
			}
		}

		foreach(LobbyChatSmallBalloonComponent balloon in smallBalloons)
		{
			if (balloon.IsBlank == false)
			{
				balloon.ForceClose();
			}
		}
	}

	public void DeleteAllBalloon()
	{
		// Destroys every pooled object and empties both pools, so later PopBalloon calls
		// instantiate new balloons.
		foreach(var balloon in balloons)
		{
			GameObject.Destroy(balloon.gameObject);
		}
		
		foreach(LobbyChatSmallBalloonComponent balloon in smallBalloons)
		{
			GameObject.Destroy(balloon.gameObject);
		}
		
		balloons.Clear();
		smallBalloons.Clear();
	}

	public void OnRelease()
	{
		this.DeleteAllBalloon();
	}
}
