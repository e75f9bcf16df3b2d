/*
 * Lists the user's saved equipment sets by class and applies a chosen set to its character. Open
 * stores the screen id and asks the server for the sets. The reply is merged into a default blank
 * list per class, and the panel opens on the leader's class tab. Tapping a filled set opens a
 * confirm panel, and Yes starts a ReflectEquipmentSetTranslation chain: apply the set, reload the
 * character list, send the quest task a new leader exterior when needed, then close both panels.
 * The reflectTranslation field holds the running chain and blocks a second one until
 * FinishTranslation clears it.
 */
using System;
using UniLinq;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Api;
using LANRIVEX.Task;

public class QuestEquipmentSetController : QuestListController.IStageSelectController
{
	UIManager m_UIManager;

	QuestEquipmentSetListComponent equipmentSetListcomponent;
	CharacterSetEquipConfirmComponent setEquipConfirmComponent;

	/// <summary>
	/// Per-class slot lists; rebuilt from scratch on every successful list fetch and read with the
	/// indexer by the active class.
	/// </summary>
	Dictionary<eCLASS, List<CharacterEquipSetController.EditEquipmentSet>> equipmentSetItems = new Dictionary<eCLASS, List<CharacterEquipSetController.EditEquipmentSet>>();

	/// <summary>
	/// Passed to every request this controller and its chain make, so error handling follows the
	/// screen that opened it.
	/// </summary>
	ApiErrorConfig.eSCREENID screenId;

	eCLASS activeClassCode;
	/// <summary>
	/// Non-null only while an apply chain is running; taps and extra Yes presses are ignored during
	/// that time.
	/// </summary>
	ReflectEquipmentSetTranslation reflectTranslation;

	public void OnInitialize()
	{
		m_UIManager = new UIManager();

		UInt16 panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_EquipSetDialog");

		if (panelId == 0)
		{
			TriLogger.Log("pre_Pnl_EquipSetDialog load error");
			return;
		}
		
		equipmentSetListcomponent = m_UIManager.getTransform(panelId).gameObject.AddComponent<QuestEquipmentSetListComponent>();
		equipmentSetListcomponent.OnClose = PushClose;
		equipmentSetListcomponent.OnSelectItem = OnSetToCharacter;
		equipmentSetListcomponent.OnSelectTab = SwitchTab;

		// The confirm panel is loaded on the same UIManager, so OnRelease's cleanUp releases it
		// together with the list panel.
		UInt16 panelConfirmId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_EquipSetConfirm");
		
		setEquipConfirmComponent = m_UIManager.getTransform(panelConfirmId).gameObject.AddComponent<CharacterSetEquipConfirmComponent>();
	}

	public void Open(ApiErrorConfig.eSCREENID screenId)
	{
		this.screenId = screenId;
		
		RequestApiEquipmentSetList();
	}

	void ReceiveSetItems(List<LANRIVEX.Api.EquipmentSet> apiSetItems)
	{
		// With no saved sets a system message is shown instead, and the panel never opens.
		if (apiSetItems.Count == 0)
		{
			G.ShowSystemMessage(G.stringsParamHolder.Param<string>(332781, 1), null);
			return;
		}

		this.OnOpen(apiSetItems);
	}

	void OnOpen(List<LANRIVEX.Api.EquipmentSet> apiSetItems)
	{
		activeClassCode = G.UserInfo.leaderJobCode;

		// The list is rebuilt before Setup reads it, so the tab shows the sets from this fetch
		// only.
		UpdateEquipmentSetList(apiSetItems);

		equipmentSetListcomponent.Setup(
			G.UserInfo.leaderJobCode
			, G.UserInfo.CharacterBattleStatus(this.activeClassCode)
			, this.equipmentSetItems[this.activeClassCode]);

		equipmentSetListcomponent.Open();
	}

	void UpdateEquipmentSetList(List<LANRIVEX.Api.EquipmentSet> apiSetItems)
	{
		// Replacing the whole dictionary drops the data from earlier opens; every slot starts
		// blank and is filled below from the server's sets.
		equipmentSetItems = CharacterEquipSetController.EditEquipmentSet.GenerateDefaultEquipmentSetList(true);
		
		foreach(LANRIVEX.Api.EquipmentSet apiSet in apiSetItems)
		{
			EquipmentSet targetEquipmentSet = new EquipmentSet(apiSet);
			eCLASS targetClassCode = CharacterInfoForEquipment.CharacterIdToClassCode(targetEquipmentSet.CharacterId);
			
			List<CharacterEquipSetController.EditEquipmentSet> equipmentSetList;
			// Sets whose class has no entry are skipped. Within a class, the first slot with the
			// same GroupNumber takes the data and is marked filled. For example, a server set with
			// group 2 fills the slot whose group is 2, and a group number with no slot is dropped.
			if(equipmentSetItems.TryGetValue(targetClassCode, out equipmentSetList))
			{
				for(int i = 0; i < equipmentSetList.Count; i++)
				{
					if(equipmentSetList[i].Data.GroupNumber == targetEquipmentSet.GroupNumber)
					{
						equipmentSetList[i].Data = targetEquipmentSet;
						equipmentSetList[i].IsBlank = false;

						break;
					}
				}
			}
		}
	}
	
