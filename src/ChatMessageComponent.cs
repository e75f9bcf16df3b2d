/*
 * Fills one chat message prefab from a ChatMessageData and plays its tweens. Awake caches the
 * prefab's object list and, when a node0 exists, adds a face icon whose own object list holds the
 * hair and face sprites. SetMessage stores the data and colour, then redraws the message text,
 * name, face, time label, optional icon and background tint. The three tween methods play the
 * prefab's tween0, tween1 or tween2 groups, each with an optional completion callback.
 */
using System;
using UnityEngine;
using LANRIVEX.Task;


public class ChatMessageComponent : MonoBehaviour
{
	/// <summary>
	/// The hour is right-aligned to width 2 and the minute is zero-padded. For example, 9:05 gives
	/// " 9:05 " followed by the date part.
	/// </summary>
	private const string TimeLabelFormat = "{0, 2}:{1:D2} {2}";
	/// <summary>
	/// Month right-aligned to width 2 and day zero-padded, for example March 7 gives " 3/07".
	/// </summary>
	private const string DateLabelFormat = "{0, 2}/{1:D2}";

	public ChatMessageData MessageData { get; private set; }

	public ColorData BackgroundColor = null;

	private Art_GameObjectList m_GameObjectList= null;
	/// <summary>
	/// Object list of the added face icon; it stays null when the prefab has no node0.
	/// </summary>
	private Art_GameObjectList m_FaceGameObjectList = null;



	public void Awake()
	{
		this.m_GameObjectList = this.GetComponent<Art_GameObjectList>();
		if ( this.m_GameObjectList == null )
		{
			TriLogger.Log( "ChatMessage GameObjectList none" );
		}
		// Only prefabs with node0 get a face icon, and UpdateMessage checks the same node before
		// setting face sprites.
		if (this.m_GameObjectList.FindByName("node0"))
		{
			GameObject FaceIcon = NGUITools.AddChild(this.m_GameObjectList.FindByName("node0"), Resources.Load(@"UI/Chat/Component/pre_Grp_FaceIcon") as GameObject);
			if ( FaceIcon == null )
			{
				TriLogger.Log( "pre_Grp_FaceIcon none" );
			}
			this.m_FaceGameObjectList = FaceIcon.GetComponent<Art_GameObjectList>();
			if ( this.m_FaceGameObjectList == null )
			{
				TriLogger.Log( "pre_Grp_FaceIcon GameObjectList none" );
			}
		}


		// MessageData is cleared so UpdateMessage does nothing until SetMessage supplies data.
		this.MessageData = null;
	}
	
	
	private void UpdateMessage()
	{
		if( this.MessageData == null )
		{
			return;
		}
		this.m_GameObjectList.FindByName("text0").GetComponent< UILabel >().text = this.MessageData.Message;
		if (this.m_GameObjectList.FindByName("text1"))
		{
			this.m_GameObjectList.FindByName("text1").GetComponent< UILabel >().text = this.MessageData.Name;
		}
		if (this.m_GameObjectList.FindByName("node0"))
		{
			// Each code is split into bytes that form a sprite name. For example, the bytes 1, 23
			// and 4 give "pc_01_023_004".
			byte[] hair = NyIDParser.PcNpcBytesFromID(MessageData.HairCode);
			byte[] face = NyIDParser.PcNpcBytesFromID(MessageData.FaceCode);
			this.m_FaceGameObjectList.FindByName( "icon0" ).GetComponent< UISprite >().spriteName = "pc_"+hair[0].ToString("D2")+"_"+hair[1].ToString("D3")+"_"+hair[2].ToString("D3");
			this.m_FaceGameObjectList.FindByName( "icon1" ).GetComponent< UISprite >().spriteName = "pc_"+face[0].ToString("D2")+"_"+face[1].ToString("D3")+"_"+face[2].ToString("D3");
		}
		
		this.UpdateTimeMessage();
		this.CheckAndUpdateIcon();
		if ( this.BackgroundColor != null )
		{
			// The colour goes to icon0 of the message prefab itself, not the face icon's icon0.
			this.m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().color = this.BackgroundColor.color;
		}
	}

	void CheckAndUpdateIcon()
	{

		this.m_GameObjectList.FindByName( "text0" ).GetComponent< UILabel >().text = this.MessageData.Message;
		// This icon1 belongs to the message prefab, not the face icon. An empty sprite name hides
		// it by scaling it to zero.
		this.m_GameObjectList.FindByName( "icon1" ).GetComponent< UISprite >().spriteName = this.MessageData.IconSpriteName;
		if ( string.IsNullOrEmpty( this.MessageData.IconSpriteName ) )
		{
			this.m_GameObjectList.FindByName( "icon1" ).GetComponent< UISprite >().transform.localScale = Vector3.zero;
		}
		else
		{
			this.m_GameObjectList.FindByName( "icon1" ).GetComponent< UISprite >().transform.localScale = Vector3.one;
		}
	}

	public void SetMessage( ChatMessageData message, ColorData color )
	{
		this.BackgroundColor = color;
		this.MessageData = message;
		this.UpdateMessage();
	}
	
	public void AllTweenPlay(Action action = null)
	{
		this.m_GameObjectList.FindByName( "tween0" ).GetComponent< Art_UIPlayTweens >().Play( action );
	}

	public void AllTweenReverse(Action action = null)
	{
		this.m_GameObjectList.FindByName( "tween1" ).GetComponent< Art_UIPlayTweens >().Play( action );
	}

	public void ImmediateRemove(Action action = null)
	{
		this.m_GameObjectList.FindByName( "tween2" ).GetComponent< Art_UIPlayTweens >().Play( action );
	}

	void UpdateTimeMessage()
	{
		DateTime time = MessageData.Time.UnixTimeToDateTime();
		// Messages from today's local date show a fixed label in place of month and day.
		string date = (time.Date == DateTime.Now.Date) ? "今日" : string.Format(DateLabelFormat, time.Month, time.Day);
		this.m_GameObjectList.FindByName( "text2" ).GetComponent< UILabel >().text = string.Format(TimeLabelFormat, time.Hour, time.Minute, date);
	}

}
