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
		SignInWithCommonData();
		string me = G.UserInfo.FriendCode;
		G.UserInfo.stone = new global::UserInfo.StoneInfo(0, 0, 0);
		// The profile panel as its prefab lists its parts.
		var root = new GameObject("profile");
		var parts = root.AddComponent<Art_GameObjectList>();
		var types = new[] { typeof(UIInput), typeof(UIInput), typeof(UIButton), typeof(UILabel), typeof(UILabel), typeof(UILabel) };
		var names = new[] { "button0", "button1", "button2", "text2", "text3", "text4" };
		for (int i = 0; i < names.Length; i++)
		{
			var child = new GameObject(names[i]);
			child.transform.SetParent(root.transform, false);
			child.AddComponent(types[i]);
			parts.GameObjectList.Add(new GameObjectData(names[i], child));
		}
		var profile = root.AddComponent<OptionProfileComponent>();
		foreach (UIInput input in profile.GetComponentsInChildren<UIInput>()) input.label = input.gameObject.AddComponent<UILabel>();
		Assert.True(Wait(() => profile.profile != null));
		string name = s_server.Profile(me)[0];

		UIInput nameInput = parts.FindByName("button0").GetComponent<UIInput>();
		nameInput.value = "A";
		nameInput.Submit();
		Assert.Equal(G.UserInfo.username, nameInput.value);

		UIInput commentInput = parts.FindByName("button1").GetComponent<UIInput>();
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
