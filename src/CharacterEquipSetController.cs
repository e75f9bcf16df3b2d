/*
 * Keeps, for each of three classes, five equipment-set slots and drives the edit and confirm
 * panels used to change them. OnInitialize seeds blank slots, and OnUpdateEquipmentSetList
 * rebuilds them from server data. OnEditEquipSet sends a blank slot straight to a confirm dialog
 * that stores the character's current equipment into it. A filled slot opens the edit panel, whose
 * callbacks rename the set, apply it to the character, or overwrite it from the character. Each
 * path copies the slot into sendEditData before a request, and a successful register reloads the
 * whole list. MakeUI creates the UIManager, so it must run before any panel method or OnFinalize.
 */
using UnityEngine;
using LANRIVEX.Api;
using System.Linq;
using System.Collections.Generic;
using Tables = LANRIVEX.Tables;

public class CharacterEquipSetController
{
    private const string setEquipEditPrefabName = "UI/Common/Component/pre_Pnl_EquipSetDetail";
    private const string setEquipConfirmPrefabName = "UI/Common/Component/pre_Pnl_EquipSetConfirm";

    /// <summary>
    /// Pairs an EquipmentSet with its class and a blank flag; IsButtonLock is true only when the
    /// slot is blank and lock mode is on.
    /// </summary>
    public class EditEquipmentSet
    {
        public Tables.eCLASS ClassCode;
        public EquipmentSet Data;
        public bool IsBlank;
        public bool IsBlankButtonLockMode;
        public bool IsButtonLock
        {
            get { return IsBlank && IsBlankButtonLockMode; }
        }

        /// <summary>
        /// Data is copied through EquipmentSet.Copy rather than shared, and IsBlankButtonLockMode
        /// keeps this instance's value.
        /// </summary>
        public void Copy(EditEquipmentSet original)
        {
            IsBlank = original.IsBlank;
            ClassCode = original.ClassCode;
            Data = EquipmentSet.Copy(original.Data);
        }

        /// <summary>
        /// Only these three classes get a list, so any other class has no key in the dictionaries
        /// built from it.
        /// </summary>
        private static Tables.eCLASS[] DefaultClassCode =
        {
            Tables.eCLASS.KNIGHT,
            Tables.eCLASS.HEALER,
            Tables.eCLASS.HUNTER
        };

        /// <summary>
        /// For each class it builds five blank slots with GroupNumber 1 to 5, bound to the first
        /// character whose ClassCode matches, or to id 0 when there is none. For example, KNIGHT
        /// slot index 2 gets GroupNumber 3 and the knight default name followed by "3".
        /// </summary>
        public static Dictionary<Tables.eCLASS, List<EditEquipmentSet>> GenerateDefaultEquipmentSetList(bool isBlankButtonLock)
        {
            var defaultEquipmentSetList = new Dictionary<Tables.eCLASS, List<EditEquipmentSet>>();
            foreach (var classCode in DefaultClassCode)
            {
                List<EditEquipmentSet> set = new List<EditEquipmentSet>();
                var chara = G.charactersEquipmentInfo.Find(_ => _.ClassCode == (byte)classCode);
                var characterId = chara == null ? 0 : chara.Id;
                for (byte index = 0; index < 5; index++)
                {
                    var item = new EditEquipmentSet()
                    {
                        Data = new EquipmentSet()
                        {
                            GroupNumber = (byte)(index + 1),
                            CharacterId = characterId,
                        },
                        ClassCode = classCode,
                    };
                    // Appending the byte GroupNumber to the string adds its decimal digits, so
                    // group 5 ends in "5".
                    item.Data.Name = ClassCodeToDefaultEquipmentSetName(classCode) + item.Data.GroupNumber;
                    item.IsBlank = true;
                    item.IsBlankButtonLockMode = isBlankButtonLock;
                    set.Add(item);
                }
                defaultEquipmentSetList.Add(classCode, set);
            }
            return defaultEquipmentSetList;
        }
        /// <summary>
        /// Maps a class to its localized default set name; any class not listed logs an error and
        /// falls back to the hunter name.
        /// </summary>
        private static string ClassCodeToDefaultEquipmentSetName(Tables.eCLASS classCode)
        {
            switch (classCode)
            {
                case Tables.eCLASS.HUNTER:
                    return G.stringsParamHolder.Param<string>(105539u);

                case Tables.eCLASS.KNIGHT:
                    return G.stringsParamHolder.Param<string>(105537u);

                case Tables.eCLASS.HEALER:
                    return G.stringsParamHolder.Param<string>(105538u);

                default:
                    TriLogger.LogError("EquipmentSet : default name not support : " + classCode);
                    return G.stringsParamHolder.Param<string>(105539u);
            }
        }
    }

