/*
 * Drives the arena matching top menu, which has random match, create party and party code buttons.
 * SetupByGameObjectData receives named child objects and keeps each button with its collider, the
 * open/close tweens and a touch-blocking collider. Clicks are forwarded to the public PushFree,
 * PushCreateParty and PushPartyCode actions. Each SetActive method switches one button between
 * usable and disabled. PlayTween raises the blocking collider for the open tween and drops it when
 * the close tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// ArenaMatchingTopComponent
/// </summary>
public class ArenaMatchingTopComponent : GameObjectListComponentBase
{
		// ボタンをクリックしたときに呼ばれるイベント
		public System.Action PushFree;
		private UIButton freeButton;
		private BoxCollider freeCollider;

		// ボタンをクリックしたときに呼ばれるイベント
		public System.Action PushCreateParty;
		private UIButton createPartyButton;
		private BoxCollider createPartyCollider;

		// ボタンをクリックしたときに呼ばれるイベント
		public System.Action PushPartyCode;
		private UIButton partyCodeButton;
		private BoxCollider partyCodeCollider;

		// タッチ防止コライダー
		private BoxCollider collision;

		// アニメーション種類
		public enum eAnimationType : byte
		{
				OPEN,
				CLOSE,
		}

		// アニメーションリスト
		private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens> ();

		protected override void Awake ()
		{
				base.Awake ();
		}

		/// <summary>
		/// Sets up by game object data.
		/// </summary>
		protected override void SetupByGameObjectData (GameObjectData obj)
		{
				base.SetupByGameObjectData (obj);


				// Names other than these six are ignored, and a repeated tween name would make
				// Dictionary.Add throw.
				switch (obj.name) {
				case "button0":
					freeButton = obj.obj.GetComponent<UIButton> ();
					freeCollider = obj.obj.GetComponent<BoxCollider> ();
					// Each button's NGUI click delegate goes through a private forwarder, so the
					// owner can set the public action at any time.
					EventDelegate.Add (freeButton.onClick, OnPushFree);
						break;
				case "button2":
					createPartyButton = obj.obj.GetComponent<UIButton> ();
					createPartyCollider = obj.obj.GetComponent<BoxCollider> ();
					EventDelegate.Add (createPartyButton.onClick, OnPushCreateParty);
						break;
				case "button3":
					partyCodeButton = obj.obj.GetComponent<UIButton> ();
					partyCodeCollider = obj.obj.GetComponent<BoxCollider> ();
					EventDelegate.Add (partyCodeButton.onClick, OnPushPartyCode);
						break;
				case "tween0":
					Tweens.Add (eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens> ());
						break;
				case "tween1": 
					Tweens.Add (eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens> ());
						break;
				case "collision":
					collision = obj.obj.GetComponent<BoxCollider>();
						break;
				}
				
		}

		#region ボタンのイベント
		/// <summary>
		/// ボタンをクリックしたときに動作する関数
		/// </summary>
		void OnPushFree ()
		{
				// A click with no listener assigned does nothing.
				if (PushFree != null) {
						PushFree ();
				}
		}

		/// <summary>
		/// ボタンをクリックしたときに動作する関数
		/// </summary>
		void OnPushCreateParty ()
		{
				if (PushCreateParty != null) {
						PushCreateParty ();
				}
		}

		/// <summary>
		/// ボタンをクリックしたときに動作する関数
		/// </summary>
		void OnPushPartyCode ()
		{
				if (PushPartyCode != null) {
						PushPartyCode ();
				}
		}
		#endregion

		/// <summary>
		/// 「ランダムマッチング」をアクティブにするかどうか
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetActiveFree (bool flag)
		{
				// Both the button and its collider are switched, so a disabled button neither
				// reacts nor receives touches.
				freeButton.enabled = flag;
				freeCollider.enabled = flag;

				if (flag) {
						// Passing true applies the Normal or Disabled look immediately instead of
						// fading to it.
						freeButton.SetState (UIButtonColor.State.Normal, true);
				} else {
						freeButton.SetState (UIButtonColor.State.Disabled, true);
				}
		}

		/// <summary>
		/// 「パーティ作成」をアクティブにするかどうか
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetActiveCreateParty (bool flag)
		{
				createPartyButton.enabled = flag;
				createPartyCollider.enabled = flag;

				if (flag) {
						createPartyButton.SetState (UIButtonColor.State.Normal, true);
				} else {
						createPartyButton.SetState (UIButtonColor.State.Disabled, true);
				}
		}


		/// <summary>
		/// 「パーティコード」をアクティブにするかどうか
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetActivePartyCode (bool flag)
		{
				partyCodeButton.enabled = flag;
				partyCodeCollider.enabled = flag;
				
				if (flag) {
						partyCodeButton.SetState (UIButtonColor.State.Normal, true);
				} else {
						partyCodeButton.SetState (UIButtonColor.State.Disabled, true);
				}

		}
		
		/// <summary>
		/// アニメーションの再生
		/// </summary>
		/// <param name="type">Type.</param>
		public void PlayTween (eAnimationType type, Action action = null)
		{
				// A type with no registered tween returns without touching the collider or calling
				// action.
				if (Tweens.ContainsKey (type) == false) {
						return;
				}
				
				if (type == eAnimationType.OPEN) {
						// The collider goes up before the open animation plays, so input is
						// blocked while the menu animates in.
						collision.gameObject.SetActive (true);
				}
				
				// The callback drops the collider only after CLOSE, then runs the caller's action.
				Tweens [type].Play(() => {

						if (type == eAnimationType.CLOSE) {
								collision.gameObject.SetActive (false);
						}
						
						if (action != null) {
								action ();
						}
				});
		}
}
