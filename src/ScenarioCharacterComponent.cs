/// <summary>
/// シナリオ見開きに表示するキャラクター状態
/// </summary>
public class ScenarioCharacterComponent : GameObjectListComponentBase
{
    public enum eEFFECT_TARGET : int
    {
        NONE = 0,
        BODY,
        FACE,
    }

    #region Animation Parameter
    /// <summary>
    /// Entrance tweens keyed by direction, filled from tween0..tween2. Appear plays one forward and
    /// Exit plays the same tween reversed, so one tween serves both entry and exit for a direction.
    /// </summary>
    private System.Collections.Generic.Dictionary<LANRIVEX.Tables.Scenario.eENTRANCE, Art_UIPlayTweens> appearAction =
        new System.Collections.Generic.Dictionary<LANRIVEX.Tables.Scenario.eENTRANCE, Art_UIPlayTweens>();
    #endregion Animation Parameter

    #region Reference Component
    /// <summary>
    /// Both sprites start disabled in SetupByGameObjectData and only change through the deferred
    /// ShowSprits.
    /// </summary>
    private UI2DSprite bodySprite = null;
    private UI2DSprite faceSprite = null;
    /// <summary>
    /// Filled from "tween3". Shake plays it without a null check, so that child must exist.
    /// </summary>
    private Art_UIPlayTweens shakeAction = null;

    private UIPanel panel = null;

    /// <summary>
    /// The effect currently attached to a sprite. LinkEffect stops it before replacing it, and
    /// hiding the sprites stops it too.
    /// </summary>
    private ScenarioEffectController activeEffect = null;
    #endregion Reference Component