    private UIManager uiManager;

    private ushort pnlSetEquipEditId;
    private CharacterSetEquipEditComponent setEquipEditComponent;

    private ushort pnlSetEquipConfirmId;
    private CharacterSetEquipConfirmComponent setEquipConfirmComponent;

    /// <summary>
    /// nowEditData is the slot being edited, and the panel callbacks read it. sendEditData holds
    /// the copy built for the latest request, and the confirm Yes handlers send it.
    /// </summary>
    private EditEquipmentSet nowEditData;
    private EquipmentSet sendEditData;

    private Dictionary<Tables.eCLASS, List<EditEquipmentSet>> equipmentSetList = new Dictionary<Tables.eCLASS, List<EditEquipmentSet>>();
    /// <summary>
    /// This delegate is invoked without a null check after a list update and after a successful
    /// rename, so it must be assigned before either happens.
    /// </summary>
    public System.Action OnUpdateEquipmentSet;
    public System.Action OnCharacterEquipChange;

    public void OnInitialize()
    {
        this.equipmentSetList = CharacterEquipSetController.EditEquipmentSet.GenerateDefaultEquipmentSetList(false);
    }

    public void MakeUI()
    {
        this.uiManager = new UIManager();

        this.pnlSetEquipEditId = this.uiManager.addPanel(setEquipEditPrefabName);
        this.setEquipEditComponent = this.uiManager.getTransform(this.pnlSetEquipEditId).gameObject.AddComponent<CharacterSetEquipEditComponent>();

        this.pnlSetEquipConfirmId = uiManager.addPanel(setEquipConfirmPrefabName);
        this.setEquipConfirmComponent = this.uiManager.getTransform(this.pnlSetEquipConfirmId).gameObject.AddComponent<CharacterSetEquipConfirmComponent>();
    }

    public void OnFinalize()
    {
        this.uiManager.cleanUp();
    }

    /// <summary>
    /// The lists are rebuilt from defaults first, so any slot missing from setList becomes blank
    /// again. Each server set is matched by the class derived from its CharacterId and by
    /// GroupNumber. A set whose class has no list, or whose group is outside 1 to 5, is skipped,
    /// and a later duplicate overwrites an earlier one. The matched slot takes the server object
    /// itself as Data.
    /// </summary>
    public void OnUpdateEquipmentSetList(List<EquipmentSet> setList)
    {
        this.equipmentSetList = EditEquipmentSet.GenerateDefaultEquipmentSetList(false);        
        foreach(var set in setList)
        {
            // ClassCodeは共通
            var targetCharacter = CharacterInfoForEquipment.CharacterIdToClassCode(set.CharacterId);
            List<EditEquipmentSet> targetList;
            if (!this.equipmentSetList.TryGetValue(targetCharacter, out targetList))
            {
                continue;
            }
            for (int i = 0; i < targetList.Count; i++)
            {
                if(targetList[i].Data.GroupNumber == set.GroupNumber)
                {
                    targetList[i].Data = set;
                    targetList[i].IsBlank = false;
                    break;
                }
            }
        }

        this.OnUpdateEquipmentSet();
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a class that has no list.
    /// </summary>
    public List<EditEquipmentSet> GetClassEquipmentSetList(Tables.eCLASS classCode)
    {
        return this.equipmentSetList[classCode];
    }

    //--------------------------------------------
    public void OnEditEquipSet(EditEquipmentSet editItem)
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        this.nowEditData = editItem;
        // A blank slot has nothing to edit or apply, so it goes directly to the confirm dialog
        // that registers the character's equipment.
        if(this.nowEditData.IsBlank)
        {
            this.OnCharacterToSet();
        }
        else
        {
            var status = G.UserInfo.CharacterBattleStatus(this.nowEditData.ClassCode);
            this.setEquipEditComponent.Setup(status, this.nowEditData);
            // Callbacks are wired on every call before Open, so they always act on the current
            // nowEditData.
            this.setEquipEditComponent.OnSubmitSetName = this.OnSubmitSetName;
            this.setEquipEditComponent.OnCharacterToSet = this.OnCharacterToSet;
            this.setEquipEditComponent.OnSetToCharacter = this.OnSetToCharacter;
            this.setEquipEditComponent.Open();
        }
    }

