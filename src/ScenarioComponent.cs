///<summary>
/// シナリオ描画コンポーネント
/// <para>背景の画像の指定、前景演出(Animation)、メッセージウィンドウ、キャラクター制御</para>
///</summary>
public class ScenarioComponent : GameObjectListComponentBase
{
    public enum eANIMATION : byte
    {
        /// <summary>
        /// Numbering starts at 1. SCREEN_FADEOUT is bound to tween0 and SCREEN_FADEIN to tween1.
        /// </summary>
        SCREEN_FADEIN = 1,
        SCREEN_FADEOUT,
    }

    public enum eSTANDINGPOSITION : byte
    {
        LEFT,
        CENTER,
        RIGHT,
    }

    #region Animation Parameter

    /// <summary>
    /// FadeIn and FadeOut index this directly, so both tween children must exist.
    /// </summary>
    private System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> screenFade =
        new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>
    /// Each scenario step indexes all three positions, so node1, node2 and node3 must all be
    /// present or the lookups throw.
    /// </summary>
    private System.Collections.Generic.Dictionary<eSTANDINGPOSITION, ScenarioCharacterComponent> characters =
        new System.Collections.Generic.Dictionary<eSTANDINGPOSITION, ScenarioCharacterComponent>();

    #endregion Animation Parameter


    #region Reference Component
    /// <summary>
    /// Starts disabled and is enabled only by a step with a nonzero background id.
    /// </summary>
    private UI2DSprite backGround = null;
    private ScenarioMessageComponent messageComponent = null;
    private ScenarioEffectController screenEffect = null;

    /// <summary>
    /// Shown whenever a background is set. In battle mode a step with background id 0 hides it.
    /// </summary>
    private UnityEngine.GameObject backScreenRoot = null;

    #endregion Reference Component

    #region Property
    public bool IsFading { get; private set; }
    public bool IsDone { get; private set; }
    #endregion Property

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Children are wired by name. "list1" and "node0" are matched but deliberately left
        // untouched.
        UIButton button;

