/*
 * Manages a background panel loaded from a prefab. Children named "background" plus a number are
 * collected under that number, and SetEnable shows one of them together with a shared collider
 * node while hiding the rest. Awake and SetDisableAll hide every background and the collider, and
 * PlayAnimation plays the fade tweens bound from "tween2" and "tween3".
 */
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

public class BackgroundTaskComponent : GameObjectListComponentBase
{
	public static string PrefabPath { get { return "UI/Common/Component/pre_Pnl_Bg"; } }
	public static GameObject Prefab { get { return G.dataloadManager.LoadAsGameObject( PrefabPath ); } }

	public enum eAnimationType
	{
		FadeIn,
		FadeOut,
	}

	private Dictionary<int, GameObject> backgroundObjects = new Dictionary<int, GameObject>();

	private GameObject colliderObject;

	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	public static BackgroundTaskComponent InstantiateComponent()
	{
		GameObject obj = GameObject.Instantiate( Prefab );
		return obj.AddComponent<BackgroundTaskComponent>();
	}

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		int id;
		switch ( obj.name )
		{
			case "node0":
				colliderObject = obj.obj;
				break;
			case "tween2" :
				animations[eAnimationType.FadeIn] = obj.obj.GetComponent<Art_UIPlayTweens>();
				break;
			case "tween3" :
				animations[eAnimationType.FadeOut] = obj.obj.GetComponent<Art_UIPlayTweens>();
				break;
		}
		if ( obj.name.Contains( "background" ) )
		{
			// The text left after removing "background" must parse as an int, so "background3"
			// becomes key 3. A non-numeric remainder makes int.Parse throw, and a repeated number
			// makes Add throw.
			id = int.Parse( obj.name.Replace( "background", string.Empty ) );
			backgroundObjects.Add( id, obj.obj );
		}
	}

	protected override void Awake()
	{
		base.Awake();
		foreach ( var obj in backgroundObjects )
		{
			obj.Value.SetActive( false );
		}
		colliderObject.SetActive( false );
	}


	/// <summary>
	/// Hides every other background, then shows the one for id together with the collider. An id
	/// with no background leaves everything hidden, the collider included.
	/// </summary>
	public void SetEnable( int id )
	{
		var needDisable = backgroundObjects.Where( obj => ( obj.Key != id ) ).Select( item => item.Value );
		foreach( var item in needDisable )
		{
			item.SetActive( false );
		}

		colliderObject.SetActive( false );

		if ( backgroundObjects.ContainsKey( id ) )
		{
			backgroundObjects[id].SetActive( true );
			colliderObject.SetActive( true );
		}
	}

	public void SetDisableAll()
	{
		colliderObject.SetActive( false );
		foreach ( var obj in backgroundObjects )
		{
			obj.Value.SetActive( false );
		}
	}

	public void PlayAnimation( eAnimationType type )
	{
		if ( animations.ContainsKey( type ) == false ) return;
		animations[type].Play();
	}
}