	void SwitchTab(eCLASS selectClassCode)
	{
		if(activeClassCode == selectClassCode)
		{
			return;
		}
		
		// The sound and tab switch happen only when a different class is chosen.
		PlaySE(1002);
		
		activeClassCode = selectClassCode;

		equipmentSetListcomponent.SwitchTab(
			activeClassCode
			, G.UserInfo.CharacterBattleStatus(this.activeClassCode)
			, this.equipmentSetItems[this.activeClassCode]);
	}

	void PushClose()
	{
		PlaySE(1001);

		Close(null);
	}

	public void Close(Action onTweenEnd)
	{
		// Both panels are closed; this is reached from the close button, from a failed list fetch
		// and from the end of an apply chain.
		equipmentSetListcomponent.Close();

		setEquipConfirmComponent.Close();
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}
	
	void OnSetToCharacter(CharacterEquipSetController.EditEquipmentSet setData)
	{
		// Blank slots and taps during a running chain return before any sound or dialog.
		if(setData.IsBlank)
		{
			return;
		}

		if(this.reflectTranslation != null)
		{
			return;
		}

		PlaySE(1000);
		
		string message = G.stringsParamHolder.Param<string>(105540, 1);

		ItemBattleStatus itemBattleStatus = G.UserInfo.CharacterBattleStatus(setData.ClassCode);
		setEquipConfirmComponent.Setup(itemBattleStatus, setData.ClassCode, setData.Data, message);

		// The handler is reassigned on each tap, so it captures the latest set. The null check
		// stops a second Yes press from starting another chain.
		setEquipConfirmComponent.OnYes = () =>
		{
			if(this.reflectTranslation == null)
			{
				this.reflectTranslation = ReflectEquipmentSetTranslation.Run(
					screenId
					, setData
					, FinishTranslation);
			}
		};

		// No closes only the confirm panel and leaves the set list open.
		setEquipConfirmComponent.OnNo = setEquipConfirmComponent.Close;

		setEquipConfirmComponent.Open();
	}

	void FinishTranslation(ReflectEquipmentSetTranslation translation)
	{
		Close(null);
		// Clearing the field after closing lets the next tap start a new chain.
		this.reflectTranslation = null;
	}

	void PlaySE(UInt16 id)
	{
		G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
	}

	void RequestApiEquipmentSetList()
	{
		ApiEquipmentSetList nextRequest = new ApiEquipmentSetList();
		nextRequest.Initialize(screenId, OnCompleteApiEquipmentSetList, OnErrorApiEquipmentSetList);

		WebRequestManager.WebRequest(nextRequest);
	}

	void OnCompleteApiEquipmentSetList(ApiBase data)
	{
		ApiEquipmentSetList apiResult = data as ApiEquipmentSetList;
		// The completed request is cast back to its own type to read the set list from its
		// response.
		ReceiveSetItems(apiResult.ApiResponse.Value.EquipmentSets);
	}

	void OnErrorApiEquipmentSetList(ApiBase data, ApiErrorConfig.eACTION reaction)
	{
		Close(null);
	}

	/// <summary>
	/// Applies one set through two chained requests. The constructor sends the first request right
	/// away, so Run both creates and starts the chain. A failure at either step, or the end of the
	/// success path, calls onFinish.
	/// </summary>
	class ReflectEquipmentSetTranslation
	{
		/// <summary>
		/// Message id used with the quest task when a new leader exterior is sent.
		/// </summary>
		const ushort createdLeaderExteriorMessage = 20001;

		ApiErrorConfig.eSCREENID screenId;
		CharacterEquipSetController.EditEquipmentSet data = new CharacterEquipSetController.EditEquipmentSet();
		Action<ReflectEquipmentSetTranslation> onFinish;
		ReflectEquipmentSetTranslation(ApiErrorConfig.eSCREENID _screenId, CharacterEquipSetController.EditEquipmentSet _basedData, Action<ReflectEquipmentSetTranslation> _onFinish)
		{
			this.screenId = _screenId;
			this.onFinish = _onFinish;

			data.Copy(_basedData);
			//装備品の変更を依頼する
			RequestEquipmentSetToCharacter(this.data.Data);
		}

		public static ReflectEquipmentSetTranslation Run(
			ApiErrorConfig.eSCREENID _screenId,
			CharacterEquipSetController.EditEquipmentSet _basedData,
			Action<ReflectEquipmentSetTranslation> _onFinish)
		{
			return new ReflectEquipmentSetTranslation(_screenId, _basedData, _onFinish);
		}