        switch (obj.name)
        {
            case "button0":
                button = obj.obj.GetComponent<UIButton>();
                // Every tap on the screen button goes to the message component.
                EventDelegate.Add(button.onClick, () => { this.OnTapScreen(); });
                break;
            case "button1":
                //Toggleであり、Tapではないが他と一緒に用の名前ということで
                this.autoToggle = obj.obj.GetComponent<UIToggle>();
                // Auto mode starts off, and every later change of the toggle is pushed to the
                // message component through OnTapAuto.
                this.autoToggle.Set(false, true);
                EventDelegate.Add(this.autoToggle.onChange, () => { this.OnTapAuto(this.autoToggle.value); });
                break;
            case "list0":
                this.messageComponent = obj.obj.AddComponent<ScenarioMessageComponent>();
                break;
            case "list1":
                break;
            case "icon0":
                this.backGround = obj.obj.GetComponent<UI2DSprite>();
                this.backGround.enabled = false;
                break;
            case "node0":
                // NOP
                break;
            case "tween0":
                this.screenFade.Add(eANIMATION.SCREEN_FADEOUT, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.screenFade.Add(eANIMATION.SCREEN_FADEIN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "node1":
                this.AttachCharacter(eSTANDINGPOSITION.CENTER, obj.obj);
                break;
            case "node2":
                this.AttachCharacter(eSTANDINGPOSITION.LEFT, obj.obj);
                break;
            case "node3":
                this.AttachCharacter(eSTANDINGPOSITION.RIGHT, obj.obj);
                break;
            case "node4":
                this.backScreenRoot = obj.obj;
                break;
        }
    }

    /// <summary>
    /// Loads the character prefab by path on each call, instantiates it under the slot node and
    /// adds the character component. Only the center slot gets unclipped drawing. Attaching the
    /// same slot twice throws on the dictionary add.
    /// </summary>
    private void AttachCharacter(eSTANDINGPOSITION posIndex, UnityEngine.GameObject standPosition)
    {
        var charaPrefab =
            G.dataloadManager.LoadAsGameObject("UI/Common/Component/pre_Pnl_talkCharactor");
        var charaInstance = UnityEngine.GameObject.Instantiate(charaPrefab) as UnityEngine.GameObject;

        charaInstance.transform.SetParentAndReset(standPosition.transform);

        var component = charaInstance.AddComponent<ScenarioCharacterComponent>();
        component.SetCurring(posIndex == eSTANDINGPOSITION.CENTER);

        this.characters.Add(posIndex, component);
    }


    private bool isBattleScenarioMode = false;
    private UIToggle autoToggle = null;

    /// <summary>
    /// Battle mode hides the auto toggle and informs the message component. Leaving battle mode
    /// forces the back screen on, while entering leaves it for SetBackGround to hide on a zero id.
    /// All three referenced objects must already be set up.
    /// </summary>
    public void SetBattleScenarioMode(bool isActive)
    {
        this.isBattleScenarioMode = isActive;
        this.autoToggle.gameObject.SetActive(!this.isBattleScenarioMode);
        this.messageComponent.SetBattleScenarioMode(this.isBattleScenarioMode);

        if (!this.isBattleScenarioMode)
        {
            this.backScreenRoot.SetActive(true);
        }
    }


    #region シナリオ再生(見開きページ停止も含む)
    /// <summary>
    /// Runs one step as a coroutine; callers poll IsDone to learn when it has ended.
    /// </summary>
    public void PlayScenario(ScenarioPlayer player, LANRIVEX.Tables.Scenario data)
    {
        base.StartCoroutine(this.PlayScenarioProgress(player, data));
    }

    private System.Collections.IEnumerator PlayScenarioProgress(ScenarioPlayer player, LANRIVEX.Tables.Scenario data)
    {
        // Step order: characters and background are set and BGM is started, then pre-fade, screen
        // effect, masks, entrances, shakes, SE and voice. Next come a wait for the entrance tweens
        // and the message or a cleared window, then exits, another wait and the post-fade. IsDone
        // stays false throughout the step.
        IsDone = false;
        this.SetCharacters(player, data);
        this.SetBackGround(player, data.background_id);

        // An id of 0 skips the call, so whatever BGM is playing continues. The SE and voice checks
        // below work the same way.
        if (data.bgm_id != 0)
        {
            G.audioManager.PlayBGM(data.bgm_id);
        }

        yield return base.StartCoroutine(PlayPreFade(data.fade_code));
        yield return base.StartCoroutine(PlayScreenEffect(player, data.effect_code));
        this.UpdateCharactersMask(data);
        yield return base.StartCoroutine(ApperCharacters(data));

        PlayShakeCharacters(data);

        if (data.se_id != 0)
        {
            G.audioManager.PlaySE(data.se_id, eSOUNDPRIORITY.JINGLE_SE);
        }

        if (data.voice_id != 0)
        {
            // player.voices must hold an entry for this voice id.
            G.audioManager.PlayScenarioVoice(player.voices[data.voice_id], eSOUNDPRIORITY.JINGLE_SE);
        }

        // The message waits until every entrance tween has finished.
        yield return base.StartCoroutine(WaitCharacterAnimationEnd());

        if (!string.IsNullOrEmpty(data.message))
        {
            this.messageComponent.SetMessage(data.talking_character_name, data.message);
            // Polled once per frame until the message component reports that the message is done.
            while (!this.messageComponent.IsDone)
            {
                yield return null;
            }
        }
        else
        {
            // A step without text clears the window and waits for the clear to finish.
            yield return base.StartCoroutine(this.messageComponent.ClearMessage());
        }

        yield return base.StartCoroutine(ExitCharacters(data));
        // The second wait covers the reversed exit tweens before the post-fade starts.
        yield return base.StartCoroutine(WaitCharacterAnimationEnd());
        yield return base.StartCoroutine(PlayPostFade(data.fade_code));

        IsDone = true;
    }

    private void SetBackGround(ScenarioPlayer player, ushort id)
    {
        // Id 0 keeps the previous background sprite; in battle mode it also hides the back screen.
        // Any other id shows the back screen and takes the sprite from player.backgrounds.
        if (id == 0)
        {
            if (this.isBattleScenarioMode)
            {
                this.backScreenRoot.SetActive(false);
            }
            return;
        }

        this.backScreenRoot.SetActive(true);

        this.backGround.enabled = true;
        this.backGround.sprite2D = player.backgrounds[id];
    }

    private void SetCharacters(ScenarioPlayer player, LANRIVEX.Tables.Scenario data)
    {
        this.SetCharacter(eSTANDINGPOSITION.LEFT, player, data.left);
        this.SetCharacter(eSTANDINGPOSITION.CENTER, player, data.center);
        this.SetCharacter(eSTANDINGPOSITION.RIGHT, player, data.right);
    }

    private void SetCharacter(eSTANDINGPOSITION posIndex, ScenarioPlayer player, LANRIVEX.Tables.Scenario.Character character)
    {
        // char_id 0 leaves the slot's sprites and linked effect unchanged from earlier steps.
        if (character.char_id == 0)
        {
            return;
        }

        UnityEngine.Sprite body;
        UnityEngine.Sprite face;
        UnityEngine.Vector2 faceOffset;

        // Fetches the sprite set from the player, applies it with the entrance type (which may
        // hide the sprites), then links or detaches the character's effect.
        player.GetCharacterSpriteSet(character.char_id, out body, out faceOffset, out face);
        this.characters[posIndex].Setup(body, faceOffset, face, character.char_entrance);
        this.characters[posIndex].LinkEffect(player.GetCharacterEffect(character.char_effect));
    }

    /// <summary>
    /// Makes the same Appear calls as ApperCharacters and finishes in the frame it starts, because
    /// it never yields a value.
    /// </summary>
    public System.Collections.IEnumerator SetupAndApperCharacters(LANRIVEX.Tables.Scenario data)
    {
        this.characters[eSTANDINGPOSITION.LEFT].Appear(data.left.char_entrance);
        this.characters[eSTANDINGPOSITION.CENTER].Appear(data.center.char_entrance);
        this.characters[eSTANDINGPOSITION.RIGHT].Appear(data.right.char_entrance);
        yield break;
    }

    public System.Collections.IEnumerator ApperCharacters(LANRIVEX.Tables.Scenario data)
    {
        // Every slot receives Appear, including slots whose char_id is 0 in this step.
        this.characters[eSTANDINGPOSITION.LEFT].Appear(data.left.char_entrance);
        this.characters[eSTANDINGPOSITION.CENTER].Appear(data.center.char_entrance);
        this.characters[eSTANDINGPOSITION.RIGHT].Appear(data.right.char_entrance);
        yield break;
    }

    public void UpdateCharactersMask(LANRIVEX.Tables.Scenario data)
    {
        // Only left and right are masked; center is never tinted here. Priority LEFT gives left
        // white and right gray; any other priority gives left gray and right white.
        this.characters[eSTANDINGPOSITION.LEFT].SetMask(data.priority != LANRIVEX.Tables.Scenario.ePRIORITY.LEFT);
        this.characters[eSTANDINGPOSITION.RIGHT].SetMask(data.priority == LANRIVEX.Tables.Scenario.ePRIORITY.LEFT);
    }

    public System.Collections.IEnumerator ExitCharacters(LANRIVEX.Tables.Scenario data)
    {
        // Exit ignores values that are not reverse entrances, so slots with a plain entrance stay
        // on screen.
        this.characters[eSTANDINGPOSITION.LEFT].Exit(data.left.char_entrance);
        this.characters[eSTANDINGPOSITION.CENTER].Exit(data.center.char_entrance);
        this.characters[eSTANDINGPOSITION.RIGHT].Exit(data.right.char_entrance);
        yield break;
    }

    /// <summary>
    /// Checks all three characters each frame and ends once none of them reports a running tween.
    /// It keeps waiting for as long as any flag stays set.
    /// </summary>
    private System.Collections.IEnumerator WaitCharacterAnimationEnd()
    {
        while (true)
        {
            bool isAnimationsEnd = true;
            foreach (System.Collections.Generic.KeyValuePair<eSTANDINGPOSITION, ScenarioCharacterComponent> chara in
                this.characters)
            {
                if (chara.Value.IsAnimationPlaing)
                {
                    isAnimationsEnd = false;
                    break;
                }
            }


            if (!isAnimationsEnd)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Shakes start without any wait.
    /// </summary>
    private void PlayShakeCharacters(LANRIVEX.Tables.Scenario data)
    {
        this.PlayShakeCharacter(this.characters[eSTANDINGPOSITION.LEFT], data.left);
        this.PlayShakeCharacter(this.characters[eSTANDINGPOSITION.CENTER], data.center);
        this.PlayShakeCharacter(this.characters[eSTANDINGPOSITION.RIGHT], data.right);
    }

    private void PlayShakeCharacter(ScenarioCharacterComponent chara, LANRIVEX.Tables.Scenario.Character data)
    {
        if (data.is_chara_shake)
        {
            chara.Shake();
        }
    }
    #endregion シナリオ再生(見開きページ停止も含む)

    #region Fadeメソッド
    private System.Collections.IEnumerator PlayPreFade(LANRIVEX.Tables.Scenario.eFADE fade)
    {
        // BLACK_IN and WHITE_IN both play the single fade-in tween and wait until it completes.
        // Every other value, including the OUT values, does nothing.
        switch (fade)
        {
            case LANRIVEX.Tables.Scenario.eFADE.BLACK_IN:
                this.FadeIn();
                while (this.IsFading)
                {
                    yield return null;
                }
                break;
            case LANRIVEX.Tables.Scenario.eFADE.WHITE_IN:
                this.FadeIn();
                while (this.IsFading)
                {
                    yield return null;
                }
                break;
        }
    }

    private System.Collections.IEnumerator PlayPostFade(LANRIVEX.Tables.Scenario.eFADE effect)
    {
        // The reverse of PlayPreFade: only BLACK_OUT and WHITE_OUT play, and both use the single
        // fade-out tween.
        switch (effect)
        {
            case LANRIVEX.Tables.Scenario.eFADE.BLACK_OUT:
                this.FadeOut();
                while (this.IsFading)
                {
                    yield return null;
                }
                break;
            case LANRIVEX.Tables.Scenario.eFADE.WHITE_OUT:
                this.FadeOut();
                while (this.IsFading)
                {
                    yield return null;
                }
                break;
        }
    }

    public void FadeOut()
    {
        // IsFading is set before Play so the waiting loops see it. The completion hook is
        // reassigned on each call and clears the flag.
        IsFading = true;
        this.screenFade[eANIMATION.SCREEN_FADEOUT].OnAnimationComplete = this.OnFadeEnd;
        this.screenFade[eANIMATION.SCREEN_FADEOUT].Play();
    }

    public void FadeIn()
    {
        IsFading = true;
        this.screenFade[eANIMATION.SCREEN_FADEIN].OnAnimationComplete = this.OnFadeEnd;
        this.screenFade[eANIMATION.SCREEN_FADEIN].Play();
    }

    private void OnFadeEnd()
    {
        IsFading = false;
    }
    #endregion Fadeメソッド

    #region ScreenEffect
    private System.Collections.IEnumerator PlayScreenEffect(ScenarioPlayer player, byte id)
    {
        // An id that is not registered stops any running screen effect. A registered non-null
        // effect replaces the current one, and the step waits until it has played under this
        // transform. A registered null entry leaves the current effect running.
        if (player.screenEffects.ContainsKey(id))
        {
            ScenarioEffectController effectCtrl = player.screenEffects[id];
            if (effectCtrl != null)
            {
                this.StopScreenEffect();
                this.screenEffect = effectCtrl;
                yield return base.StartCoroutine(this.screenEffect.PlayAndEndWait(this.transform));
            }
        }
        else
        {
            this.StopScreenEffect();
        }
    }

    private void StopScreenEffect()
    {
        if (this.screenEffect != null)
        {
            this.screenEffect.Stop();
            this.screenEffect = null;
        }
    }

    #endregion ScreenEffect

    private void OnTapScreen()
    {
        this.messageComponent.OnTapScreen();
    }

    private void OnTapAuto(bool isActive)
    {
        // The toggle value maps directly to auto messaging.
        this.messageComponent.IsAutoMessage = isActive;
    }
}
