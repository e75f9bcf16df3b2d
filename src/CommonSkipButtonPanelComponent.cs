/*
 * Loads a skip-panel prefab from Resources, places it under an optional parent and attaches this
 * component, which picks up its buttons, tweens and label from named children as
 * GameObjectListComponentBase reports them. Awake hides the buttons, Open shows them and plays the
 * open tween, and Close plays the close tween and hides the buttons only when that tween finishes.
 * The button and tween accessors fall back to a lookup by child name when the setup callback has
 * not filled their field.
 */
using UnityEngine;
using System;
using UniLinq;

/// <summary>
/// 何も出ていない時は非表示、何か出ている時に左下に表示する
/// ×ボタンで現在の表示内容のスキップ（現状の表示内容を閉じる）、
/// その外側をタップした場合は表示モードの内容から前のモードに変更する
/// （現在のモードを閉じて、前のモードに戻る）
/// </summary>
public class CommonSkipButtonPanelComponent : GameObjectListComponentBase
{
	/// <summary>
	/// プレハブパス
	/// </summary>
	/// <value>The prefab path.</value>
	public static string PrefabPath {
		get {
			return "UI/Common/Component/pre_Pnl_uiMovieSkip";
		}
	}

	/// <summary>
	/// プレハブ
	/// </summary>
	/// <value>The prefab.</value>
	public static GameObject Prefab {
		get {
			return Resources.Load( PrefabPath ) as GameObject;
		}
	}

	/// <summary>
	/// インスタンス化
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="pos">Position.</param>
	/// <param name="rotate">Rotate.</param>
	public static CommonSkipButtonPanelComponent Instantiate( GameObject parent, Vector3 pos, Quaternion rotate ) {
		var t = UnityEngine.GameObject.Instantiate( Prefab, pos, rotate ) as GameObject;

		// With a parent, pos and rotate are applied again as local values relative to that parent;
		// without one they stay world-space values from Instantiate.
		if ( parent != null ) {
			t.transform.parent = parent.transform;
			t.transform.localPosition = pos;
			t.transform.localRotation = rotate;
		}
		// Scale is reset to one in both cases, so a scaled parent does not change the panel's own
		// scale.
		t.transform.localScale = Vector3.one;
		// A new component is added to the instance each call, so callers get this component and
		// not one already on the prefab.
		return t.AddComponent<CommonSkipButtonPanelComponent>();
	}

	/// <summary>
	/// 画面ボタン
	/// </summary>
	private UIButton screenButton;

	/// <summary>
	/// スキップボタン
	/// </summary>
	private UIButton skipButton;

	/// <summary>
	/// 画面ボタン取得
	/// </summary>
	public UIButton ScreenButton {
		get {
			if ( screenButton == null ) {
				// The lookup result is cached, so the name search runs only while the field is
				// still null.
				screenButton = CurrentGameObjectList.FindByName( "button0" ).GetComponent<UIButton>();
			}
			return screenButton;
		}
	}

	/// <summary>
	/// スキップボタン取得
	/// </summary>
	public UIButton SkipButton {
		get {
			if ( skipButton == null ) {
				skipButton = CurrentGameObjectList.FindByName( "button1" ).GetComponent<UIButton>();
			}
			return skipButton;
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	private Art_UIPlayTweens openTween;

	/// <summary>
	/// 閉じる
	/// </summary>
	private Art_UIPlayTweens closeTween;

	public UISprite tapToSkipLabel;

	/// <summary>
	/// オブジェクトリスト設定時の関数
	/// </summary>
	/// <param name="obj">Object.</param>
	protected override void SetupByGameObjectData( GameObjectData obj ) {
		base.SetupByGameObjectData( obj );
		// Children with any other name are left to the base setup only.
		switch ( obj.name ) {
		case "button0":
			screenButton = obj.obj.GetComponent<UIButton>();
			break;
		case "button1":
			skipButton = obj.obj.GetComponent<UIButton>();
			break;
		case "tween0":
			openTween = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		case "tween1":
			closeTween = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		case "label0":
			tapToSkipLabel = obj.obj.GetComponent<UISprite>();
			break;
		}
	}

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake() {
        base.Awake();
        // screenButton is read as a field here, not through ScreenButton, so it must already be
        // assigned when Awake reaches this line.
        SetActiveButtons( false );
    }


    /// <summary>
    /// The skip button is optional and skipped when null; the screen button is always toggled.
    /// </summary>
    private void SetActiveButtons( bool isActive ) {
        screenButton.gameObject.SetActive( isActive );
        if ( skipButton != null ) {
            skipButton.gameObject.SetActive( isActive );
        }
    }

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
        SetActiveButtons( true );
        if ( openTween == null ) {
            openTween = CurrentGameObjectList.FindByName( "tween0" ).GetComponent<Art_UIPlayTweens>();
        }
		openTween.Play();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close() {
		if ( closeTween == null ) {
            closeTween = CurrentGameObjectList.FindByName( "tween1" ).GetComponent<Art_UIPlayTweens>();
		}

		//トゥイーンアニメーションを再生する
		closeTween.Play(  () =>
        {
			SetActiveButtons(false);
        } );

	}
}