    #region Property
    /// <summary>
    /// True from the start of an entrance or exit tween until its completion callback runs. INSTANT
    /// entrances never set it. ScenarioComponent polls this flag to wait for animations.
    /// </summary>
    public bool IsAnimationPlaing { get; private set; }
    #endregion Property

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();
        // Read from this same object after base setup; SetCurring depends on it.
        this.panel = gameObject.GetComponent<UIPanel>();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Each tween name may occur only once, since Dictionary.Add throws on a repeated key.
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "icon0":
                bodySprite = obj.obj.GetComponent<UI2DSprite>();
                bodySprite.enabled = false;
                break;
            case "icon1":
                faceSprite = obj.obj.GetComponent<UI2DSprite>();
                faceSprite.enabled = false;
                break;
            case "tween0":
                appearAction.Add(LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                appearAction.Add(LANRIVEX.Tables.Scenario.eENTRANCE.LEFT, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                appearAction.Add(LANRIVEX.Tables.Scenario.eENTRANCE.UNDER, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                shakeAction = obj.obj.GetComponent<Art_UIPlayTweens>();
                break;
        }
    }

    /// <summary>
    /// バトル時にシナリオバックゲートが円形アニメを始めるフレーム数よりも遅く見えなくする
    /// </summary>
    private void ShowSprits(bool isShow)
    {
        // The change is not immediate: the sprites keep their current state until the next fixed
        // update.
        base.StartCoroutine(this.WaitFixUpdateToShowSprits(isShow));
    }

    private System.Collections.IEnumerator WaitFixUpdateToShowSprits(bool isShow)
    {
        // After the physics step, sets both sprites to isShow. Hiding also stops any linked
        // effect, while showing leaves it running.
        yield return new UnityEngine.WaitForFixedUpdate();
        faceSprite.enabled = isShow;
        bodySprite.enabled = isShow;
        if (!isShow && activeEffect != null)
        {
            activeEffect.Stop();
        }
    }

    public void SetCurring(bool isCenter)
    {
        // The center slot draws unclipped; the side slots use soft clipping on the panel.
        this.panel.clipping = isCenter ? UIDrawCall.Clipping.None : UIDrawCall.Clipping.SoftClip;
    }

    /// <summary>
    /// 画像などの初期化
    /// </summary>
    public void Setup(UnityEngine.Sprite body,
        UnityEngine.Vector2 faceOffset,
        UnityEngine.Sprite face,
        LANRIVEX.Tables.Scenario.eENTRANCE entranceType)
    {
        // Directional entrances hide the sprites first, so the new images do not appear at the
        // final spot before the tween moves them. INSTANT and other values leave visibility as it
        // is.
        switch (entranceType)
        {
            case LANRIVEX.Tables.Scenario.eENTRANCE.LEFT:
            case LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT:
            case LANRIVEX.Tables.Scenario.eENTRANCE.UNDER: // アニメーション前に見えないように
                ShowSprits(false);
                break;
        }

        faceSprite.sprite2D = face;
        bodySprite.sprite2D = body;
        // Resizes each widget to its new sprite, then places the face at faceOffset in local space
        // with z set to 0.
        faceSprite.MakePixelPerfect();
        bodySprite.MakePixelPerfect();
        faceSprite.transform.localPosition = new UnityEngine.Vector3(faceOffset.x, faceOffset.y);
    }

    /// <summary>
    /// キャラクターの登場
    /// </summary>
    public void Appear(LANRIVEX.Tables.Scenario.eENTRANCE entranceType)
    {
        // INSTANT snaps to the origin and shows the sprites without setting the animation flag. A
        // direction with a registered tween plays it forward. Any other value does nothing.
        if (entranceType == LANRIVEX.Tables.Scenario.eENTRANCE.INSTANT)
        {
            transform.localPosition = UnityEngine.Vector3.zero;
            ShowSprits(true);
        }
        else if (appearAction.ContainsKey(entranceType))
        {
            IsAnimationPlaing = true;
            ShowSprits(true);
            // Forces forward play, since Exit may have left this tween set to reverse.
            appearAction[entranceType].twPlayReverse = false;
            appearAction[entranceType].Play(() => { IsAnimationPlaing = false; });
        }
    }

    public void SetMask(bool enable)
    {
        // Gray dims a character that is not speaking; white restores full color.
        UnityEngine.Color color = enable ? UnityEngine.Color.gray : UnityEngine.Color.white;
        faceSprite.color = color;
        bodySprite.color = color;
    }

    /// <summary>
    /// Maps each *_REVERCE value back to the entrance it undoes and plays that tween reversed.
    /// INSTANT_REVERCE only hides the sprites. Any other value, including a plain entrance, returns
    /// with nothing changed. For example, LEFT_REVERCE plays the LEFT tween backwards, then hides
    /// the sprites.
    /// </summary>
    public void Exit(LANRIVEX.Tables.Scenario.eENTRANCE entranceType)
    {
        if (entranceType == LANRIVEX.Tables.Scenario.eENTRANCE.INSTANT_REVERCE)
        {
            ShowSprits(false);
        }
        else
        {
            LANRIVEX.Tables.Scenario.eENTRANCE appearType;

            if (entranceType == LANRIVEX.Tables.Scenario.eENTRANCE.LEFT_REVERCE)
            {
                appearType = LANRIVEX.Tables.Scenario.eENTRANCE.LEFT;
            }
            else if (entranceType == LANRIVEX.Tables.Scenario.eENTRANCE.UNDER_REVERCE)
            {
                appearType = LANRIVEX.Tables.Scenario.eENTRANCE.UNDER;
            }
            else if (entranceType == LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT_REVERCE)
            {
                appearType = LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT;
            }
            else
            {
                return;
            }

            if (appearAction.ContainsKey(appearType))
            {
                IsAnimationPlaing = true;
                appearAction[appearType].twPlayReverse = true;
                appearAction[appearType].Play(() =>
                {
                    IsAnimationPlaing = false;
                    // Hidden only after the reverse tween ends, and the hide itself still waits
                    // one more fixed update.
                    ShowSprits(false);
                });
            }
        }
    }

    /// <summary>
    /// Passing the already active effect does nothing. A different one stops the old effect first,
    /// and null just detaches. The new effect plays on the body or face sprite according to its
    /// master's link type; any other link type is stored but not played.
    /// </summary>
    public void LinkEffect(ScenarioEffectController effect)
    {
        if (activeEffect != null)
        {
            if (activeEffect == effect)
                return;

            activeEffect.Stop();
        }

        activeEffect = effect;

        if (activeEffect == null)
            return;

        switch (activeEffect.Master.linkType)
        {
            case LANRIVEX.Tables.ScenarioEffect.eLINKTYPE.CHARACTER_BODY:
                LiskSprite(bodySprite, activeEffect);
                break;
            case LANRIVEX.Tables.ScenarioEffect.eLINKTYPE.CHARACTER_FACE:
                LiskSprite(faceSprite, activeEffect);
                break;
        }
    }

    private void LiskSprite(UI2DSprite sprite, ScenarioEffectController effect)
    {
        // Offset is half the sprite's texture rect with y negated, so a 200x300 texture gives
        // (100, -150). Without a sprite image it stays zero.
        UnityEngine.Vector2 offset = UnityEngine.Vector2.zero;

        if (sprite != null && sprite.sprite2D != null)
        {
            offset = sprite.sprite2D.textureRect.size * 0.5f;
            offset.y = -offset.y;
        }

        effect.Play(sprite.transform, offset);
    }

    public void Shake()
    {
        // Played without a completion callback, so IsAnimationPlaing is never set and scenario
        // steps do not wait for a shake.
        this.shakeAction.Play();
    }
}
