/*
 * Carries everything SpriteEffect needs to build and configure one UI effect. Each constructor
 * fills every field, substituting empty dictionaries, zero time, zero delay and an empty tween
 * name where it takes no argument, so the setup loops simply do nothing for settings not given.
 * m_isLocal is assigned only by the constructors that take a position, and stays false otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// SpriteEffect管理クラス
	/// </summary>
	public class SpriteEffectArgs
	{
		///リソース名_パス
		public string m_resource;
		///エフェクトを描画する親Transform
		public Transform m_parent;
		///エフェクト位置
		public Vector3 m_pos;
		///Posをローカル座標として扱うかどうかのフラグ
		public bool m_isLocal;
		///スプライトのPrefab名とアタッチされるアイコンの名前
		public Dictionary<string,string> m_sprites;
		///ラベルの名前とアタッチされるアイコンの名前
		public Dictionary<string,string> m_labels;
		///GameObjectのActiveを変更する名前とSetActive判定
		public Dictionary<string,bool> m_actives;
		///ループ用判定
		public bool m_isloop;
		///表示時間
		public float m_time;
		//Trueでエフェクトの再生を行う。表示時間は自動でセットされる。
		public bool m_isplay;
		//エフェクトが始まるまでの遅延
		public float m_delay;
		//UIPlayTween用
		public bool m_isuiplay;
		//スライダー
		public Dictionary<string,float> m_sliders;
		//TweenのTarget用
		public string m_tween;

		/// <summary>
		/// Chooses the Art_GameObjectList setup path in SpriteEffectManager.AddEffect instead of
		/// the UIManager setter path.
		/// </summary>
		public bool m_isGameObjectList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resource">Resourceのパス</param>
		/// <param name="parent">生成する際の親</param>
		public SpriteEffectArgs( string resource, Transform parent ) {
			m_resource = resource;
			m_parent = parent;
			m_pos = Vector3.zero;
			m_sprites = new Dictionary<string, string>();
			m_labels = new Dictionary<string, string>();
			m_actives = new Dictionary<string, bool>();
			m_isloop = false;
			m_time = 0.0f;
			// Only this constructor turns on m_isplay, so its lifetime comes from the prefab's
			// DestroyTime rather than m_time.
			m_isplay = true;
			m_delay = 0.0f;
			m_isuiplay = false;
			m_sliders = new Dictionary<string, float>();
			m_tween = string.Empty;
			m_isGameObjectList = false;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resource">Resourceのパス</param>
		/// <param name="parent">生成する際の親</param>
		/// <param name="pos">生成する場所</param>
		/// <param name="isLocal">Pos場所をローカルとして使うか</param>
		/// <param name="labels">ラベル</param>
		/// <param name="time">表示する時間</param>
		/// <param name="delay">遅延表示</param>
		public SpriteEffectArgs( string resource, Transform parent, Vector3 pos, bool isLocal, Dictionary<string,string> labels, float time, float delay ) {
			m_resource = resource;
			m_parent = parent;
			m_pos = pos;
			m_isLocal = isLocal;
			m_sprites = new Dictionary<string, string>();
			// The caller's dictionary is stored as given; passing null makes SpriteEffect throw
			// when it iterates the labels.
			m_labels = labels;
			m_actives = new Dictionary<string, bool>();
			m_isloop = false;
			// Example: time 1.5 keeps the effect for about 1.5 seconds of LateUpdate countdown;
			// time 0 removes it on the first LateUpdate.
			m_time = time;
			m_isplay = false;
			m_delay = delay;
			m_isuiplay = false;
			m_sliders = new Dictionary<string, float>();
			m_tween = string.Empty;
			m_isGameObjectList = false;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resource">Resourceのパス</param>
		/// <param name="parent">生成する際の親</param>
		/// <param name="sprites">スプライトのPrefab名とアタッチされるアイコンの名前</param>
		/// <param name="labels">ラベルの名前とアタッチされるアイコンの名前</param>
		/// <param name="actives">GameObjectのActiveを変更する名前とSetActive判定</param>
		/// <param name="sliders">スライダーの値を変更する名前と変更後の値</param>
		/// <param name="tween">エフェクト内のUITweener機能を親から再生したい場合に使用</param>
		public SpriteEffectArgs( string resource, Transform parent, Dictionary<string,string> sprites, Dictionary<string,string> labels, Dictionary<string,bool> actives, string tween, Dictionary<string,float> sliders, bool isGameObjectList ) {
			m_resource = resource;
			m_parent = parent;
			// No position is taken here and m_isLocal keeps its false default, so SpriteEffect
			// passes a zero vector to setWorldPosition.
			m_pos = Vector3.zero;
			m_sprites = sprites;
			m_labels = labels;
			m_actives = actives;
			m_isloop = false;
			// With zero time and no matching tween, the effect is removed on the first LateUpdate,
			// so this form depends on m_tween to give it a lifetime.
			m_time = 0.0f;
			m_isplay = false;
			m_delay = 0.0f;
			m_isuiplay = false;
			m_sliders = sliders;
			// A non-empty tween name must name a child with an Art_UIPlayTweens component in the
			// GameObjectList path.
			m_tween = tween;
			m_isGameObjectList = isGameObjectList;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resource">Resourceのパス</param>
		/// <param name="parent">生成する際の親</param>
		/// <param name="pos">生成する場所</param>
		/// <param name="isLocal">Pos場所をローカルとして使うか</param>
		/// <param name="sprites">スプライトのPrefab名とアタッチされるアイコンの名前</param>
		/// <param name="tween">エフェクト内のUITweener機能を親から再生したい場合に使用</param>
		/// <param name="time">表示時間</param>
		public SpriteEffectArgs( string resource, Transform parent, Vector3 pos, bool isLocal, Dictionary<string,string> sprites, string tween, bool isGameObjectList, float time ) {
			m_resource = resource;
			m_parent = parent;
			m_pos = pos;
			m_isLocal = isLocal;
			m_sprites = sprites;
			// Labels, activations and sliders start empty; only sprites and the tween are
			// configurable in this form.
			m_labels = new Dictionary<string, string>();
			m_actives = new Dictionary<string, bool>();
			m_isloop = false;
			m_time = time;
			m_isplay = false;
			m_delay = 0.0f;
			m_isuiplay = false;
			m_sliders = new Dictionary<string, float>();
			m_tween = tween;
			m_isGameObjectList = isGameObjectList;
		}

	}
}
