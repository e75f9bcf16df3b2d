/*
 * Runs the profile screen: a name field and a comment field that are validated on submit and sent
 * to the server, plus read-only crystal counts. InitializeUI runs from Start and again from every
 * Open. It reloads the name from G.UserInfo, sets the input limits, fills the crystal labels and
 * requests the profile, whose reply fills the comment field. A successful name or comment request
 * updates G.UserInfo, the remembered old value and other tasks through the task scheduler, while a
 * rejected entry restores the field to the remembered value. Open and Close play tweens and toggle
 * the modal background collider.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;

public class OptionProfileComponent : GameObjectListComponentBase
{ 
    /// <summary>
    /// Built either from a bare name or from a profile response, and the name-only constructor
    /// leaves Comment null.
    /// </summary>
    public class Profile
    {
        public Profile(string playerName)
        {
            Name = playerName;
        }

		public Profile(LANRIVEX.Api.ApiUserProfile api)
		{
			// Reads the name and comment from the parsed response value, so the response must
			// already be populated.
			Name = api.ApiResponse.Value.Name;
			Comment = api.ApiResponse.Value.Comment;
		}
			
        public string Name { get; private set; }

        public string Comment { get; private set; }
    }

    public Profile profile { get; private set; }

    public enum eAnimationType
    {
        Open,
        Close
    }

    private UIInput nameInput;
    private UIInput commentInput;
    private BoxCollider modalBgCollision;
    private UILabel totalStoneLabel;
    private UILabel changedStoneLabel;
    private UILabel freeStoneLabel;

    private Dictionary<eAnimationType, Art_UIPlayTweens> m_animations
        = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    /// <summary>
    /// Holds the last value accepted by the server or loaded from the user info or profile. The
    /// submit handlers compare against it and restore it when input is rejected.
    /// </summary>
    private string oldUserName = string.Empty;
    private string oldUserComment = string.Empty;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Called once per named child. text0, loc0, text1, loc1, icon0 and icon1 are matched but
        // not stored.
        switch (obj.name)
        {
            case "text0":
                break;

            case "button0":
                nameInput = obj.obj.GetComponent<UIInput>();
                EventDelegate.Add(nameInput.onSubmit, OnSubmitNameInput);
                break;

            case "loc0":
                break;

            case "text1":
                break;

            case "button1":
                commentInput = obj.obj.GetComponent<UIInput>();
                EventDelegate.Add(commentInput.onSubmit, OnSubmitCommentInput);
                break;

            case "loc1":
                break;

            case "icon0":
                break;

            case "icon1":
                break;

            case "tween0":
                m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                modalBgCollision = obj.obj.GetComponent<BoxCollider>();
                break;
            case "text2":
                totalStoneLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text3":
                changedStoneLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text4":
                freeStoneLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text5":
                UILabel totalStoneText = obj.obj.GetComponent<UILabel>();
                totalStoneText.text = LANRIVEX.Tables.String.ConvertString(347710);  //クリスタル
                break;
            case "text6":
                UILabel changedStoneText = obj.obj.GetComponent<UILabel>();
                changedStoneText.text = LANRIVEX.Tables.String.ConvertString(413244);  //購入したクリスタル
                break;
            case "text7":
                UILabel freeStoneText = obj.obj.GetComponent<UILabel>();
                freeStoneText.text = LANRIVEX.Tables.String.ConvertString(413245);  //無償付与クリスタル
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();

        // button2 is looked up only after the whole list is set up, and is wired to close the
        // screen.
        Art_GameObjectList guiObject = this.CurrentGameObjectList;

        EventDelegate.Add(
            guiObject.FindByName("button2").GetComponent<UIButton>().onClick,
            OnClickCloseButton
        );
    }

    private void Start()
    {
        InitializeUI();
    }

    public void Open()
    {
        // The OptionTask is told an animation is running, and is told again with false when the
        // open tween completes.
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, LANRIVEX.Task.OptionTask.MessageID_ChangeIsAnimatedFlag, true);

        InitializeUI();
        PlayAnimation(eAnimationType.Open, () =>
        {
            G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, LANRIVEX.Task.OptionTask.MessageID_ChangeIsAnimatedFlag, false);
        });
        NGUITools.SetActive(modalBgCollision.gameObject, true);
    }

    /// <summary>
    /// Treats three things as blank: an empty string, the placeholder text used as the name field's
    /// default text, and any whitespace-only string. Example: "   " matches the pattern and counts
    /// as blank.
    /// </summary>
    private bool isBlankOrSpaceOnlyText(string targetStr)
    {
        if (targetStr == String.Empty || targetStr == G.stringsParamHolder.Param<string>(85562, 1))
        {
            return true;
        }

        string pattern = @"^\s*$";
        if (System.Text.RegularExpressions.Regex.IsMatch(targetStr, pattern))
        {
            return true;
        }

        return false;
    }

    private bool isTooShortText(string targetStr)
    {
        // Compares the string length, so a one-character name is rejected.
        return targetStr.Length < 2;
    }

    private bool isDirtyWordContainsText(string targetStr)
    {
        return G.namingDirtyWordManager.Contains(targetStr);
    }

    private void OnSubmitNameInput()
    {
        // Submitting an unchanged name sends nothing.
        if (oldUserName == nameInput.value)
        {
            return;
        }

        // A blank name is restored quietly and the placeholder prompt is re-applied. Short names
        // and names containing listed words are restored too, but they also show the error dialog.
        if (isBlankOrSpaceOnlyText(nameInput.value))
        {
            nameInput.value = oldUserName;
            nameInput.label.text = oldUserName;
            nameInput.defaultText = G.stringsParamHolder.Param<string>(85562, 1);
            return;
        }

        if (isTooShortText(nameInput.value))
        {
            nameInput.value = oldUserName;
            nameInput.label.text = oldUserName;
            OpenInputErrorDialog();
            return;
        }

        if (isDirtyWordContainsText(nameInput.value))
        {
            nameInput.value = oldUserName;
            nameInput.label.text = oldUserName;
            OpenInputErrorDialog();
            return;
        }

        RequestUserName(nameInput.value);
    }

    private void RequestUserName(string newUserName)
    {
        LANRIVEX.Api.UserNameRequest apiReq = new LANRIVEX.Api.UserNameRequest();
        apiReq.Name = newUserName;
        // The field shows the new name before the server answers, while oldUserName changes only
        // in the success callback.
        nameInput.value = newUserName;

        LANRIVEX.Api.ApiUserName api = new LANRIVEX.Api.ApiUserName(apiReq);
        api.addPostData("name", apiReq.Name);
        TriLogger.Log("name:" + apiReq.Name);
        api.Initialize(
            LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_PROFILE_TOP,
            (data) => { OnApiUserNameComplete(data, newUserName); },
            OnApiUserNameError
        );

        WebRequestManager.WebRequest(api);
    }

    private void OnApiUserNameComplete(LANRIVEX.Api.ApiBase data, string newName)
    {
        oldUserName = newName;
        G.UserInfo.username = newName;
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_SetUserName, newName);
        // Besides posting the new name to the header, this sends message id 20002 to QuestTask
        // with no payload.
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, (UInt16)20002, null);
    }

    private void OnApiUserNameError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
    }

    private void OnSubmitCommentInput()
    {
        if (oldUserComment == commentInput.value)
        {
            return;
        }

        // Unlike the name, a blank comment is restored without re-applying the placeholder, and
        // comments have no minimum length.
        if (isBlankOrSpaceOnlyText(commentInput.value))
        {
            commentInput.value = oldUserComment;
            commentInput.label.text = oldUserComment;
            return;
        }

        if (isDirtyWordContainsText(commentInput.value))
        {
            commentInput.value = oldUserComment;
            commentInput.label.text = oldUserComment;
            OpenInputErrorDialog();
            return;
        }

        // The clamped text, not the raw input, is what gets sent and written back into the field.
        RequestUserComment(ClampCommentInputToMax(commentInput.value));
    }

    /// <summary>
    /// Strips line feeds first, then keeps at most 20 characters. Example: "ab\ncd" becomes "abcd",
    /// and a 25-character comment keeps only its first 20.
    /// </summary>
    private string ClampCommentInputToMax(string targetString)
    {
        string clampBeforeNoLF = targetString.Replace("\n", String.Empty);
        if (clampBeforeNoLF.Length <= 20)
        {
            return clampBeforeNoLF;
        }
        return clampBeforeNoLF.Remove(20);
    }

    private void OpenInputErrorDialog()
    {
        string txt = LANRIVEX.Tables.String.ConvertString(65546);         //"その文字は使用できません";
        LANRIVEX.Task.CommonUITask.ShowBackDialog(txt);
    }

    private void RequestUserComment(string newUserComment)
    {
        LANRIVEX.Api.UserCommentRequest apiReq = new LANRIVEX.Api.UserCommentRequest();
        apiReq.Comment = newUserComment;
        commentInput.value = newUserComment;

        LANRIVEX.Api.ApiUserComment api = new LANRIVEX.Api.ApiUserComment(apiReq);

        api.addPostData("comment", apiReq.Comment);
        TriLogger.Log("comment:" + apiReq.Comment);
        api.Initialize(
            LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_PROFILE_TOP,
            OnApiUserCommentComplete,
            OnApiUserCommentError
        );

        WebRequestManager.WebRequest(api);
    }

    private void OnApiUserCommentComplete(LANRIVEX.Api.ApiBase data)
    {
        // Takes the saved comment from the field, which RequestUserComment set to the clamped
        // text. It then keeps that as the old value and notifies QuestTask with message id 20003.
        G.UserInfo.usercomment = commentInput.value;
        oldUserComment = G.UserInfo.usercomment;

        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, (UInt16)20003, null);
    }

    private void OnApiUserCommentError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
    }

    private void RequestProfile()
    {
        LANRIVEX.Api.UserProfileRequest apiReq = new LANRIVEX.Api.UserProfileRequest();
        apiReq.FriendCode = G.UserInfo.FriendCode;

        LANRIVEX.Api.ApiUserProfile api = new LANRIVEX.Api.ApiUserProfile(apiReq);
        api.Initialize(
            LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_PROFILE_TOP,
            OnUserProfileComplete,
            OnProfileApiError
        );

        WebRequestManager.WebRequest(api);
    }

    private void OnUserProfileComplete(LANRIVEX.Api.ApiBase data)
    {
        // The response is cast back to ApiUserProfile, and the comment it carries replaces both
        // the remembered value and G.UserInfo.
        profile = new Profile(data as LANRIVEX.Api.ApiUserProfile);

        oldUserComment = profile.Comment;
		G.UserInfo.usercomment = oldUserComment;

        // The reply arrives asynchronously. Unity's overloaded null check detects a component or
        // object destroyed in the meantime, so the input is only touched while the screen still
        // exists.
        if (this != null && gameObject != null)
        {
			commentInput.value = oldUserComment;
			commentInput.label.text = oldUserComment;
        }
    }

    private void OnProfileApiError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
    }

    private void OnClickCloseButton()
    {
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, LANRIVEX.Task.OptionTask.MessageID_CloseProfile, null);
    }

    public void Close()
    {
        // The modal collider is switched off only when the close tween finishes, so the background
        // collider stays active during the animation.
        PlayAnimation(eAnimationType.Close, OnCloseAnimationFinished);
    }

    private void OnCloseAnimationFinished()
    {
        NGUITools.SetActive(modalBgCollision.gameObject, false);
    }

    /// <summary>
    /// Plays the tween without a completion callback, whereas the overload below passes one through
    /// to the tween.
    /// </summary>
    public void PlayAnimation(eAnimationType type)
    {
        m_animations[type].Play();
    }

    public void PlayAnimation(eAnimationType type, System.Action onComplete)
    {
        m_animations[type].Play(onComplete);
    }

    private void InitializeUI()
    {
        // The input itself caps names at 8 characters, and Enter uses the default return handling.
        nameInput.characterLimit = 8;
        nameInput.onReturnKey = UIInput.OnReturnKey.Default;
        nameInput.label.maxLineCount = 1;
        oldUserName = G.UserInfo.username;
		nameInput.value = this.oldUserName;
		nameInput.defaultText = G.stringsParamHolder.Param<string>(85562, 1);	//名前を変更して下さい。
		nameInput.label.text = this.oldUserName;

        RequestProfile();

        // The comment field keeps a zero character limit and line count, and Enter submits it. Its
        // length is enforced on submit by ClampCommentInputToMax instead.
        commentInput.characterLimit = 0;
        commentInput.label.maxLineCount = 0;
        commentInput.onReturnKey = UIInput.OnReturnKey.Submit;

        // The crystal totals are read from G.UserInfo each time InitializeUI runs.
        totalStoneLabel.text = G.UserInfo.stone.GetTotalStone().ToString();
        changedStoneLabel.text = G.UserInfo.stone.GetChargedStone().ToString();
        freeStoneLabel.text = G.UserInfo.stone.free_stone.ToString();
    }
}
