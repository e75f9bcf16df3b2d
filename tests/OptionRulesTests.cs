// Rules the options and account-link jobs rest on: the sound sliders' decibel scale and the music
// cross-fade group that follows the music volume, the profile's name length and comment cap, and
// the native result words the link SDK maps to the result codes its callers read.
using System;
using System.Collections.Generic;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;
using Code = LinkErrorHandle.ResultCode;

public class OptionRulesTests
{
	static readonly GameServer s_server = TestServer.Instance;

	[Fact]
	public void AOneLetterNameIsPutBackAndALongCommentLosesItsLineFeedsAndIsCutToTwenty()
	{
		// The profile panel from the home: the header's menu button, then the menu's profile button.
		string me = SignInToHome();
		int asked = s_server.Answered("user/profile");
		GameObject.Find("Grp_header").transform.Find("Btn_menu").SendMessage("OnClick");
		OptionTopComponent top = null;
		Assert.True(Wait(() => (top = UnityEngine.Object.FindObjectOfType<OptionTopComponent>()) != null && top.currentMenuState == OptionTopComponent.eCurrentMenuState.Top && !top.isAnimated, 5));
		top.transform.Find("Btn_profile").SendMessage("OnClick");
		OptionProfileComponent profile = UnityEngine.Object.FindObjectOfType<OptionProfileComponent>();
		// The panel asks the profile as it starts and as it opens; both answers fill the comment field.
		Assert.True(Wait(() => s_server.Answered("user/profile") >= asked + 2 && profile.transform.Find("Collision").gameObject.activeSelf));
		Engine.RunFrames(5);
		string name = s_server.Profile(me)[0];

		UIInput nameInput = profile.transform.Find("Inp_name").GetComponent<UIInput>();
		nameInput.value = "A";
		nameInput.Submit();
		Assert.Equal(G.UserInfo.username, nameInput.value);
		// The refusal is told in words.
		Transform modal = null;
		Assert.True(Wait(() => (modal = GameObject.Find("Grp_modal")?.transform) != null && modal.gameObject.activeInHierarchy, 5));
		Assert.EndsWith("その文字は使用できません", modal.Find("Lbl_text").GetComponent<UILabel>().text);
		Assert.Equal("もどる", modal.Find("Grp_buttons1/Btn_0/Lbl_caption").GetComponent<UILabel>().text);

		UIInput commentInput = profile.transform.Find("Inp_comment").GetComponent<UIInput>();
		commentInput.value = "abcdefghij\nklmnopqrst\nuvw";
		commentInput.Submit();
		Assert.True(Wait(() => G.UserInfo.usercomment == "abcdefghijklmnopqrst"));
		Assert.Equal("abcdefghijklmnopqrst", s_server.Profile(me)[1]);
		Assert.Equal(name, s_server.Profile(me)[0]);
	}

	[Fact]
	public void SlidersSpanSilenceToEachGroupsMaximumAndMusicMovesItsCrossFadeGroupToo()
	{
		// The scene's audio object, as the game's main object makes it.
		Engine.Reset();
		new GameObject("GameMainObject").AddComponent<GameMainObject>();
		AudioManager audio = G.audioManager;

		Assert.Equal(AudioManager.MIN_VOLUME, audio.ConvertLinearValueToDecibel(eVOLUME.SE, 0f));
		Assert.Equal(AudioManager.MAX_MASTER_VOLUME, audio.ConvertLinearValueToDecibel(eVOLUME.MASTER, 1f));
		Assert.Equal(AudioManager.MAX_BGM_VOLUME, audio.ConvertLinearValueToDecibel(eVOLUME.BGM, 1f));
		Assert.Equal(AudioManager.MAX_SE_VOLUME, audio.ConvertLinearValueToDecibel(eVOLUME.SE, 1f));
		Assert.Equal(AudioManager.MAX_VOICE_VOLUME, audio.ConvertLinearValueToDecibel(eVOLUME.VOICE, 1f));

		// A volume set from a slider reads back as the same slider position.
		foreach (eVOLUME type in new[] { eVOLUME.MASTER, eVOLUME.BGM, eVOLUME.SE, eVOLUME.VOICE })
		{
			audio.SetVolume(type, audio.ConvertLinearValueToDecibel(type, 0.25f));
			Assert.Equal(0.25f, audio.ConvertDecibelToLinearValue(type), 4);
		}

		float crossFade;
		Assert.True(audio.m_Mixer.GetFloat("BGMCrossFadeVolume", out crossFade));
		Assert.Equal(audio.GetVolume(eVOLUME.BGM), crossFade);
	}

	[Fact]
	public void NativeResultWordsMapToTheirCodesAndAnythingElseIsUnknown()
	{
		Assert.Equal(Code.SUCCESS, LinkErrorHandle.getResultCode("NOERROR"));
		Assert.Equal(Code.ERROR_NETWORK, LinkErrorHandle.getResultCode("NETWORK"));
		Assert.Equal(Code.ERROR_SERVER, LinkErrorHandle.getResultCode("ERROR_SERVER"));
		Assert.Equal(Code.CANCELED, LinkErrorHandle.getResultCode("UNAVAILABLE_CANCELED"));
		Assert.Equal(Code.UNAVAILABLE_CLIENT_SETTING, LinkErrorHandle.getResultCode("UNAVAILABLE_RESTRICTED_PROFILE"));
		Assert.Equal(Code.UNAVAILABLE_SERVER_SETTING, LinkErrorHandle.getResultCode("ERROR_LINK_SERVER_PURCHASE_DISABLED"));
		Assert.Equal(Code.ERROR_NOT_FOUND, LinkErrorHandle.getResultCode("ERROR_LINKUSER_NOT_FOUND"));
		Assert.Equal(Code.ERROR_PURCHASE_INCORRECT, LinkErrorHandle.getResultCode("ERROR_INCORRECT_RECEIPT"));
		Assert.Equal(Code.ERROR_GOOGLE_PURCHASE_FAILURE, LinkErrorHandle.getResultCode("ERROR_INVALID_PAYLOAD"));
		Assert.Equal(Code.ERROR_FETCH_ITEM_FAILED, LinkErrorHandle.getResultCode("ERROR_INVENTORY_FAILURE_FOR_RESTORE"));
		Assert.Equal(Code.ERROR_BIRTHDATE_NOT_REGISTERED, LinkErrorHandle.getResultCode("ERROR_NOT_REGISTERED"));
		Assert.Equal(Code.RESTORE_FINISHED, LinkErrorHandle.getResultCode("RESTORE_FINISHED"));
		Assert.Equal(Code.ERROR_UNKNOWN, LinkErrorHandle.getResultCode("success"));
		Assert.Equal(Code.ERROR_UNKNOWN, LinkErrorHandle.getResultCode(null));
	}
}
