/*
 * Creates one UI prefab group through its own UIManager and applies text, sprite, visibility,
 * slider and tween settings to it, tracking how long it should stay. Two setup paths exist: one
 * resolves child objects by name through an Art_GameObjectList, the other goes through UIManager
 * setters. Both set m_duration from the args and may then override it; SpriteEffectManager counts
 * it down and calls Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// 汎用Prefabを丸裸のまま使えるようにするエフェクト処理
	/// OpenやCloseといったイベントの処理は接続先で行ってもらって
	/// Duration分の時間が立つと削除位置が返るのでその時に削除ってとるんで
	/// </summary>
	public class SpriteEffect
	{
		private UIManager m_uiManager;
		ushort m_uiid;
		public float m_duration;
		public bool m_isloop;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SpriteEffect()
		{
			m_uiManager = new UIManager();
			m_uiid = 0;
		}

		/// <summary>
		/// GameObjectList用の初期化処理
		/// </summary>
		/// <returns></returns>
		public bool GameObjectListInitialize( SpriteEffectArgs args ) {
			//SpriteEffectの生成
			m_uiid = m_uiManager.addGroup( args.m_resource, args.m_parent, string.Empty );
			// An ID of 0 from addGroup means the group could not be created.
			if( m_uiid == 0 ) {
				TriLogger.Log( "None Effect Resource:" + args.m_resource );
				return false;
			}
			GameObject obj = m_uiManager.getGameObject( m_uiid );
			Art_GameObjectList list = obj.GetComponent<Art_GameObjectList>();
			if (list == null) { return false; }

			//アイコンラベル変更
			foreach (KeyValuePair<string, string> pair in args.m_labels)
			{
				// Each key must name a child carrying a UILabel, otherwise the property access on
				// a null component throws.
				list.FindByName(pair.Key).GetComponent<UILabel>().text = pair.Value;
			}

			//アイコン画像変更
			foreach (KeyValuePair<string, string> pair in args.m_sprites)
			{
				list.FindByName(pair.Key).GetComponent<UISprite>().spriteName = pair.Value;
			}

			//アイコン表示切替
			foreach (KeyValuePair<string, bool> pair in args.m_actives)
			{
				list.FindByName(pair.Key).SetActive(pair.Value);
			}

			// Set before the tween step below, which may replace it.
			m_duration = args.m_time;
			m_isloop = args.m_isloop;

			//ディレイ設定
			if (args.m_delay > 0.0f)
			{
				//UITweenerのdelayを変更
				UITweener[] arryTw = m_uiManager.getTransform(m_uiid).GetComponentsInChildren<UITweener>();
				if(arryTw != null){
					foreach(UITweener tw in arryTw){
						// The same delay goes to every tweener in the group, nested ones included.
						tw.delay = args.m_delay;
					}
				}
			}

			//スライダーの値をセット(理想はGameObjectListでやった方がいい)
			foreach (KeyValuePair<string, float> pair in args.m_sliders)
			{
				var slider = list.FindByName(pair.Key).GetComponent<UISlider>();
				slider.value = pair.Value;
			}

			//TweenのIDを指定してアニメーションを再生する
			if( args.m_tween != string.Empty ) {
				float max = 0.0f;
				// The named child's Art_UIPlayTweens supplies the tween group whose tweeners are
				// measured.
				var target = list.FindByName(args.m_tween).GetComponent<Art_UIPlayTweens>().twTargetID;
				var tweens = obj.GetComponentsInChildren<UITweener>();
				foreach( var tw in tweens ) {
					if( tw.tweenGroup == target ) {
						max = Mathf.Max( max, tw.duration );
						// The lifetime becomes the longest matching tween; example: durations 0.5
						// and 1.2 give 1.2. With no match, args.m_time stays.
						m_duration = max;
					}
				}
				list.FindByName(args.m_tween).GetComponent<Art_UIPlayTweens>().Play();
			}

			//座標設定
			if( args.m_isLocal ) {
				m_uiManager.setPosition( m_uiid, args.m_pos );
			} else {
				m_uiManager.setWorldPosition( m_uiid, args.m_pos );
			}

			return true;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public bool Initialize( SpriteEffectArgs args )
		{
			//SpriteEffectの生成
			m_uiid = m_uiManager.addGroup( args.m_resource, args.m_parent, string.Empty );
			if( m_uiid == 0 ) {
				TriLogger.Log( "None Effect Resource:" + args.m_resource );
				return false;
			}
			//アイコンラベル変更
			foreach (KeyValuePair<string, string> pair in args.m_labels)
			{
				m_uiManager.setLabel(m_uiid, pair.Key, pair.Value);
			}
			//アイコン画像変更
			foreach (KeyValuePair<string, string> pair in args.m_sprites)
			{
				m_uiManager.setIcon(m_uiid, pair.Key, pair.Value);
			}
			//アイコン表示切替
			foreach (KeyValuePair<string, bool> pair in args.m_actives)
			{
				m_uiManager.setActive(m_uiid, pair.Key, pair.Value);
			}

			m_duration = args.m_time;
			m_isloop = args.m_isloop;

			//ディレイ設定
			if (args.m_delay > 0.0f)
			{
				//UITweenerのdelayを変更
				UITweener[] arryTw = m_uiManager.getTransform(m_uiid).GetComponentsInChildren<UITweener>();
				if(arryTw != null){
					foreach(UITweener tw in arryTw){
						tw.delay = args.m_delay;
					}
				}
			}

			//エフェクト再生
			if (args.m_isplay)
			{
				Art_GuiPlay art_gp = m_uiManager.getGameObject(m_uiid).GetComponentInChildren<Art_GuiPlay>();
				// With m_isplay, the effect's own DestroyTime replaces args.m_time as the
				// lifetime.
				m_duration = art_gp.DestroyTime;
				art_gp.Open();
			}

			//UIPlayTween再生
			if (args.m_isuiplay)
			{
				// Only the first Art_UIPlayTweens in the group is played.
				Art_UIPlayTweens art_uipt = m_uiManager.getGameObject(m_uiid).GetComponentInChildren<Art_UIPlayTweens>();
				art_uipt.Play();
			}

			// Position is applied last, after any playback has started.
			if( args.m_isLocal ) {
				m_uiManager.setPosition( m_uiid, args.m_pos );
			} else {
				m_uiManager.setWorldPosition( m_uiid, args.m_pos );
			}

			return true;
		}

		/// <summary>
		/// 個別エフェクトオブジェクトの削除処理
		/// </summary>
		public void Destroy() {
			// Removes the group this instance created; the UIManager belongs to this instance
			// alone.
			m_uiManager.remove( m_uiid );
		}
	}
}