    private void OnSubmitSetName(string newName)
    {
        // A name that hits the word filter sends no request, and the dialog's close action puts
        // the old name back into the panel.
        if(G.chatDirtyWordManager.Contains(newName))
        {
            LANRIVEX.Task.CommonUITask.ShowBackDialog(Tables.String.ConvertString(65546u),
                () => this.setEquipEditComponent.ResetBeforeName(this.nowEditData.Data.Name));
        }
        else
        {
            // The new name goes onto a copy. nowEditData keeps its old name until the server
            // confirms, so a failed request leaves local data unchanged.
            this.sendEditData = this.MakeSendEquipmentSet(this.nowEditData.Data);
            this.sendEditData.Name = newName;
            this.RequestApiEquipmentSetName(this.sendEditData, () =>
            {
                this.nowEditData.Data.Name = newName;
                this.OnUpdateEquipmentSet();
            });
        }
    }

    /// <summary>
    /// Shows a confirm dialog previewing the slot's stored set; Yes applies it to the character,
    /// and No only closes the dialog.
    /// </summary>
    private void OnSetToCharacter()
    {
        var message = G.stringsParamHolder.Param<string>(105540u);

        this.sendEditData = this.MakeSendEquipmentSet(this.nowEditData.Data);

        var status = G.UserInfo.CharacterBattleStatus(this.nowEditData.ClassCode);

        this.setEquipConfirmComponent.Setup(status, this.nowEditData.ClassCode, this.sendEditData, message);
        this.setEquipConfirmComponent.OnYes = this.SendSetEquipToCharacterEquip;
        this.setEquipConfirmComponent.OnNo = this.BackToEdit;
        this.setEquipConfirmComponent.Open();
    }

    /// <summary>
    /// The message differs for blank and filled slots. In both cases the preview is the slot copy
    /// with the character's current equipment put over it.
    /// </summary>
    private void OnCharacterToSet()
    {
        string message;

        if (this.nowEditData.IsBlank)
        {
            message = G.stringsParamHolder.Param<string>(105542u);
        }
        else
        {
            message = G.stringsParamHolder.Param<string>(105541u);
        }
        this.sendEditData = this.MakeSendEquipmentSet(this.MakeEquipmentSetFromMyCharacter(this.nowEditData.Data));

        var status = G.UserInfo.CharacterBattleStatus(this.nowEditData.ClassCode);

        this.setEquipConfirmComponent.Setup(status, this.nowEditData.ClassCode, this.sendEditData, message);
        this.setEquipConfirmComponent.OnYes = this.SendCharacterEquipToSetEquip;
        this.setEquipConfirmComponent.OnNo = this.BackToEdit;
        this.setEquipConfirmComponent.Open();
    }

    /// <summary>
    /// Returns a copy of baseData whose Equipment is overwritten in place from the character with
    /// the same CharacterId.
    /// </summary>
    private EquipmentSet MakeEquipmentSetFromMyCharacter(EquipmentSet baseData)
    {
        var result = EquipmentSet.Copy(baseData);
        var target = G.charactersEquipmentInfo.Find((info) => { return info.Id == baseData.CharacterId; });
        // Find returns null when no character has this id, and the equipment is then left as it is.
        if (target != null)
        {
            result.Equipment.Copy(target.Equipment);
        }
        return result;
    }

    /// <summary>
    /// The copy lets the rename change Name on sendEditData without touching the slot's own Data.
    /// </summary>
    private EquipmentSet MakeSendEquipmentSet(EquipmentSet original)
    {
        var result = EquipmentSet.Copy(original);
        return result;
    }

    /// <summary>
    /// Going through OnClickBackButton closes only the confirm dialog when it is open, so an edit
    /// panel beneath it stays open.
    /// </summary>
    private void BackToEdit()
    {
        this.OnClickBackButton();
    }

    private void SendSetEquipToCharacterEquip()
    {
        this.RequestEquipmentSetToCharacter(this.sendEditData);
    }

    private void SendCharacterEquipToSetEquip()
    {
        this.RequestApiEquipmentSetRegister(this.sendEditData);
    }