		void RequestEquipmentSetToCharacter(EquipmentSet sendData)
		{
			EquipmentSetEquipRequest params_ = new EquipmentSetEquipRequest();
			// The request carries only the character and group number; the server resolves the set
			// from these.
			params_.CharacterId = (int)sendData.CharacterId;
			params_.GroupNumber = sendData.GroupNumber;

			ApiEquipmentSetEquip nextRequest = new ApiEquipmentSetEquip(params_);

			nextRequest.Initialize(screenId, CompleteApiEquipmentSetEquip, ErrorApiEquipmentSetEquip);

			WebRequestManager.WebRequest(nextRequest);
		}
		
		void CompleteApiEquipmentSetEquip(ApiBase data)
		{
			//装備変更したキャラのキャラ装備欄を更新リクエスト
			RequestCharacterEquipUpdate();
		}
		
		void ErrorApiEquipmentSetEquip(ApiBase data, ApiErrorConfig.eACTION reaction)
		{
			onFinish(this);
		}

		void RequestCharacterEquipUpdate()
		{
			ApiCharacterList characterList = new ApiCharacterList();
			characterList.Initialize(screenId, OnCompleteApiCharacterList, OnErrorApiCharacterList);

			WebRequestManager.WebRequest(characterList);
		}
		
		void OnCompleteApiCharacterList(ApiBase data)
		{
			ApiCharacterList apiResult = data as ApiCharacterList;
			//成功　キャラクター一覧更新
			bool leaderModelChanged = IsLeaderModelChanged();
			// The global character equipment list is replaced with the server's reply.
			G.charactersEquipmentInfo = apiResult.ApiResponse.Value.Characters.Select(character => new CharacterInfoForEquipment(character)).ToList();

			if(leaderModelChanged)
			{
				// The quest screen is sent a new exterior only when the leader's head, body or first
				// weapon changed, since only those parts are compared here.
				G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, createdLeaderExteriorMessage, this.GenerateExterior(G.UserInfo.leaderJobCode));
			}

			onFinish(this);
		}
		
		void OnErrorApiCharacterList(ApiBase data, ApiErrorConfig.eACTION selecedAction)
		{
			onFinish(this);
		}

		bool IsLeaderModelChanged()
		{
			// Sets for classes other than the leader's never trigger an exterior update.
			if(this.data.ClassCode != G.UserInfo.leaderJobCode)
			{
				return false;
			}
			
			CharacterInfoForEquipment info = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)G.UserInfo.leaderJobCode);
			
			// Slots are compared by master item id, and an empty slot counts as 0. For example, a
			// set with no head item against a current head id of 5 returns true.
			if (this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.HEAD) != this.GetMasterItemId(info.Equipment, CharacterInfoForEquipment.eEQUIPMENT.HEAD))
			{
				return true;
			}
			
			if (this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.BODY) != this.GetMasterItemId(info.Equipment, CharacterInfoForEquipment.eEQUIPMENT.BODY))
			{
				return true;
			}
			
			if (this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.WEAPON1) != this.GetMasterItemId(info.Equipment, CharacterInfoForEquipment.eEQUIPMENT.WEAPON1))
			{
				return true;
			}
			
			return false;
		}
		
		Exterior GenerateExterior(eCLASS classCode)
		{
			// Face and hair come from the reloaded character info, while equipment comes from the
			// applied set. classCode is taken from the set, which matches the leader because this
			// runs only after IsLeaderModelChanged passes.
			CharacterInfoForEquipment info = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)classCode);
			
			Exterior exterior = new Exterior
			{
				classCode = data.ClassCode,			// キャラクタータイプ(WAR / PWN)
				faceCode = info.FaceCode,			// 顔種別
				hairCode = info.HairCode,			// 髪種別
				headMasterItemId = this.GetMasterItemId(data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.HEAD),			// 頭装備(無ければ0)
				bodyMasterItemId = this.GetMasterItemId(data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.BODY),			// 体装備(無ければ0)
				weapon1MasterItemId = this.GetMasterItemId(data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.WEAPON1),		// 武器マスターアイテムID(無ければ0)
				userName = G.UserInfo.username		// キャラクター名
			};
			
			return exterior;
		}
		
		UInt32 GetMasterItemId(LANRIVEX.Utils.Equipment equipment, CharacterInfoForEquipment.eEQUIPMENT position)
		{
			// An empty slot yields 0, so a missing item compares equal only to another missing
			// item.
			ItemInfo itemInfo = equipment.GetItemInfo(position);
			if(itemInfo == null)
			{
				return (UInt32)0;
			}
			
			return itemInfo.MasterItemId;
		}
	}
}
