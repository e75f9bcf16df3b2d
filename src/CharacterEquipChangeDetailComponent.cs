/*
 * Runs the equipment-change confirmation panel. SetupByGameObjectData binds named child objects to
 * fields: the blocking collider, open/close tweens, the item banner, scroll view, labels and OK
 * button. The owner fills the panel through one of the SetData overloads and the text/visibility
 * setters. It then opens or closes the panel with PlayAnimation and learns of confirmation through
 * the PushOK callback.
 */
using UnityEngine;
using System.Collections.Generic;

using LANRIVEX;
using LANRIVEX.Utils;


using LANRIVEX.Tables;

/*-------------------------------------------------------------------------------
	キャラクター装備変更画面コンポーネント
-------------------------------------------------------------------------------*/
public class CharacterEquipChangeDetailComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open,
		Close,
	}

	/// <summary>
	/// Raised by OnOkButton when the OK button is clicked; nothing happens if no handler is
	/// assigned.
	/// </summary>
	public System.Action PushOK;

	private ItemOutlineBannerComponent currentItemBanner;

	private UIScrollView scrollView;

	private UIButton okButton;

	private UISprite okButtonSprite;

	/// <summary>
	/// Filled by the "tween0" and "tween1" children. A type that was never registered makes
	/// PlayAnimation do nothing.
	/// </summary>
	private Dictionary<eAnimationType , Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private EquipDetailComponent equipDetailComponent;

	private Collider collision;

	private UILabel messageLabel;
	private UILabel titleLabel;
	private GameObject bannerNode;
	private GameObject messageNode;

	#region UnityMethods
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		// Each case matches one child name in the list. Fields whose child is absent stay null,
		// and the setters that use them would throw.
		switch( obj.name)
		{
			case "node0":
			{
				collision = obj.obj.GetComponent<Collider>();
			}
			break;
			
			case "tween0":
			{
				animations[eAnimationType.Open] = obj.obj.GetComponent<Art_UIPlayTweens>();
			}
			break;

			case "tween1":
			{
				animations[eAnimationType.Close] = obj.obj.GetComponent<Art_UIPlayTweens>();
			}
			break;

			case "btn_item_now":
			{
				currentItemBanner = ItemOutlineBannerComponent.InstantiateComponent( obj.obj );
			}
			break;

			case "itemList_scrollView":
			{
				scrollView = obj.obj.GetComponent<UIScrollView>();
			}
			break;

			case "node1":
			{
				// The detail view is created at runtime from EquipDetailComponent.Prefab under
				// "node1" rather than taken from the hierarchy.
				GameObject equipDetailObject = NGUITools.AddChild( obj.obj , EquipDetailComponent.Prefab );
				equipDetailComponent = equipDetailObject.AddComponent<EquipDetailComponent>();
			}
			break;
			case "text0":
			{
				this.messageLabel = obj.obj.GetComponent<UILabel>();
			}
			break;

			case "text1":
			{
				this.titleLabel = obj.obj.GetComponent<UILabel>();
				// A default title from the string table; SetTitle can replace it later.
				titleLabel.text = G.stringsParamHolder.Param<string>(  105555u , 1);
			}
			break;
			case "button0":
			{
				okButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(okButton.onClick , OnOkButton);
				SoundTriggerComponent.AddSoundComponent( okButton , SoundTriggerComponent.eSoundType.SE_OK );
			}
			break;

			case "button1":
			{
				okButtonSprite = obj.obj.GetComponent<UISprite>();
			}
			break;

			case "node2":
			{
				this.bannerNode = obj.obj;
			}
			break;

			case "node3":
			{
				this.messageNode = obj.obj;
			}
			break;
		}
	}
	#endregion

	/// <summary>
	/// The collider is switched on before the open tween starts. It is switched off only in the
	/// completion callback of the close tween, so input stays blocked for the whole close
	/// animation.
	/// </summary>
	public void PlayAnimation( eAnimationType type )
	{
		if( animations.ContainsKey(type))
		{
			if( type  == eAnimationType.Open)
			{
				collision.gameObject.SetActive(true);
			}

			animations[type].Play(delegate() {
				if( type  == eAnimationType.Close )
				{
					collision.gameObject.SetActive(false);
				}});
		}
	}

	public void SetTitle( string title )
	{
		this.titleLabel.text = title;
	}

	public void SetMessage(string message )
	{
		this.messageLabel.text = message;
	}

	public void SetActiveChangeBanner( bool flag )
	{
		this.bannerNode.SetActive(flag);
	}

	public void SetActiveMessage(bool flag)
	{
		this.messageNode.SetActive(flag);
	}

	/// <summary>
	/// Used when comparing against a slot. The banner shows the candidate item, and the slot and
	/// class go to the detail view along with it.
	/// </summary>
	public void SetData( Equipment.RegionSlot regionSlot , ItemInfo afterItemInfo , LANRIVEX.Tables.eCLASS classcode )
	{
		this.currentItemBanner.SetData(afterItemInfo ,null);

		this.equipDetailComponent.SetData( regionSlot , afterItemInfo , classcode );

		// スクロールを一番上に戻す。
		this.scrollView.verticalScrollBar.value = 0;	
	}

	/// <summary>
	/// Overload without slot or class, for showing a single item on its own.
	/// </summary>
	public void SetData( ItemInfo itemInfo )
	{
		this.currentItemBanner.SetData(itemInfo ,null);

		this.equipDetailComponent.SetData( itemInfo );

		// スクロールを一番上に戻す。
		this.scrollView.verticalScrollBar.value = 0;	
	}

	private void OnOkButton()
	{
		if( PushOK != null )
		{
			PushOK();
		}
	}
}