    /// <summary>
    /// Only the character id, group number and name are sent, and onComplete runs on success.
    /// </summary>
    private void RequestApiEquipmentSetName(EquipmentSet sendData, System.Action onComplete)
    {
        var edit = new EquipmentSetNameRequest();
        edit.CharacterId = (int)sendData.CharacterId;
        edit.GroupNumber = sendData.GroupNumber;
        edit.Name = sendData.Name;
        var webApi = new ApiEquipmentSetName(edit);
        webApi.Initialize(Tables.ApiErrorConfig.eSCREENID.EQUIP_SETITEM, (data) =>
        {
            onComplete();
        }, this.ErrorApiEquipmentSetName);
        WebRequestManager.WebRequest(webApi);
    }

    private void ErrorApiEquipmentSetName(ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
    {
        // Only the REFRESH reaction is handled here; any other reaction leaves both panels as they
        // are.
        if (reaction == Tables.ApiErrorConfig.eACTION.REFRESH)
        {
            if(data.m_errorCode == 112) // 不適切な設定名であることをエラーコードで識別する
            {
                this.setEquipEditComponent.ResetBeforeName(this.nowEditData.Data.Name);
            }
            else
            {
                this.GotoTop();
            }
        }
    }

    /// <summary>
    /// Only the character id and group number are sent. Success raises OnCharacterEquipChange when
    /// it is set, and any error closes both panels.
    /// </summary>
    private void RequestEquipmentSetToCharacter(EquipmentSet sendData)
    {
        EquipmentSetEquipRequest edit = new EquipmentSetEquipRequest();
        edit.CharacterId = (int)sendData.CharacterId;
        edit.GroupNumber = sendData.GroupNumber;
        var webApi = new ApiEquipmentSetEquip(edit);
        webApi.Initialize(Tables.ApiErrorConfig.eSCREENID.EQUIP_SETITEM_EQUIP, this.CompleteApiEquipmentSetEquip, this.ErrorApiEquipmentSetEquip);
        WebRequestManager.WebRequest(webApi);
    }

    private void CompleteApiEquipmentSetEquip(ApiBase data)
    {
        if (this.OnCharacterEquipChange != null)
        {
            this.OnCharacterEquipChange();
        }
    }

    private void ErrorApiEquipmentSetEquip(ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
    {
        this.GotoTop();
    }

    /// <summary>
    /// Registering sends only the id and group. On success the full list is fetched again rather
    /// than the local slot being patched.
    /// </summary>
    private void RequestApiEquipmentSetRegister(EquipmentSet sendData)
    {
        EquipmentSetRegisterRequest edit = new EquipmentSetRegisterRequest();
        edit.CharacterId = (int)sendData.CharacterId;
        edit.GroupNumber = sendData.GroupNumber;
        var webApi = new ApiEquipmentSetRegister(edit);
        webApi.Initialize(Tables.ApiErrorConfig.eSCREENID.EQUIP_SETITEM, this.CompleteApiEquipmentSetRegister, this.ErrorApiEquipmentSetRegister);
        WebRequestManager.WebRequest(webApi);
    }

    private void CompleteApiEquipmentSetRegister(ApiBase data)
    {
        this.RequestApiEquipmentSetList();
    }

    private void ErrorApiEquipmentSetRegister(ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
    {
        this.GotoTop();
    }

    private void RequestApiEquipmentSetList()
    {
        var webApi = new ApiEquipmentSetList();
        webApi.Initialize(Tables.ApiErrorConfig.eSCREENID.EQUIP_TOP, this.OnCompleteApiEquipmentSetList, this.OnErrorApiEquipmentSetList);
        WebRequestManager.WebRequest(webApi);
    }

    /// <summary>
    /// Converts each returned set and rebuilds the slot lists, which also raises
    /// OnUpdateEquipmentSet. It then closes both panels.
    /// </summary>
    private void OnCompleteApiEquipmentSetList(ApiBase data)
    {
        var webApi = (ApiEquipmentSetList)data;
        this.OnUpdateEquipmentSetList(webApi.ApiResponse.Value.EquipmentSets.Select(equipmentSet => {
            return new EquipmentSet(equipmentSet);
        }).ToList());
        this.GotoTop();
    }
    private void OnErrorApiEquipmentSetList(ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
    {
        this.GotoTop();
    }

    //---------------------------------------------
    // Controller

    public bool OnClickBackButton()
    {
        if (this.setEquipConfirmComponent.IsOpen)
        {
            this.setEquipConfirmComponent.Close();
            return true;
        }
        if (this.setEquipEditComponent.IsOpen)
        {
            this.setEquipEditComponent.Close();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Closes both panels whether or not they are open.
    /// </summary>
    public void GotoTop()
    {
        this.setEquipEditComponent.Close();
        this.setEquipConfirmComponent.Close();
    }
}
