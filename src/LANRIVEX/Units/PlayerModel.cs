/*
 * Builds and drives the on-screen model of a player character. A constructor picks part and weapon
 * master ids from one of several sources and starts LoadModelAsync, which loads a class body,
 * copies in the body mesh, attaches head, hair, face and weapons, maps named transforms to model
 * nodes and leaves the unit in WAITING. After that, battle code calls the public overrides
 * (UseCommand, Damaged, Dying, the buff and debuff methods, the guard methods), which set State,
 * motions, effects, gauges and mask data through the stage task. LateUpdate advances timed states
 * such as GUARDIN, RAIDGUARDIN, RAIDGUARDOUT and MOVE_BACKTOFRONT and reacts when motions finish.
 * RequestReplaceParts swaps parts later and defers itself while a load or swap is running;
 * m_motion must exist before any battle or lobby method runs.
 */
namespace LANRIVEX.Units {
using Protocol;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
using LANRIVEX.Tables;
using LANRIVEX.Task;

/// <summary>
/// Extends UnitModel; members used here without a declaration, such as UnitObject, Param, State,
/// Mask, ModelComponent, _NodeTransforms, m_command, m_walktime, isCallFightingShift, LocalNpcID
/// and Lane, are inherited.
/// </summary>
public class PlayerModel : UnitModel {
    /// <summary>
    /// Selects how LoadModelAsync builds the model; only BATTLE differs, passing true to
    /// LoadPrimeBody and choosing FIGHTING as the idle, while LOBBY and EQUIP both get IDLE.
    /// </summary>
    private enum eMODELMODE {
        LOBBY,
        BATTLE,
        EQUIP,
    }
    /// <summary>
    /// Clamp range for the tiredness GetWeaponTired returns for category-0 weapons outside the
    /// arena; a computed 0 becomes 1 and a computed 20 becomes 12.
    /// </summary>
    private const byte SWORDSKILL_MIN = 1;
    private const byte SWORDSKILL_MAX = 12;

    /// <summary>
    /// Invoked by LoadModelAsync with the freshly loaded class body, before body mesh, head, hair,
    /// face and weapons are attached. Only the non-battle constructors set it, and it may be null.
    /// </summary>
    private System.Action<GameObject> onBaseCreated;
    /// <summary>
    /// Holds at most one deferred RequestReplaceParts call; a newer request made while loading or
    /// swapping overwrites the older one. LoadModelAsync and ReplaceParts run it when they finish
    /// and clear it.
    /// </summary>
    private System.Action onRequestPartsChanging;

    /// <summary>
    /// Master item ids of the visible parts; a HeadId of 0 means no head part, and the loaders skip
    /// the head attach.
    /// </summary>
    public uint BodyId;
    public uint HeadId;
    public uint HairId;
    public uint FaceId;
    /// <summary>
    /// Weapon master ids; slot 0 is the weapon equipped when loading ends and the one NowWeaponId
    /// reports before m_motion exists. The equipment and lobby constructors use four slots with
    /// only slot 0 filled.
    /// </summary>
    public uint[] EquipWeaponId;
    public uint[] AccessoryId;

    /// <summary>
    /// Hair style handed to each AttachBodyParts call and replaced by its callback, so the head
    /// result feeds the hair call and the hair result feeds the face call; every constructor and
    /// ReplaceParts start it at DFLT.
    /// </summary>
    public eHAIRTYPE HairType;

    public PlayerMotion m_motion;
    /// <summary>
    /// Handle of the death effect; 0 means none is showing, which lets Die add it only once and
    /// Rebirth remove it.
    /// </summary>
    private ushort DieEffect = 0;

    public uint playerid;
    /// <summary>
    /// Viewed item instance ids from the equipment data; IsPartsChanged compares this list entry by
    /// entry, and ReplaceParts replaces it after a swap.
    /// </summary>
    public List<ulong> equipIds;
    /// <summary>
    /// Master item ids in the same order as equipIds, with 0 wherever the instance id is 0.
    /// </summary>
    public List<uint> equipItemIds;

    /// <summary>
    /// Launch effect id and scale of the last guard skill, saved by UseCommand and shown when the
    /// unit reaches its guard spot in GuardIn, RaidGuardRotate or ArenaGuardRotate.
    /// </summary>
    private ushort m_GuardEffectID = 0;
    private EffectScale m_GuardSkillScale = EffectScale.SCALE_NORMAL;
    /// <summary>
    /// Skill currently in use; its skill id, item id and level drive the weapon effect, sound,
    /// tiredness and weapon-feature lookups and the skill level text.
    /// </summary>
    public PlayerSkill m_NowSkill = default(PlayerSkill);

    /// <summary>
    /// One effect handle per debuff type. A value of 0 marks an entry whose effect was removed, so
    /// AddDeBuffEffect adds it again, while a nonzero value blocks a second copy.
    /// </summary>
    private Dictionary<eEFFECTTYPE, ushort> AbnormalEffectIds = new Dictionary<eEFFECTTYPE, ushort>();

    /// <summary>
    /// Cache of Item instances keyed by item_id, filled by GetItem so each item id is built once
    /// per model.
    /// </summary>
    List<Item> usingItems = new List<Item>();
    /// <summary>
    /// World position saved before an arena walk forward or a guard move, so the unit can be
    /// brought back there.
    /// </summary>
    Vector3 ArenaReturnPos = Vector3.zero;

    /// <summary>
    /// Battle constructor from a character record: the record holds inventory instance ids, so each
    /// part is looked up in the player's inventory and replaced by its master item id.
    /// </summary>
    public PlayerModel(eLANETYPE lane, CharacterRecord record)
    : base(lane) {
        this.LocalNpcID = record.LocalNpcID;
        this.BodyId = G.ItemInventory.Inventory.Find(i => i.Id == record.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.BODY)).MasterItemId;
        // A head slot of 0 means no head part; HeadId stays 0 and the loader skips the head
        // attach.
        if (record.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD) != 0) {
            this.HeadId = G.ItemInventory.Inventory.Find(i => i.Id == record.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD)).MasterItemId;
        }
        else {
            this.HeadId = 0;
        }
        this.HairId = record.HairItemId;
        this.FaceId = record.FaceItemId;
        var items = new List<uint>();
        // Empty weapon slots (0) are skipped, so the array can be shorter than the slot list;
        // slots {a, 0, b} give two master ids.
        foreach (var itemId in record.Equipment.WeaponItemIds) {
            if (itemId == 0) continue;
            items.Add(G.ItemInventory.Inventory.Find(i => i.Id == itemId).MasterItemId);
        }
        this.EquipWeaponId = items.ToArray();
        this.HairType = eHAIRTYPE.DFLT;
        // Param is filled before the load starts; LoadModelAsync reads Param.ClassCode and stops
        // with an error when it is 0.
        this.Param.SetPlayerParam(record);

        // Starts the build in battle mode; m_motion stays null until the coroutine creates it near
        // the end.
        this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.BATTLE));
    }

    /// <summary>
    /// Battle constructor from protocol data, which already carries master item ids, so no
    /// inventory lookup is needed and every weapon id is copied as it is, zeros included.
    /// </summary>
    public PlayerModel(eLANETYPE lane, ProtocolCharacter record)
    : base(lane) {
        this.LocalNpcID = record.localNpcId;
        this.BodyId = record.equipment.bodyMasterItemId;
        this.HeadId = record.equipment.headMasterItemId;
        this.HairId = record.hairCode;
        this.FaceId = record.faceCode;
        this.EquipWeaponId = new uint[record.equipment.weaponMasterItemIds.Count];
        record.equipment.weaponMasterItemIds.CopyTo(this.EquipWeaponId, 0);
        this.HairType = eHAIRTYPE.DFLT;
        this.Param.SetPlayerParam(record);

        this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.BATTLE));
    }

    /// <summary>
    /// Tutorial constructor; the preset supplies master ids directly and exactly one weapon.
    /// </summary>
    public PlayerModel(eLANETYPE lane, TutorialPreset preset)
    : base(lane) {
        this.LocalNpcID = preset.localNpcID;
        this.BodyId = preset.body;
        this.HeadId = preset.head;
        this.HairId = preset.hair;
        this.FaceId = preset.face;
        this.EquipWeaponId = new uint[] { preset.weapon };
        this.HairType = eHAIRTYPE.DFLT;
        this.Param.SetPlayerParam(preset);

        this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.BATTLE));
    }

    /// <summary>
    /// Equipment-screen constructor with no creation callback.
    /// </summary>
    public PlayerModel(CharacterInfoForEquipment data, List<ItemInfo> items)
    : this(null, data, items) {
    }

    /// <summary>
    /// Equipment-screen constructor: parts are resolved against the given items list instead of the
    /// inventory, only WEAPON1 is loaded, and only class code and name are set on Param.
    /// </summary>
    public PlayerModel(System.Action<GameObject> _onBaseCreated, CharacterInfoForEquipment data, List<ItemInfo> items)
    : base(eLANETYPE.NONE) {
        // Clears the destroy flag so the load coroutine is not cut short at its first check.
        this.RequestedDestroy = false;
        this.onBaseCreated = _onBaseCreated;

        this.playerid = data.Id;
        this.BodyId = items.Find((ItemInfo tmp) => tmp.Id == data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.BODY)).MasterItemId;
        if (data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD) != 0) {
            this.HeadId = items.Find((ItemInfo tmp) => tmp.Id == data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD)).MasterItemId;
        }
        else {
            this.HeadId = 0;
        }
        this.HairId = data.HairCode;
        this.FaceId = data.FaceCode;
        // Four slots with only slot 0 filled; the other three stay 0.
        this.EquipWeaponId = new uint[4];
        this.EquipWeaponId[0] = items.Find((ItemInfo tmp) => tmp.Id == data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1)).MasterItemId;
        this.HairType = eHAIRTYPE.DFLT;
        this.equipIds = data.Equipment.ViewedItemIds;
        int i = 0;
        this.equipItemIds = new List<uint>();
        // Walks equipIds with the index i so each viewed id maps to the master id at the same
        // position.
        foreach (ulong id in this.equipIds) {
            if (id != 0) {
                this.equipItemIds.Add(items.Find((ItemInfo tmp) => tmp.Id == equipIds[i]).MasterItemId);
            }
            else {
                // An empty viewed slot keeps its position with 0 instead of being dropped.
                this.equipItemIds.Add(0);
            }
            ++i;
        }

        // ClassCode must be nonzero here, or LoadModelAsync logs an error and builds nothing.
        this.Param.ClassCode = (eCLASS)data.ClassCode;
        this.Param.Name = data.Name;
        this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.EQUIP));
    }

    /// <summary>
    /// Lobby constructor from exterior data, which already holds master ids, so no item lookups are
    /// needed; it loads in LOBBY mode.
    /// </summary>
    public PlayerModel(System.Action<GameObject> _onBaseCreated, Exterior exterior)
    : base(eLANETYPE.NONE) {
        this.onBaseCreated = _onBaseCreated;

        this.EquipWeaponId = new uint[4];
        this.EquipWeaponId[0] = exterior.weapon1MasterItemId;
        this.BodyId = exterior.bodyMasterItemId;
        this.HeadId = exterior.headMasterItemId;
        this.HairId = exterior.hairCode;
        this.FaceId = exterior.faceCode;
        this.HairType = eHAIRTYPE.DFLT;

        this.Param.ClassCode = exterior.classCode;
        this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.LOBBY));
    }

    /// <summary>
    /// Constructor from explicit codes and master ids, loading in EQUIP mode with the weapon in
    /// slot 0.
    /// </summary>
    public PlayerModel(System.Action<GameObject> _onBaseCreated, eCLASS classCode, uint hairCode, uint faceCode, uint headId, uint bodyId, uint weaponId)
    : base(eLANETYPE.NONE)
    {
        this.onBaseCreated = _onBaseCreated;

        this.EquipWeaponId = new uint[4];
        this.EquipWeaponId[0] = weaponId;
        this.BodyId = bodyId;
        this.HeadId = headId;
        this.HairId = hairCode;
        this.FaceId = faceCode;
        this.HairType = eHAIRTYPE.DFLT;

        this.Param.ClassCode = classCode;
        this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.EQUIP));
    }

    /// <summary>
    /// Weapon currently shown: the motion's own record once m_motion exists, otherwise slot 0 of
    /// EquipWeaponId.
    /// </summary>
    public uint NowWeaponId
    {
        get
        {
            if (m_motion == null)
            {
                return EquipWeaponId[0];
            }
            else
            {
                return m_motion.NowWeaponId;
            }
        }
    }

    // 削除申請がされたかどうか
    private bool RequestedDestroy { get; set; }

    /// <summary>
    /// Returns the cached Item for a master id, creating and caching one on first use; the lookup
    /// is a linear search of usingItems.
    /// </summary>
    private Item GetItem(uint itemid) {
        Item item = usingItems.Find(i => i.item_id == itemid);
        if (item == null) {
            item = new Item(itemid);
            if (item != null)
                usingItems.Add(item);
        }
        return item;
    }

    /// <summary>
    /// Adds a ShadowComponent, attaches it at scale 1 and parents it to the FOOT node, which
    /// LoadModelAsync maps to the 'root' transform; GetNodeTransform falls back to BODY or the unit
    /// root if FOOT was never mapped.
    /// </summary>
    public override void SetShadow() {
        this.UnitObject.AddComponent<ShadowComponent>();
        ShadowComponent shadow = this.UnitObject.GetComponent<ShadowComponent>();
        shadow.Attach(this.UnitObject, 1f);
        shadow.SetParent(this.GetNodeTransform(eMODELNODES.FOOT));
    }

    /// <summary>
    /// Empty here, so the PREPARE case in LateUpdate does nothing beyond returning early.
    /// </summary>
    protected override void Prepare() {
    }

    /// <summary>
    /// Builds the model in a fixed order: skills, class body, body mesh, head, hair, face, weapons,
    /// motion, face mesh filters, node map, first weapon, idle, visibility, WAITING, then any
    /// deferred parts change. Each awaited step runs on the data-load manager, and after several of
    /// them the build stops if UnitObject has become null.
    /// </summary>
    private IEnumerator LoadModelAsync(eMODELMODE modelMode) {
        // Runs first and reads EquipWeaponId, so every constructor sets that array before starting
        // this coroutine.
        this.RegesterItemAndSkillData();

        if (this.Param.ClassCode == 0) {
            TriLogger.LogError("PlayerModel : classCode not found");
            yield break;
        }

        // A destroy request made before loading begins ends the coroutine without creating
        // anything.
        if (this.RequestedDestroy) {
            yield break;
        }

        var loader = G.dataloadManager;
        // LoadPrimeBody receives the class code and a flag that is true only in BATTLE mode; its
        // callback stores the loaded prefab as UnitObject.
        yield return loader.StartCoroutine(
            ViewLoadUtils.LoadPrimeBody(
                this.Param.ClassCode,
                modelMode == eMODELMODE.BATTLE,
                (loadedPrefab) => { this.UnitObject = loadedPrefab; }));

        if (this.RequestedDestroy) {
            // ロード完了前に破壊申請されている場合は、作成されたオブジェクトを除去し、コルーチンを中断する
            if (this.UnitObject != null) {
                GameObject.Destroy(this.UnitObject);
            }
            yield break;
        }

        // OnBaseCreatedが呼ばれている場合は、
        // 呼び出しなおして、引数のGameObjectを初期化する
        if (this.onBaseCreated != null) {
            this.onBaseCreated(this.UnitObject);
        }

        // CopyBodyMesh moves the loaded body's mesh onto the base object and destroys the loaded
        // copy; if UnitObject was cleared meanwhile it only destroys the copy.
        yield return loader.StartCoroutine(
            ViewLoadUtils.LoadBodyPart(this.BodyId,
            (loadedBody) => {
                this.CopyBodyMesh(this.UnitObject, loadedBody);
            }));

        // OnDestroy clears UnitObject while loads are pending, so this and the later null checks
        // end the build instead of touching a destroyed object.
        if (this.UnitObject == null) {
            yield break;
        }
        // Head is attached only when HeadId is nonzero; hair and face are attached regardless, and
        // their order matters because each callback's hair type is passed to the next call.
        if (this.HeadId != 0) {
            yield return loader.StartCoroutine(
                ViewLoadUtils.AttachBodyParts(this.UnitObject, this.HeadId, "Head",this.HairType,
                (newHair) => {
                    this.HairType = newHair;
                }));
        }

            yield return loader.StartCoroutine(
                ViewLoadUtils.AttachBodyParts(this.UnitObject, this.HairId, "Hair",this.HairType,
                (newHair) => {
                    this.HairType = newHair;
                }));

            yield return loader.StartCoroutine(
                ViewLoadUtils.AttachBodyParts(this.UnitObject, this.FaceId, "Face", this.HairType,
                (newHair) =>
                {
                    this.HairType = newHair;
                }));

        // Each loaded weapon view and its effect object are registered with ModelComponent, which
        // ChangeWeapon later queries with HasWeaponModel and Equip.
        yield return loader.StartCoroutine(
            ViewLoadUtils.EquipMultipleWeapon(this.UnitObject, this.EquipWeaponId,
            (weaponMasterId, viewObject, effectObject) =>
            {
                ModelComponent.Add(weaponMasterId, viewObject, effectObject);
            }));
        if (this.UnitObject == null) {
            yield break;
        }

        // m_motion is created only after all parts are attached; until this line NowWeaponId reads
        // EquipWeaponId[0] and any method that uses m_motion would fail.
        this.m_motion = new PlayerMotion(this.UnitObject);

        // Face mesh filters are attached through the motion, so this must follow its creation.
        yield return loader.StartCoroutine(this.m_motion.AttachFaceMeshFilters(this.FaceId));
        if (this.UnitObject == null) {
            yield break;
        }

#region building node
        // Callback of animation event
        this.m_motion.m_atkhit  = this.AtkHitCallback;
        // Animation events call back into this model; AtkHit and ShotImpact execute m_command, so
        // UseCommand must have stored the command before the motion's hit event fires.
        this.m_motion.m_effect  = this.EffectCallback;
        this.m_motion.m_shake   = this.CameraShakeCallback;
        this.m_motion.m_shot    = this.ShotCallback; // ShotCallback
        this.m_motion.m_shotimpact = this.ShotImpactCallback;
        // Hit parts of model
        Transform[] translist = this.UnitObject.GetComponentsInChildren<Transform>();
        // Counts transforms named 'shot1' in hierarchy order; the first maps to WEAPON_SHOT1, the
        // second to the next enum member, and so on.
        byte weaponindex = 0;
        foreach (Transform trans in translist)
        {
            // Dictionary.Add throws when a key is added twice, so 'root', 'hips' and 'head' must
            // each appear once in the hierarchy and the node map must be empty when this runs.
            switch (trans.name)
            {
            case "shot1":
                eMODELNODES weapon = eMODELNODES.WEAPON_SHOT1 + weaponindex;
                this._NodeTransforms.Add(weapon, trans);
                ++weaponindex;
                break;
            case "root":
                // 'root' becomes the FOOT node used by the shadow and is handed to the motion as
                // its PathObject.
                this._NodeTransforms.Add(eMODELNODES.FOOT, trans);
                this.m_motion.PathObject = trans.gameObject;
                break;
            case "hips":
                // 'hips' serves as both BODY and REGION_TARGET.
                this._NodeTransforms.Add(eMODELNODES.BODY, trans);
                this._NodeTransforms.Add(eMODELNODES.REGION_TARGET, trans);
                break;
            case "head":
                // The head hit point is a new child of the unit root at a fixed local height of
                // 1.9, not a child of the head bone, so head animation does not move it.
                GameObject hithead = new GameObject("hit_head");
                hithead.transform.parent = this.UnitObject.transform;
                hithead.transform.localPosition = new Vector3(0f, 1.9f, 0f);
                hithead.transform.eulerAngles = Vector3.zero;
                hithead.transform.localScale = Vector3.one;
                this._NodeTransforms.Add(eMODELNODES.HEAD, hithead.transform);
                break;
            default:
                break;
            }
        }
#endregion

        // Shows the slot-0 weapon; an id of 0 hides weapons, and an id with no registered model
        // leaves the weapon as it is.
        this.ChangeWeapon(EquipWeaponId[0]);

        eUNITMOTION idleMotion = (modelMode == eMODELMODE.BATTLE) ? eUNITMOTION.FIGHTING : eUNITMOTION.IDLE;
        this.m_motion.SetIdleMotion(idleMotion);

        // 値に応じて、初期表示
        if (this.showAtCreated) {
            this.Show();
        }
        else {
            this.Hide();
        }

        // WAITING marks the build as finished; RequestReplaceParts starts a swap only in this
        // state, and LateUpdate returns early without advancing motions.
        this.State = eUNITSTATE.WAITING; // Waiteddid already load

        // A parts change requested during loading is replayed now; it is dropped if the unit was
        // destroyed meanwhile.
        if (this.onRequestPartsChanging != null) {
            if (this.UnitObject != null) {
                this.onRequestPartsChanging();
            }
            this.onRequestPartsChanging = null;
        }
    }

    /// <summary>
    /// Destroys the unit object and sets the destroy flag; a running load then sees either the null
    /// UnitObject or the flag and stops, destroying anything it created after the flag check.
    /// </summary>
    public void OnDestroy() {
        if (this.UnitObject != null) {
            GameObject.Destroy(this.UnitObject);
            this.UnitObject = null;
        }
        this.RequestedDestroy = true;
    }

    /// <summary>
    /// Swaps visible parts to match new equipment data. In PREPARE or REPLACE_PARTS it stores
    /// itself as the deferred request, a later call replacing an earlier one; in WAITING it
    /// resolves master ids and starts ReplaceParts; in any other state the request is dropped.
    /// </summary>
    public void RequestReplaceParts(CharacterInfoForEquipment data, List<ItemInfo> items) {
        if (this.State == eUNITSTATE.PREPARE || this.State == eUNITSTATE.REPLACE_PARTS) {
            // 作成中、置き換え中は後で呼び出しなおす
            this.onRequestPartsChanging = () => {
                this.RequestReplaceParts(data, items);
            };
        }
        else if (this.State == eUNITSTATE.WAITING) {
            // Only body, head, hair, face and WEAPON1 are resolved; the weapon array keeps four
            // slots with only slot 0 set, matching the equipment constructor.
            uint body = items.Find((ItemInfo tmp) => tmp.Id == data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.BODY)).MasterItemId;
            uint head = 0;
            if (data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD) != 0) {
                 head = items.Find((ItemInfo tmp) => tmp.Id == data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD)).MasterItemId;
            }
            uint hair = data.HairCode;
            uint face = data.FaceCode;
            uint[] weapon = new uint[4];
            weapon[0] = items.Find((ItemInfo tmp) => tmp.Id == data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1)).MasterItemId;
            this.StartModelLoadCoroutine(this.ReplaceParts(data, body, head, hair, face, weapon));
        }
    }

    /// <summary>
    /// Swaps only the parts that differ from the current ids while the model is shrunk to zero
    /// scale and forced active. New ids are committed only after every load finishes, so
    /// comparisons during the swap still see the old ones; scale, state and active flag are
    /// restored at the end.
    /// </summary>
    private IEnumerator ReplaceParts(CharacterInfoForEquipment data, uint body, uint head, uint hair, uint face, uint[] weapons) {
        var loader = G.dataloadManager;

        Vector3 defaultScale = this.UnitObject.transform.localScale;
        // ReplaceParts is started only from the WAITING branch of RequestReplaceParts, so the
        // state restored at the end is the one it had there.
        eUNITSTATE defaultState = this.State;
        this.State = eUNITSTATE.REPLACE_PARTS;

        // hideしていないがビジビリティ不具合対策のため0縮小する
        this.UnitObject.transform.localScale = Vector3.zero;
        // The active flag is saved before the object is forced active, so a hidden model comes
        // back hidden.
        bool defaultActive = this.UnitObject.activeSelf;
        this.UnitObject.SetActive(true);

        // The body mesh is reloaded only when the body id changes.
        if (this.BodyId != body) {
            yield return loader.StartCoroutine(
                ViewLoadUtils.LoadBodyPart(body,
                (loadedBody) => {
                    this.CopyBodyMesh(this.UnitObject, loadedBody);
                }));
        }

        // If any of head, hair or face changes, all three are detached and reattached from a DFLT
        // hair type, because the hair type chains through the head, hair and face calls; the head
        // is skipped when the new head id is 0.
        if (this.HeadId != head || this.HairId != hair || this.FaceId != face) {
            this.HairType = eHAIRTYPE.DFLT;
            BodyAttacher.DetachFaceAndHairParts(this.UnitObject);
            if (head != 0) {
                    yield return loader.StartCoroutine(
                        ViewLoadUtils.AttachBodyParts(this.UnitObject, head, "Head",this.HairType,
                        (newHair) => {
                            this.HairType = newHair;
                        }));
            }

                yield return loader.StartCoroutine(
                    ViewLoadUtils.AttachBodyParts(this.UnitObject, hair, "Hair", this.HairType,
                    (newHair) => {
                        this.HairType = newHair;
                    }));

                yield return loader.StartCoroutine(
                    ViewLoadUtils.AttachBodyParts(this.UnitObject, face, "Face", this.HairType,
                    (newHair) => {
                        this.HairType = newHair;
                    }));
        }

        if (this.UnitObject == null) {
            yield break;
        }

        // Weapon models not in the new list are removed, and only weapons the component does not
        // already hold are loaded, so a weapon kept across the swap is not reloaded.
        this.ModelComponent.RemoveReleaseWeaponModel(weapons);

        uint[] nonPossesionWeapons = this.ModelComponent.GetNonPossessionWeaponList(weapons);
        yield return loader.StartCoroutine(
            ViewLoadUtils.EquipMultipleWeapon(this.UnitObject, nonPossesionWeapons,
                (weaponMasterId, viewObject, effectObject) => {
                    this.ModelComponent.Add(weaponMasterId, viewObject, effectObject);
                }));
        if (this.UnitObject == null) {
            yield break;
        }

        // Face mesh filters depend on the face id, so they are rebuilt only when it changes.
        if (this.FaceId != face) {
            yield return loader.StartCoroutine(this.m_motion.AttachFaceMeshFilters(face));
        }
        if (this.UnitObject == null) {
            yield break;
        }
        // Ids are committed only here, after all loads; an early exit on a null UnitObject leaves
        // the old ids in place.
        this.BodyId = body;
        this.HeadId = head;
        this.HairId = hair;
        this.FaceId = face;
        this.EquipWeaponId = weapons;
        this.equipIds = data.Equipment.ViewedItemIds;

        // Equips the new slot-0 weapon, then starts the idle at once through InstantPlayIdle
        // before the model is shown again.
        this.ChangeWeapon(weapons[0]);
        this.m_motion.InstantPlayIdle();

        this.UnitObject.transform.localScale = defaultScale;
        this.State = defaultState;
        this.UnitObject.SetActive(defaultActive);

        // Replays a parts change that was asked for during the swap.
        if (this.onRequestPartsChanging != null) {
            var request = this.onRequestPartsChanging;
            this.onRequestPartsChanging = null;
            request();
        }
    }

    /// <summary>
    /// Moves the skinned mesh, materials and bone bindings from a separately loaded body onto the
    /// base model's 'root/hips' renderer, adding that renderer if missing, then destroys the loaded
    /// body. A null body does nothing; a null base only destroys the body.
    /// </summary>
    private void CopyBodyMesh(GameObject baseObject, GameObject bodyObject) {
        if (bodyObject == null) {
            return;
        }
        if (baseObject == null) {
            GameObject.Destroy(bodyObject);
            return;
        }
        // Both objects need a 'root/hips' child, and the loaded one must carry a
        // SkinnedMeshRenderer there.
        SkinnedMeshRenderer bodyMeshRenderer = bodyObject.transform.Find("root/hips").GetComponent<SkinnedMeshRenderer>();
        Transform baseBodyTransform = baseObject.transform.Find("root/hips");
        SkinnedMeshRenderer baseBodyRenderer = baseBodyTransform.gameObject.GetComponent<SkinnedMeshRenderer>();
        if (baseBodyRenderer == null) {
            baseBodyRenderer = baseBodyTransform.gameObject.AddComponent<SkinnedMeshRenderer>();
        }
        baseBodyRenderer.sharedMesh = bodyMeshRenderer.sharedMesh;
        baseBodyRenderer.materials = bodyMeshRenderer.materials;
        // Bones are remapped by path because the copied mesh's bones still belong to the loaded
        // body, which is destroyed on the next line.
        this.CopyBone(baseBodyRenderer, bodyMeshRenderer);
        GameObject.Destroy(bodyObject);
    }

    /// <summary>
    /// Builds a bone's path by prepending 'name/' for each step up until it reaches the root bone
    /// or a transform with no parent. With root 'hips' and the chain hips &gt; spine &gt; chest,
    /// chest yields 'spine/chest/', and the root itself yields an empty string.
    /// </summary>
    private string GetFullNameOfBone(StringBuilder builder, Transform bone, Transform rootBone) {
        if ((bone != rootBone) && (bone.parent != null)) {
            builder.Insert(0, bone.name + "/");
            return this.GetFullNameOfBone(builder, bone.parent, rootBone);
        }
        else {
            return builder.ToString();
        }
    }

    /// <summary>
    /// Each bone of the loaded renderer is turned into a path relative to that renderer's transform
    /// and looked up at the same path under the base renderer's transform. The order is kept, so
    /// bone weights still index matching bones; a path with no match leaves a null entry.
    /// </summary>
    private void CopyBone(SkinnedMeshRenderer baseMeshRenderer, SkinnedMeshRenderer bodyMeshRenderer) {
        List<string> boneFullNames = new List<string>();
        Transform bodyRootBone = bodyMeshRenderer.transform;
        foreach (Transform bone in bodyMeshRenderer.bones) {
            StringBuilder sb = new StringBuilder();
            boneFullNames.Add(this.GetFullNameOfBone(sb, bone, bodyRootBone));
        }

        List<Transform> baseBones = new List<Transform>();
        foreach (string name in boneFullNames) {
            baseBones.Add(baseMeshRenderer.transform.Find(name));
        }
        baseMeshRenderer.bones = baseBones.ToArray();
    }

    /// <summary>
    /// PROJECTILE_LAUNCH and BODY return the first active WEAPON_SHOT1 to WEAPON_SHOT4 transform,
    /// so BODY points at the weapon while a weapon with a shot point is shown; with none active
    /// they use the 'hips' BODY node, then the unit root. Any other unmapped node falls back the
    /// same way.
    /// </summary>
    public override Transform GetNodeTransform(eMODELNODES node) {
        if (node == eMODELNODES.PROJECTILE_LAUNCH
        ||  node == eMODELNODES.BODY) {
            Transform weapon = null;
            // The loop relies on WEAPON_SHOT1 to WEAPON_SHOT4 being consecutive enum values,
            // matching the numbering LoadModelAsync assigns.
            for (eMODELNODES type = eMODELNODES.WEAPON_SHOT1; type <= eMODELNODES.WEAPON_SHOT4; ++type) {
                if (false == _NodeTransforms.ContainsKey(type)) continue;
                weapon = (_NodeTransforms[type].gameObject.activeInHierarchy == true) ? _NodeTransforms[type] : null;
                if (weapon != null) {
                    break;
                }
            }
            if (null == weapon) {
                weapon = (_NodeTransforms.ContainsKey(eMODELNODES.BODY) == true) ? _NodeTransforms[eMODELNODES.BODY] : UnitObject.transform;
            }
            return weapon;
        }
        if (_NodeTransforms.ContainsKey(node) == false) {
            return (_NodeTransforms.ContainsKey(eMODELNODES.BODY) == true) ? _NodeTransforms[eMODELNODES.BODY] : UnitObject.transform;
        }
        return _NodeTransforms[node];
    }

    /// <summary>
    /// Registers skill1 of each equipped weapon through RegesterSkill; weapons whose skill1 is 0
    /// register nothing.
    /// </summary>
    void RegesterItemAndSkillData() {
        // 武器に設定されているスキルをキャッシュする
        foreach (var itemid in EquipWeaponId) {
            Item item = this.GetItem(itemid);
            if (item != null)
            if (item.skill1 != 0)
                this.RegesterSkill(item.skill1);
        }
    }

    /// <summary>
    /// Reports whether hair, face or any viewed item id differs from the new data; a different list
    /// length counts as a change. Body, head and weapon ids are compared only through what the
    /// viewed list holds.
    /// </summary>
    public bool IsPartsChanged(CharacterInfoForEquipment data, List<ItemInfo> items) {
        if (this.HairId != data.HairCode) {
            return true;
        }
        if (this.FaceId != data.FaceCode) {
            return true;
        }
        if (this.equipIds.Count != data.Equipment.ViewedItemIds.Count) {
            return true;
        }
        for (int i = 0; i < this.equipIds.Count; ++i) {
            if (this.equipIds[i] != data.Equipment.ViewedItemIds[i]) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Instance form of the static HideWeapon, which the clone path calls with another component.
    /// </summary>
    private void HideWeapon() {
        PlayerModel.HideWeapon(this.ModelComponent);
    }

    private static void HideWeapon(UnitModelComponent component) {
        component.HideWeapon();
    }

    public void SetLayer(int layer) {
        ChangeLayer.Change(this.UnitObject, layer, true);
    }

    /// <summary>
    /// 0 hides weapons; an id with a loaded model is equipped on both the component and the motion;
    /// an id without a model is ignored, leaving the current weapon shown.
    /// </summary>
    private void ChangeWeapon(uint weaponId) {
        if (weaponId == 0) {
            this.HideWeapon();
        }
        else if (this.ModelComponent.HasWeaponModel(weaponId)) {
            this.ModelComponent.Equip(weaponId);
            this.m_motion.ChangeWeapon(weaponId);
        }
    }

    /// <summary>
    /// Shows the unit, plays IDLE and moves to the IDLE state, so LateUpdate starts advancing
    /// motions.
    /// </summary>
    public override void Birth() {
        // 待機モーション
        Show();
        m_motion.Play(eUNITMOTION.IDLE, 0.25f);
        State = eUNITSTATE.IDLE;
    }

    /// <summary>
    /// Does nothing while a motion is still playing; otherwise sets the fighting idle, enters it
    /// and moves to IDLE.
    /// </summary>
    protected override void Spawn() {
        if (m_motion.IsPlaying()) {
            return;
        }

        // 待機モーション
        m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
        Fighting();
        State = eUNITSTATE.IDLE;
    }

    /// <summary>
    /// Runs once after a hit callback sets the flag. In privavan mode the combo pose is kept.
    /// </summary>
    protected override void FightingShift()
    {
        // The flag is set by AtkHitCallback, ShotImpactCallback and PlayPrivavanAction and cleared
        // here. A LeftHpRatio of 0.2 or less selects TIRED, so 0.199 gives TIRED and 0.21 gives
        // FIGHTING.
        if (isCallFightingShift)
        {
            if (!IsPrivavanMode)
            {
                if (Param.LeftHpRatio() <= 0.2f)
                {
                    m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else
                {
                    m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
                }
                // WeaponReady hides the weapon for heal, abnormal-cure and unarmed skills, so the
                // current weapon is shown again here.
                ModelComponent.Equip(NowWeaponId);
            }
            else
            {
                m_motion.SetIdleMotion(eUNITMOTION.COMBOPOSE);
            }
            isCallFightingShift = false;
        }
    }

    /// <summary>
    /// Enters the current idle motion; callers choose that idle with SetIdleMotion first.
    /// </summary>
    public override void Fighting() {
        // 戦闘待機モーション
        m_motion.Idle();
    }

    /// <summary>
    /// Builds the normal-attack skill id from 7 and the first byte parsed from the slot-0 weapon
    /// id; IsNormalSkill checks for the same 7.
    /// </summary>
    public ushort GetNormalAttackSkillId() {
        byte[] idtype = NyIDParser.PcNpcBytesFromID(EquipWeaponId[0]);
        return NyIDParser.SkillidsFromID(new ushort[]{ 7, idtype[0] });
    }

    /// <summary>
    /// True when the first part parsed from the skill id is 7, the value GetNormalAttackSkillId
    /// builds with.
    /// </summary>
    private bool IsNormalSkill(ushort skillid) {
        ushort[] data = NyIDParser.SkillBytesFromID(skillid);
        return data[0] == 7;
    }

    /// <summary>
    /// Pops up a skill banner over the unit's head with element and mark icons, name, cost, level
    /// (blank for the normal attack), bet lane markers and a boss-only icon, and removes the UI
    /// group when its tween finishes.
    /// </summary>
    private void ShowUseCommand(Skill skillInfo) {
        ushort id = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/Pre_Grp_PlayerSkill3D", G.g_stageTask.m_uiids[LANRIVEX.Task.eUIID.GRP_DAMAGES]);//UIの追加
        // addGroup returns 0 when no group was created, and nothing more is done then.
        if (id == 0) {
            return;
        }
        Art_GameObjectList uiobj = G.g_stageTask.m_uiManager.getTransform(id).GetComponent<Art_GameObjectList>();
        if (uiobj == null) {
            return;
        }

        // スキルアイコン
        uiobj.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_" + (byte)skillInfo.sub_attribute;
        // 攻撃アイコン
        uiobj.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_skills_mark_" + (byte)skillInfo.mark_category;
        // スキル名
        uiobj.FindByName("text0").GetComponent<UILabel>().text = skillInfo.oneLineSkillName;
        // コスト
        uiobj.FindByName("text1").GetComponent<UILabel>().text = skillInfo.skill_cost.ToString();
        if (GetNormalAttackSkillId() == skillInfo.skill_id)
        {
            uiobj.FindByName("text2").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            uiobj.FindByName("text2").GetComponent<UILabel>().text = m_NowSkill.GetSkillLvString();
        }

        // icon3 to icon5 are hidden first so no marker from an earlier banner stays visible; bet i
        // then reuses icon(3 + i).
        for (int i = 0; i < 3; ++i) {
            uiobj.FindByName("icon" + (3 + i)).SetActive(false);
        }

        // 予約情報
        List<eLANETYPE> bets = G.g_stageTask.GetBetInfo(this.Lane, this.LocalNpcID);
        // Each bet found for this lane and character shows one marker at icon(3 + i), styled by
        // the UI lane of the player on the bet's lane; UI lanes other than CENTER, LEFT and RIGHT
        // leave the marker hidden.
        for (int i = 0; i < bets.Count; ++i) {
            eLANETYPE bet = bets[i];
            switch (G.g_stageTask.GetPlayerFromLane(bet).userinfo.uilane) {
            case LANRIVEX.Task.eUILANE.CENTER:
                uiobj.FindByName("icon" + (3 + i)).GetComponent<UISprite>().spriteName = "spr_costBar_center";
                uiobj.FindByName("icon" + (3 + i)).SetActive(true);
                break;
            case LANRIVEX.Task.eUILANE.LEFT:
                uiobj.FindByName("icon" + (3 + i)).GetComponent<UISprite>().spriteName = "spr_costBar_left";
                uiobj.FindByName("icon" + (3 + i)).SetActive(true);
                break;
            case LANRIVEX.Task.eUILANE.RIGHT:
                uiobj.FindByName("icon" + (3 + i)).GetComponent<UISprite>().spriteName = "spr_costBar_right";
                uiobj.FindByName("icon" + (3 + i)).SetActive(true);
                break;
            }
        }

        // ボス敵以外の場合非表示
        if (!G.g_stageTask.IsBoss) {
            uiobj.FindByName("icon6").SetActive(false);
        }

        // Positions the group at the screen position of the HEAD node, the fixed hit_head point
        // created during loading.
        G.g_stageTask.m_uiManager.setWorldPosition(id, G.g_stageTask.GetGUIPos(GetNodeTransform(eMODELNODES.HEAD).gameObject));
        // The tween's completion callback removes the group by the id returned from addGroup.
        uiobj.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(()=>
        {
            G.g_stageTask.m_uiManager.remove(id);
        });
    }

    /// <summary>
    /// Updates a given icon list for this unit: a dead unit shows the element sprite with suffix 0
    /// and no mark, otherwise both icons come from the current skill; text0 is always hidden.
    /// </summary>
    public void ShowPrivavanCommand(Art_GameObjectList objlist) {
        if (objlist == null) {
            return;
        }

        if (IsDead() == true) {
            objlist.FindByName("icon1").SetActive(false);
            objlist.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_0";
        }
        else {
            objlist.FindByName("icon1").SetActive(true);
            objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_skills_mark_" + (byte)m_NowSkill.skillParam.mark_category;
            objlist.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_" + (byte)m_NowSkill.skillParam.sub_attribute;
        }
        objlist.FindByName("text0").SetActive(false);
    }

    /// <summary>
    /// Starts a command: clears m_command, shows and animates the skill by its motion type, shakes
    /// the camera, then stores the command. Because m_command is set last, the hit callbacks that
    /// execute it must fire after this call returns.
    /// </summary>
    public override void UseCommand(Command command) {
        // コマンドをセットする
        this.m_command = null;

        Skill skillInfo = new Skill(command.m_skillid);

        TriLogger.Log(
            "use command:" + command.m_skillid
            + "," + m_NowSkill.m_itemid
            + "," + m_NowSkill.m_evolutionStage
            + "," + m_NowSkill.m_skilllv
        );

        // The command input's launch step runs only for non-normal skills on characters held by
        // the local player's controller.
        if (GetNormalAttackSkillId() != command.m_skillid
        && G.g_stageTask.GetMyPlayerController().characters.ContainsKey(this.LocalNpcID)) {
            G.g_stageTask.CommandInput.LaunchCommand();
        }

        // Guard skills walk or drop to a guard spot, PATK and UNARMED move to the target, and
        // every other motion plays in place with its launch effect.
        switch (skillInfo.motion_id) {
        case eUNITMOTION.GUARDIN:

            // ガードスキル
            ShowUseCommand(skillInfo);
            // In the arena, guarding starts with RAIDGUARDIN1; when it ends LateUpdate hides the
            // unit and enters RAIDGUARDIN, which after 0.5 s calls RaidGuardRotate and so
            // ArenaGuardRotate.
            if (G.g_stageTask.IsArena)
            {
                m_motion.Play(eUNITMOTION.RAIDGUARDIN1, 0.25f);
            }
            else if (G.g_stageTask.m_mainTarget == 100)
            {
                // With m_mainTarget equal to 100, the guard lane and guard count come from the
                // current turn's guard list.
                eLANETYPE guardLane = G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardLane(LocalNpcID);
                // During a charge skill, a guard whose guard lane is its own lane walks to the
                // guard spot; a guard for another lane takes the RAIDGUARDIN1 path and later drops
                // in through RaidGuardRotate.
                if (G.g_stageTask.m_CurrentTurnInfo.IsExecChargeSkill)
                {
                    if (guardLane == this.Lane) {
                        GameObject posObj = new GameObject("pos");
                        posObj.transform.parent = G.g_stageTask.m_playerLaneRoot[guardLane].transform;
                        // Spot choice: a single guard stands at pos[1]; with two or three, the
                        // LEFT, CENTER and RIGHT UI lanes take pos[0], pos[1] and pos[2].
                        switch (G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardCharacterNum(LocalNpcID))
                        {
                        case 1:
                            posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[1];
                            break;
                        case 2:
                        case 3:
                            switch (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.uilane)
                            {
                            case eUILANE.CENTER:
                                posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[1];
                                break;
                            case eUILANE.LEFT:
                                posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[0];
                                break;
                            case eUILANE.RIGHT:
                                posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[2];
                                break;
                            }
                            break;
                        }
                        // The walk lasts 0.5 s: LateUpdate counts m_walktime down in GUARDIN and
                        // calls GuardIn at 0. The helper object only supplies a world position and
                        // is destroyed once PlayPath has read it.
                        m_walktime = 0.5f;
                        m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
                        m_motion.PlayPath(posObj.transform.position, eUNITMOTION.GUARDIN, false);
                        GameObject.Destroy(posObj);
                        State = eUNITSTATE.GUARDIN;
                    }
                    else
                    {
                        m_motion.Play(eUNITMOTION.RAIDGUARDIN1, 0.25f);
                    }
                }
                else
                {
                    // Without a charge skill, the guard walks to pos[1] of its own lane with the
                    // same 0.5 s timing.
                    GameObject posObj = new GameObject("pos");
                    posObj.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
                    posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[1];
                    m_walktime = 0.5f;
                    m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
                    m_motion.PlayPath(posObj.transform.position, eUNITMOTION.GUARDIN, false);
                    State = eUNITSTATE.GUARDIN;
                    GameObject.Destroy(posObj);
                }
            }
            else
            {
                GameObject posObj = new GameObject("pos");
                posObj.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
                posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[1];
                m_walktime = 0.5f;
                m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
                m_motion.PlayPath(posObj.transform.position, eUNITMOTION.GUARDIN, false);
                State = eUNITSTATE.GUARDIN;
                GameObject.Destroy(posObj);
            }
            // Saved now and shown when the guard arrives, not at launch.
            this.m_GuardEffectID = skillInfo.skill_effect_id_launch;
            this.m_GuardSkillScale = skillInfo.skill_effect_scaling;
            // The guard skill executes against the controller's current target right away; only
            // the visuals wait for arrival.
            G.g_stageTask.GuardSkillExec(command, G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target);
            break;

        case eUNITMOTION.PATK:
        case eUNITMOTION.UNARMED:
            // Outside boss stages, the controller's target is kept if the command's first skill
            // hits it; otherwise it switches to that skill's first target, so target 2 with skill
            // targets 5 and 6 becomes 5. Empty skill or target lists keep the target.
            if (!G.g_stageTask.IsBoss) {
                byte targetid = G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target;
                if (command.m_skill.Count != 0 && command.m_skill[0].m_skillinfos.Count != 0 && command.m_skill[0].m_skillinfos.Exists(tmp => tmp.m_targetid == targetid) == false) {
                    targetid = command.m_skill[0].m_skillinfos[0].m_targetid;
                }
                G.g_stageTask.GetPlayerController(this.LocalNpcID).setTarget(targetid);
            }
            // In the arena a back-row attacker first walks forward through ArenaPatk; elsewhere
            // the attack plays at once.
            if (G.g_stageTask.IsArena)
            {
                ArenaPatk(command);
            }
            else
            {
                PlayPatk(skillInfo);
            }
            break;

        default:
            ShowUseCommand(skillInfo);
            m_motion.Play(skillInfo.motion_id, 0.25f);
            G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(skillInfo.skill_effect_id_launch, this, Vector3.zero, skillInfo.skill_effect_scaling));
            break;
        }
        // Every branch reaches this line, so all commands use the skill's launch shake type.
        G.g_stageTask.CameraShake(skillInfo.shake_type_launch);

        // Stored last; AtkHitCallback and ShotImpactCallback execute this command.
        this.m_command = command;
    }

    /// <summary>
    /// Shows the banner, then, if the target unit exists, moves in front of it: same x and y, z
    /// reduced by half the target's sphere size divided by 100, plus 1. A sphere z size of 400
    /// gives 400 / 2 / 100 = 2, so the stop point is 3 short of the target on z. The launch effects
    /// play even without a target.
    /// </summary>
    private void PlayPatk(Skill skillParam)
    {
        ShowUseCommand(skillParam);
        if (G.g_stageTask.m_units.ContainsKey(G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target))
        {
            Vector3 size = G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].GetSphereSize() / 2 / 100;
            Vector3 pos;
            Vector3 target_pos = G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].UnitObject.transform.position;
            pos = new Vector3(target_pos.x, G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].UnitObject.transform.position.y, G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].UnitObject.transform.position.z - size.z - 1);
            m_motion.Play(skillParam.motion_id, 0.25f);
            m_motion.PlayPath(pos, skillParam.motion_id, false);
        }
        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(skillParam.skill_effect_id_launch, this, Vector3.zero, skillParam.skill_effect_scaling));

        this.AddWeaponLaunchEffect(skillParam);
    }

    /// <summary>
    /// A unit not in its team's front list walks to intervals[6].center_backL, saving its start in
    /// ArenaReturnPos; LateUpdate then counts the 0.5 s down in MOVE_BACKTOFRONT, calls PlayPatk,
    /// waits in PATKWAIT for the attack motion to end and calls ArenaFrontToBack. Front-row units
    /// attack directly.
    /// </summary>
    private void ArenaPatk(Command command)
    {
        Skill skillInfo = new Skill(command.m_skillid);
        bool isBack = false;
        // Front membership is checked against the unit's own side, the local player's team or the
        // enemy team.
        if (G.g_stageTask.IsMyTeamMember(LocalNpcID))
        {
            if (!G.g_stageTask.GetMyTeam().FrontNpcIDs.ContainsValue(LocalNpcID))
            {
                isBack = true;
            }
        }
        else
        {
            if (!G.g_stageTask.GetEnemyTeam().FrontNpcIDs.ContainsValue(LocalNpcID))
            {
                isBack = true;
            }
        }

        if (!isBack)
        {
            PlayPatk(skillInfo);
        }
        else
        {
            ArenaReturnPos = UnitObject.transform.position;
            Vector3 targetpos = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[6].center_backL;
            // Walk sets m_walktime to 0.5, the same length as the tween, and that timer gates the
            // MOVE_BACKTOFRONT state.
            Walk(eUNITMOTION.WALK, 0.5f);
            // The target here is a local position ('islocal' true), while ArenaReturnPos holds a
            // world position.
            iTween.MoveTo(UnitObject,
                iTween.Hash(
                    "position", targetpos,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.easeInOutQuart,
                    "islocal", true
                ));
            State = eUNITSTATE.MOVE_BACKTOFRONT;
        }
    }

    /// <summary>
    /// Turns 180 degrees at once, walks back to the saved world position over 0.5 s, and after a
    /// 0.5 s delay rotates to local y 180 over 0.2 s. A dead unit keeps its state so death handling
    /// is not replaced by IDLE.
    /// </summary>
    private void ArenaFrontToBack()
    {
        UnitObject.transform.Rotate(new Vector3(.0f, 180.0f, .0f));
        Walk(eUNITMOTION.WALK, 0.5f);
        iTween.MoveTo(UnitObject,
            iTween.Hash(
                "position", ArenaReturnPos,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInOutQuart,
                "islocal", false
            ));
        iTween.RotateTo(UnitObject,
            iTween.Hash(
                "rotation", new Vector3(.0f, 180.0f, .0f),
                "time", 0.2f,
                "easetype", iTween.EaseType.easeInOutQuart,
                "islocal", true,
                "delay", 0.5f
            ));
        if (IsDead() == false) {
            this.State = eUNITSTATE.IDLE;
        }
    }

    /// <summary>
    /// Places the unit 3.63 above the guard spot under its team's center lane, shows it again on
    /// the PLAYER layer and tweens it down by 3.63 over the RAIDGUARDIN2 length, then enters guard
    /// pose with the saved guard effect.
    /// </summary>
    private void ArenaGuardRotate()
    {
        ArenaReturnPos = UnitObject.transform.position;
        GameObject posObj = new GameObject("pos");
        Vector3 posPos = new Vector3();
        byte guardnum = 0;
        if (G.g_stageTask.IsMyTeamMember(LocalNpcID))
        {
            guardnum = G.g_stageTask.GetMyTeamGuardNum();
            posObj.transform.parent = G.g_stageTask.GetMyTeamLane(eLANETYPE.CENTER);
        }
        else
        {
            guardnum = G.g_stageTask.GetEnemyTeamGuardNum();
            posObj.transform.parent = G.g_stageTask.GetEnemyTeamLane(eLANETYPE.CENTER);
        }
        // One guard uses center_backL of intervals[1]; two or three pick by UI lane; any other
        // count keeps the zero local position.
        switch (guardnum)
        {
        case 1:
            posPos = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].center_backL;
            break;
        case 2:
        case 3:
            switch (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.uilane)
            {
            case eUILANE.CENTER:
                posPos = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].center_backL;
                break;
            case eUILANE.LEFT:
                posPos = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].left_backL;
                break;
            case eUILANE.RIGHT:
                posPos = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].right_backL;
                break;
            }
            break;
        }
        posObj.transform.localPosition = posPos;
        // The unit starts 3.63 above the spot so the tween, which subtracts the same 3.63, lands
        // it on the spot.
        posObj.transform.position += new Vector3(0, 3.63f, 0);
        UnitObject.transform.position = posObj.transform.position;
        // The end of RAIDGUARDIN1 moved the unit to OBJECTHIDE; this makes it visible again.
        ChangeLayer.Change(UnitObject, ChangeLayer.eLAYER.PLAYER, true);
        m_motion.Play(eUNITMOTION.RAIDGUARDIN2, 0.25f);
        iTween.MoveTo(UnitObject, UnitObject.transform.position - new Vector3(0, 3.63f, 0), m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDIN2));
        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(this.m_GuardEffectID, this, Vector3.zero, this.m_GuardSkillScale));
        // isGuard makes IsGuardPose true, and isRaidGuard makes GuardOut leave through
        // RAIDGUARDOUT1.
        State = eUNITSTATE.IDLE;
        isGuard = true;
        isRaidGuard = true;
        m_motion.SetIdleMotion(eUNITMOTION.GUARDPOSE);
    }

    /// <summary>
    /// Table effect for the current weapon skill, or null when no skill is set, the skill is a
    /// normal attack, or no item is available; the lookup is keyed by the item and the skill's
    /// cost.
    /// </summary>
    private LANRIVEX.Tables.SkillEffectPlayer GetSkillEffect() {
        if (this.m_NowSkill.m_skillid == 0 || this.IsNormalSkill(this.m_NowSkill.m_skillid)) {
            return null;
        }

        var item = this.GetItem(this.m_NowSkill.m_itemid);
        if (item == null) {
            return null;
        }
        var playerSkill = this.GetSkill(this.m_NowSkill.m_skillid);
        return LANRIVEX.Tables.SkillEffectPlayer.Get(item, playerSkill.skill_cost);
    }
    /// <summary>
    /// Each of the three accessors returns 0 when GetSkillEffect finds no table entry.
    /// </summary>
    public override ushort WeaponLaunchEffecId() {
        var effect = this.GetSkillEffect();
        return (effect != null) ? effect.launch : (ushort)0;
    }
    public override ushort WeaponProjectileEffecId() {
        var effect = this.GetSkillEffect();
        return (effect != null) ? effect.projectile : (ushort)0;
    }
    public override ushort WeaponTargetEffecId() {
        var effect = this.GetSkillEffect();
        return (effect != null) ? effect.target : (ushort)0;
    }
    /// <summary>
    /// Adds the weapon's launch effect only for skills whose first effect is direct damage, and
    /// only when the effect id is nonzero.
    /// </summary>
    private void AddWeaponLaunchEffect(LANRIVEX.Tables.Skill param) {
        if (param.effect_param[0].effect_type != eEFFECTTYPE.DIRECT_DAMAGE)
            return;

        var effectId = this.WeaponLaunchEffecId();
        if (effectId != 0) {
            G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectId, this, Vector3.zero, param.skill_effect_scaling));
        }
    }

    // スキルの攻撃音を変更する為の関数
    public override void WeaponLaunchSE()
    {
        // Picks an attack sound by weapon rarity (at or above ITEM_RARITY_L, exactly
        // ITEM_RARITY_SR, or anything else) and the skill's mark category (slash, spear or smash,
        // special forms included). Other categories and an unset skill play nothing.
        if (this.m_NowSkill.m_skillid == 0)
        {
            return;
        }

        // 武器テーブルと照合
        var playerWeapon = this.GetItem(this.m_NowSkill.m_itemid);
        if (playerWeapon == null)
        {
            return;
        }

        if (playerWeapon.rarity >= Constants.ITEM_RARITY_L)
        {
            switch (m_NowSkill.skillParam.mark_category)
            {
                case eMARKCATEGORY.SLASH:
                case eMARKCATEGORY.SLASH_SPECIAL:
                    G.audioManager.PlaySE(4038, eSOUNDPRIORITY.SKILL_SE);
                    break;
                case eMARKCATEGORY.SPEAR:
                case eMARKCATEGORY.SPEAR_SPECIAL:
                    G.audioManager.PlaySE(4040, eSOUNDPRIORITY.SKILL_SE);
                    break;
                case eMARKCATEGORY.SMASH:
                case eMARKCATEGORY.SMASH_SPECIAL:
                    G.audioManager.PlaySE(4042, eSOUNDPRIORITY.SKILL_SE);
                    break;
            }
        }
        else if (playerWeapon.rarity == Constants.ITEM_RARITY_SR)
        {
            switch (m_NowSkill.skillParam.mark_category)
            {
                case eMARKCATEGORY.SLASH:
                case eMARKCATEGORY.SLASH_SPECIAL:
                    G.audioManager.PlaySE(4000, eSOUNDPRIORITY.SKILL_SE);
                    break;
                case eMARKCATEGORY.SPEAR:
                case eMARKCATEGORY.SPEAR_SPECIAL:
                    G.audioManager.PlaySE(4001, eSOUNDPRIORITY.SKILL_SE);
                    break;
                case eMARKCATEGORY.SMASH:
                case eMARKCATEGORY.SMASH_SPECIAL:
                    G.audioManager.PlaySE(4002, eSOUNDPRIORITY.SKILL_SE);
                    break;
            }
        }
        else
        {
            switch (m_NowSkill.skillParam.mark_category)
            {
                case eMARKCATEGORY.SLASH:
                case eMARKCATEGORY.SLASH_SPECIAL:
                    G.audioManager.PlaySE(4037, eSOUNDPRIORITY.BATTLE_SE);
                    break;
                case eMARKCATEGORY.SPEAR:
                case eMARKCATEGORY.SPEAR_SPECIAL:
                    G.audioManager.PlaySE(4039, eSOUNDPRIORITY.SKILL_SE);
                    break;
                case eMARKCATEGORY.SMASH:
                case eMARKCATEGORY.SMASH_SPECIAL:
                    G.audioManager.PlaySE(4041, eSOUNDPRIORITY.SKILL_SE);
                    break;
            }
        }
    }

    #region ANIMATION_EVENT
    /// <summary>
    /// Animation hit event: executes the stored command against the controller's current target and
    /// arms FightingShift for the next time no motion plays.
    /// </summary>
    private void AtkHitCallback() {
        TriLogger.Log("Call AtkHit:" + this.LocalNpcID);
        G.g_stageTask.CommandExec(m_command, G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target);
        isCallFightingShift = true;
    }

    /// <summary>
    /// Shot event: passes the event time to the stage's shot effect for the stored command without
    /// executing it; execution waits for ShotImpactCallback.
    /// </summary>
    private void ShotCallback(float time)
    {
        TriLogger.Log("Call ShotImpact:" + this.LocalNpcID);
        G.g_stageTask.PlayShotEffect(m_command, time);
    }

    /// <summary>
    /// Projectile impact event: executes the command and arms FightingShift the same way
    /// AtkHitCallback does.
    /// </summary>
    private void ShotImpactCallback()
    {
        TriLogger.Log("Call ShotImpact:" + this.LocalNpcID);
        G.g_stageTask.CommandExec(m_command, G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target);
        isCallFightingShift = true;
    }

    /// <summary>
    /// In the arena, a unit not yet dead adds a kill to the opposing team and updates the header. A
    /// unit in guard pose leaves guard and returns; the guard-out end in LateUpdate calls Dying
    /// again, which then runs Param.Dead, effect and mask cleanup, gauge hiding, disabling the
    /// owner's commands and the DIE motion.
    /// </summary>
    public override void Dying()
    {
		TriLogger.Log("PlayerModel::Dying");

        if (G.g_stageTask.IsArena && IsDead()==false)
        {
            if (G.g_stageTask.IsMyTeamMember(LocalNpcID))
            {
                G.g_stageTask.GetEnemyTeam().KillCount++;
                G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyKillCount((byte)G.g_stageTask.GetEnemyTeam().KillCount);
            }
            else
            {
                G.g_stageTask.GetMyTeam().KillCount++;
                G.g_stageTask.BattleHeader.BattleStatus.UpdateKillCount((byte)G.g_stageTask.GetMyTeam().KillCount);
            }
        }

        State = eUNITSTATE.DYING;

        // GuardOut starts the exit motion, and the death resumes when that motion finishes.
        if (m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE)) {
            GuardOut();
            return;
        }

        Param.Dead();
        // Privavan mode is cleared so FightingShift cannot choose COMBOPOSE for a dead unit.
        IsPrivavanMode = false;
        AllClean();

        // ゲージを非表示にする
        G.g_stageTask.PlayerHpBuffGauge.SetActive(LocalNpcID, false);
        if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine) {
            // 自分のキャラの場合はコマンドを使用不可にする
            G.g_stageTask.CommandInput.SetDead(Param.ClassCode, true);
            G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(LocalNpcID));
        }

        // While DIE is the current motion, LateUpdate calls Die.
        m_motion.Play(eUNITMOTION.DIE, 0.25f);
    }

    /// <summary>
    /// Adds the death effect once (handle 0 means none), counts the knockout and sets DEAD. Once
    /// DEAD, LateUpdate returns before the DIE case unless WALK is the current motion, so Die is
    /// not reached again from there.
    /// </summary>
    protected override void Die() {
        if (DieEffect == 0)
            DieEffect = G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(NyIDParser.EffectIDFromString("03_006_0_2"), this, Vector3.zero, EffectScale.SCALE_L));

        G.g_stageTask.CharacterKnockOutCount++;
        State = eUNITSTATE.DEAD;
    }

    // ゲージ表示処理
    private void SetBuffGauge() {
        // Other players' characters get their whole gauge shown here, while the own character's
        // gauge stays as it is; the HP part is turned off so only buffs show, and a 2 s timer
        // starts.
        if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine == false) {
            G.g_stageTask.PlayerHpBuffGauge.SetActive(LocalNpcID, true);
        }
        G.g_stageTask.PlayerHpBuffGauge.SetHpActive(LocalNpcID, false);
        G.g_stageTask.PlayerHpBuffGauge.UpdateBuffs(this);
        // Arena enemies update the enemy status row for their UI lane; every other unit updates
        // the own-side row.
        if (G.g_stageTask.IsArena && G.g_stageTask.IsMyTeamMember(LocalNpcID) == false)
        {
            G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyStatus(G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.uilane, this);
        }
        else
        {
            G.g_stageTask.BattleHeader.BattleStatus.UpdateStatus(G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.uilane, this);
        }

        // LateUpdate counts this down; when it expires the HP part is turned back on and other
        // players' gauges are hidden.
        hpgaugetime = 2.0f;
    }

    /// <summary>
    /// Shows the HP change as ratios from before to after. For other players' characters the gauge
    /// is made visible and the 2 s hide timer restarts; the own character's timer is not touched.
    /// </summary>
    private void SetHpGauge(float before, float after, bool isHeal) {
        // ゲージを表示する
        if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine) {
            // 現状何もしない
        }
        else {
            G.g_stageTask.PlayerHpBuffGauge.SetActive(LocalNpcID, true);
            hpgaugetime = 2.0f;
        }

        G.g_stageTask.PlayerHpBuffGauge.SetHpActive(LocalNpcID, true);
        G.g_stageTask.PlayerHpBuffGauge.UpdateHp(LocalNpcID, before, after, isHeal);
        if (G.g_stageTask.IsArena && G.g_stageTask.IsMyTeamMember(LocalNpcID) == false)
        {
            G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyStatus(G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.uilane, this);
        }
        else
        {
            G.g_stageTask.BattleHeader.BattleStatus.UpdateStatus(G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.uilane, this);
        }
    }

    /// <summary>
    /// Damage of 0 does nothing and returns 0. Otherwise it plays the hit sound unless already
    /// playing, updates HP and gauge, plays KNOCKOUT when DamageRatio is 0.3 or more and DAMAGE
    /// below that, turns TIRED at a HP ratio of 0.2 or less, and starts Dying at 0 HP. In guard
    /// pose no reaction motion plays.
    /// </summary>
    public override uint Damaged(uint damage) {
        if (damage == 0) {
            return 0;
        }

        if (G.audioManager.IsPlaySE(2013) == false) {
            G.audioManager.PlaySE(2013, eSOUNDPRIORITY.BATTLE_SE);
        }

        // ゲージ変動処理
        float before = Param.LeftHpRatio();
        // Ratios are read before and after so the gauge can animate between them.
        uint result = Param.Damaged(damage);
        float after = Param.LeftHpRatio();

        SetHpGauge(before, after,false);

        if (m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE) == false) {

            if (Param.DamageRatio(damage) >= 0.3f) {
                // ノックアウト
                m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
            }
            else {
                // のけぞり
                m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
            }

            // 疲弊
            if (Param.LeftHpRatio() <= 0.2f) {
                m_motion.SetIdleMotion(eUNITMOTION.TIRED);
            }
        }

        // 死亡判定
        if (Param.Hp <= 0) {
            this.Dying();
        }

        return result;
    }

    /// <summary>
    /// Heals have no command animation, so the idle is chosen here: TIRED at a HP ratio of 0.2 or
    /// less, FIGHTING above, unless the unit is stunned, asleep or guarding.
    /// </summary>
    public override void Healed(uint healpoint) {
        // Healedはコマンドアニメーションがないので、ここでモーションを変更
        if (healpoint == 0) {
            return;
        }
        float before = Param.LeftHpRatio();
        Param.Healed(healpoint);
        float after = Param.LeftHpRatio();

        SetHpGauge(before, after,true);

        // 条件を明確化
        if ((Param.IsDeBuff(eEFFECTTYPE.STUN_ON) == false)
        &&  (Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) == false)
        &&  (this.IsGuardPose() == false)) {
            // 疲弊
            if (Param.LeftHpRatio() <= 0.2f) {
                m_motion.SetIdleMotion(eUNITMOTION.TIRED);
            }
            // 回復
            else {
                m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
            }
        }
    }
    /// <summary>
    /// Both blow motions are skipped while the idle is GUARDPOSE.
    /// </summary>
    public override void FinishBlow() {
        if (m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE)) {
            return;
        }
        m_motion.Play(eUNITMOTION.FINISHBLOW, 0.25f);
    }

    public override void ComboSkill() {
        if (m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE)) {
            return;
        }
        m_motion.Play(eUNITMOTION.COMBOSKILLBLOW, 0.25f);
    }
    /// <summary>
    /// Stores the walk length read by LateUpdate: while WALK is the current motion the timer falls
    /// each frame and BRAKE starts once 0.5 s or less remain, so a walk time of 2.0 walks about 1.5
    /// s before braking.
    /// </summary>
    public override void Walk(eUNITMOTION motionid, float walktime){
        m_walktime = walktime;
        m_motion.Play(motionid, 0.25f);
    }

    /// <summary>
    /// Does nothing for 0 damage or a unit already at 0 HP; otherwise it matches Damaged except for
    /// the hit sound and the Dying call.
    /// </summary>
    public override uint Dot(uint damage) {
        if (damage == 0 || Param.Hp <= 0) {
            return 0;
        }
        float before = Param.LeftHpRatio();
        uint result = Param.Dot(damage);
        float after = Param.LeftHpRatio();

        SetHpGauge(before, after, false);

        if (m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE) == false) {

            if (Param.DamageRatio(damage) >= 0.3f) {
                // ノックアウト
                m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
            }
            else {
                // のけぞり
                m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
            }

            // 疲弊
            if (Param.LeftHpRatio() <= 0.2f) {
                m_motion.SetIdleMotion(eUNITMOTION.TIRED);
            }
        }

        return result;
    }

    /// <summary>
    /// Heal over time changes the idle only from TIRED back to FIGHTING once the HP ratio is above
    /// 0.2; it never sets TIRED.
    /// </summary>
    public override void Hot(uint healpoint) {
        if (healpoint == 0) {
            return;
        }

        float before = Param.LeftHpRatio();
        Param.Hot(healpoint);
        float after = Param.LeftHpRatio();

        SetHpGauge(before, after,true);

        if (m_motion.IsIdleMotion(eUNITMOTION.TIRED) && Param.LeftHpRatio() > 0.2f) {
            m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
        }
    }

    /// <summary>
    /// Mask takes the requested value only when the current mask or the request is 0; otherwise the
    /// current mask stays. Mask 0 plus SHIELD_DOT gives SHIELD_DOT, while a set mask plus another
    /// nonzero request keeps the set mask. Returns the resulting Mask.
    /// </summary>
    private byte GetMask(ePLAYER_MASK update)
    {
        // 優先順位による変更なし
        byte _mask = System.Math.Min(Mask, (byte)update);

        // 優先順位による変更あり
        if (_mask == 0)
        {
            Mask = (byte)update;
        }
        TriLogger.Log("mask:" + (ePLAYER_MASK)Mask);
        return Mask;
    }
     
    /// <summary>
    /// Adds the buff to Param, refreshes the gauge, and for shield buffs applies the matching mask
    /// through GetMask, so a mask already shown wins over a new shield.
    /// </summary>
    public override void AddBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel) {
        Param.AddBuff(effect, turn, isTarget, uncancel);
        SetBuffGauge();

        // 状態異常関係を追加
        switch( effect ){
        //　盾持ち
        case eEFFECTTYPE.SHIELD_REBIRTH: // リザレクション
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.SHIELD_REBIRTH)]);
            break;
        case eEFFECTTYPE.SHIELD_DOT: // 対猛毒
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.SHIELD_DOT)]);
            break;
        case eEFFECTTYPE.SHIELD_ABNORMAL:  // 対混乱
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.SHIELD_ABNORMAL)]);
            break;
        case eEFFECTTYPE.SHIELD_STUN: // 対睡眠・スタン
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.SHIELD_STUN)]);
            break;
        case eEFFECTTYPE.SHIELD_COUNTER: // 痛み分け
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.SHIELD_COUNTER)]);
            break;
        case eEFFECTTYPE.SHIELD_HEAL: // 対回復ブロック
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.SHIELD_HEAL)]);
            break;
        // SHIELD_PERFECT uses the SHIELD_DEFENSE mask entry.
        case eEFFECTTYPE.SHIELD_PERFECT: // 神の守り
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.SHIELD_DEFENSE)]);
            break;
        }
    }

    /// <summary>
    /// Shows one effect per debuff type: a new type adds an entry, an entry at 0 gets a new effect,
    /// and a type already showing keeps its effect so repeats do not stack.
    /// </summary>
    private void AddDeBuffEffect(eEFFECTTYPE effect, ushort effectid) {
        if (AbnormalEffectIds.ContainsKey(effect)) {
            // 同じ状態異常が来た場合は初期化する
            if (AbnormalEffectIds[effect] == 0) {
                AbnormalEffectIds[effect] = G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(
                    effectid, this,  Vector3.zero, EffectScale.SCALE_L));
            }
        }
        else {
            AbnormalEffectIds.Add(effect, G.g_stageTask.m_effectManager.AddEffect( new EffectArgs(
                effectid, this, Vector3.zero, EffectScale.SCALE_L)));
        }
    }

    /// <summary>
    /// Adds the debuff to Param and shows its effect; stun and sleep also switch to the TIRED idle,
    /// and poison and bleed apply a mask. If the unit is then stunned or asleep and belongs to the
    /// local player, its commands are marked abnormal.
    /// </summary>
    public override void AddDeBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel) {
        Param.AddDeBuff(effect, turn, isTarget, uncancel);
        SetBuffGauge();
        // 状態異常関係を追加
        switch( effect ){

        case eEFFECTTYPE.STUN_ON:   // スタン
            AddDeBuffEffect(eEFFECTTYPE.STUN_ON, 12401);
            SetIdleMotion(eUNITMOTION.TIRED);
            Fighting();
            break;

        case eEFFECTTYPE.TAUNT_ON:
            AddDeBuffEffect(eEFFECTTYPE.TAUNT_ON, 12433);
            break;
        case eEFFECTTYPE.SLEEP_ON:   // 睡魔
            AddDeBuffEffect(eEFFECTTYPE.SLEEP_ON, 12369);
            SetIdleMotion(eUNITMOTION.TIRED);
            Fighting();
            break;
        case eEFFECTTYPE.POISON:    // 猛毒
            AddDeBuffEffect(eEFFECTTYPE.POISON, 12305);
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.DOWN_POISON)]);
            break;
        case eEFFECTTYPE.BLEED:     // 出血
            AddDeBuffEffect(eEFFECTTYPE.BLEED, 12337);
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)GetMask(ePLAYER_MASK.DOWN_BLOOD)]);
            break;
        }

        // キャラの状態によってコマンドを変更する
        if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) == true || Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) == true) {
            if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine) {
                G.g_stageTask.CommandInput.SetAbnormal(Param.ClassCode, true);
                G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(LocalNpcID));
            }
        }
    }

    /// <summary>
    /// Mid-turn (false) a bet mask is kept as it is; otherwise the first match wins in this order:
    /// poison, bleed, shield rebirth, dot, abnormal, stun, counter, heal, perfect, else 0. A
    /// poisoned unit with SHIELD_DOT shows DOWN_POISON. Each path stores its choice in Mask before
    /// returning the matching mask data.
    /// </summary>
    public override CharacterMaskEffect CheckMask(bool isTurnStart)
    {
        // ターン中の替え判定
        if (!isTurnStart)
        {
            if (Mask == (byte)ePLAYER_MASK.BET_FIRST ||
            Mask == (byte)ePLAYER_MASK.BET_SECOND ||
            Mask == (byte)ePLAYER_MASK.BET_THIRD)
            {
                return G.g_stageTask.m_maskData[(int)Mask];
            }
        }else {
            // At turn start Mask is cleared first, which also drops any bet mask.
            Mask = 0;
        }
        // ターン開始時の判定
        // デバフ関係
        if (Param.IsDeBuff(eEFFECTTYPE.POISON))
        {
            this.Mask = (byte)ePLAYER_MASK.DOWN_POISON;
            return G.g_stageTask.m_maskData[(int)Mask];
        }

        if (Param.IsDeBuff(eEFFECTTYPE.BLEED))
        {
            this.Mask = (byte)ePLAYER_MASK.DOWN_BLOOD;
            return G.g_stageTask.m_maskData[(int)Mask];
        }
        // 自分関係
        if (Param.IsBuff(eEFFECTTYPE.SHIELD_REBIRTH))
        {
            this.Mask = (byte)ePLAYER_MASK.SHIELD_REBIRTH;
            return G.g_stageTask.m_maskData[(int)Mask];
        }

        if (Param.IsBuff(eEFFECTTYPE.SHIELD_DOT))
        {
            this.Mask = (byte)ePLAYER_MASK.SHIELD_DOT;
            return G.g_stageTask.m_maskData[(int)Mask];
        }

        if (Param.IsBuff(eEFFECTTYPE.SHIELD_ABNORMAL))
        {
            this.Mask = (byte)ePLAYER_MASK.SHIELD_ABNORMAL;
            return G.g_stageTask.m_maskData[(int)Mask];
        }

        if (Param.IsBuff(eEFFECTTYPE.SHIELD_STUN))
        {
            this.Mask = (byte)ePLAYER_MASK.SHIELD_STUN;
            return G.g_stageTask.m_maskData[(int)Mask];
        }

        if (Param.IsBuff(eEFFECTTYPE.SHIELD_COUNTER))
        {
            this.Mask = (byte)ePLAYER_MASK.SHIELD_COUNTER;
            return G.g_stageTask.m_maskData[(int)Mask];
        }

        if (Param.IsBuff(eEFFECTTYPE.SHIELD_HEAL))
        {
            this.Mask = (byte)ePLAYER_MASK.SHIELD_HEAL;
            return G.g_stageTask.m_maskData[(int)Mask];
        }

        if (Param.IsBuff(eEFFECTTYPE.SHIELD_PERFECT))
        {
            this.Mask = (byte)ePLAYER_MASK.SHIELD_DEFENSE;
            return G.g_stageTask.m_maskData[(int)Mask];
        }
        this.Mask = 0;
        return G.g_stageTask.m_maskData[(int)Mask];
    }

    /// <summary>
    /// Removes buffs, refreshes the gauge and recomputes the mask mid-turn so an expired shield's
    /// mask is replaced.
    /// </summary>
    public override void BuffOff(List<LANRIVEX.Task.CommandSkillShieldInfo> buffs)
    {
        Param.BuffOff(buffs);
        SetBuffGauge();

        // マスクの終わりはチェックで常に行われる
        ViewLoadUtils.ChangeMask(UnitObject, CheckMask(false));
    }

    /// <summary>
    /// When neither stun nor sleep remains, the local player's commands are re-enabled; a debuff
    /// that is fully gone has its effect removed and its entry set to 0 so a later AddDeBuffEffect
    /// adds it again.
    /// </summary>
    public override void DeBuffOff(eEFFECTTYPE effect) {
        Param.DeBuffOff(effect);
        SetBuffGauge();

        if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) == false && Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) == false) {
            if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine) {
                G.g_stageTask.CommandInput.SetAbnormal(Param.ClassCode, false);
                G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(LocalNpcID));
            }
        }

        if (AbnormalEffectIds.ContainsKey(effect) && Param.IsDeBuff(effect) == false) {
            G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[effect]);
            AbnormalEffectIds[effect] = 0;
        }

        // マスクの終わりはチェックで常に行われる
        ViewLoadUtils.ChangeMask(UnitObject, CheckMask(false));
    }

    /// <summary>
    /// Shield changes only touch Param and the gauge; the mask is not recomputed here.
    /// </summary>
    public override void ShieldOff( eEFFECTTYPE effect )
    {
        Param.ShieldOff(effect);
        SetBuffGauge();
    }

    public override void AddShield( eEFFECTTYPE effect, byte turn, bool uncancel)
    {
        Param.AddShield(effect, turn, uncancel);
        SetBuffGauge();
    }

    #endregion


    /// <summary>
    /// isGuard makes IsGuardPose true and GUARDPOSE becomes the idle, which Damaged, Dot,
    /// FinishBlow, ComboSkill and Dying check.
    /// </summary>
    public override void GuardPose() {
        isGuard = true;
        m_motion.SetIdleMotion(eUNITMOTION.GUARDPOSE);
        Fighting();
    }

    /// <summary>
    /// Arena and raid guards play RAIDGUARDOUT1, after which LateUpdate hides the unit, waits 0.5 s
    /// in RAIDGUARDOUT and calls RaidGuardOutRotate. A normal guard plays GUARDOUT, walks back to
    /// its slot and gets its idle now.
    /// </summary>
    public override void GuardOut() {
        if (G.g_stageTask.IsArena)
        {
            m_motion.Play(eUNITMOTION.RAIDGUARDOUT1, 0.25f);
        }
        else
        {
            if (isRaidGuard)
            {
                m_motion.Play(eUNITMOTION.RAIDGUARDOUT1, 0.25f);
            }
            else
            {
                m_motion.Play(eUNITMOTION.GUARDOUT, 0.25f);
                // Slot from the character id as (LocalNpcID - 1) % 3, so id 1 gives 0 and id 5
                // gives 1, indexing the NORMAL interval positions.
                int pos = (LocalNpcID - 1) % 3;
                GameObject posObj = new GameObject();
                posObj.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
                posObj.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
                posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.NORMAL).pos[pos];
                m_motion.PlayPath(posObj.transform.position, eUNITMOTION.GUARDOUT, false);

                // Idle after guard: TIRED at a HP ratio of 0.2 or less or while stunned or asleep,
                // FIGHTING otherwise.
                if (Param.LeftHpRatio() <= 0.2f)
                {
                    m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) || Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
                {
                    m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else
                {
                    m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
                }
            }
        }
    }

    /// <summary>
    /// Places the unit 3.63 above ArenaReturnPos, used as a local position under the camera group
    /// root, shows it on the PLAYER layer and tweens it down over the RAIDGUARDOUT2 length; a
    /// living unit goes to IDLE with the post-guard idle.
    /// </summary>
    private void ArenaGuardOutRotate()
    {
        GameObject posObj = new GameObject();
        posObj.transform.parent = G.g_stageTask.m_objs[LANRIVEX.Task.eGOBJID.CAMERA_GROUP_ROOT].transform;
        posObj.transform.localPosition = ArenaReturnPos;
        posObj.transform.position += new Vector3(0, 3.63f, 0);
        UnitObject.transform.position = posObj.transform.position;

        ChangeLayer.Change(UnitObject, ChangeLayer.eLAYER.PLAYER, true);
        m_motion.Play(eUNITMOTION.RAIDGUARDOUT2, 0.25f);
        iTween.MoveTo(UnitObject, UnitObject.transform.position - new Vector3(0, 3.63f, 0), m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDOUT2));

        if (IsDead() == false) {
            State = eUNITSTATE.IDLE;

            if (Param.LeftHpRatio() <= 0.2f)
            {
                m_motion.SetIdleMotion(eUNITMOTION.TIRED);
            }
            else if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) || Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
            {
                m_motion.SetIdleMotion(eUNITMOTION.TIRED);
            }
            else
            {
                m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
            }
        }
        GameObject.Destroy(posObj);
    }
    /// <summary>
    /// Outside the arena the unit is faced along its lane, placed 3.63 above its NORMAL slot and
    /// tweened down onto it, then takes the post-guard idle if alive.
    /// </summary>
    private void RaidGuardOutRotate()
    {
        if (G.g_stageTask.IsArena)
        {
            ArenaGuardOutRotate();
        }
        else
        {
            int pos = (LocalNpcID - 1) % 3;
            GameObject posObj = new GameObject();
            posObj.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
            posObj.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
            posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.NORMAL).pos[pos];
            posObj.transform.position += new Vector3(0, 3.63f, 0);
            UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
            UnitObject.transform.position = posObj.transform.position;

            ChangeLayer.Change(UnitObject, ChangeLayer.eLAYER.PLAYER, true);
            m_motion.Play(eUNITMOTION.RAIDGUARDOUT2, 0.25f);
            iTween.MoveTo(UnitObject, UnitObject.transform.position - new Vector3(0, 3.63f, 0), m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDOUT2));

            if (IsDead() == false) {
                State = eUNITSTATE.IDLE;

                if (Param.LeftHpRatio() <= 0.2f)
                {
                    m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) || Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
                {
                    m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else
                {
                    m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
                }
            }
            GameObject.Destroy(posObj);
        }
    }

    /// <summary>
    /// Damage taken while guarding updates HP and gauge and starts Dying at 0 HP, but plays no
    /// reaction motion.
    /// </summary>
    public override void GuardDamage(uint damage) {
		
		TriLogger.Log( "damage:" + this.LocalNpcID + "," + damage );

        if (damage == 0) {
            return;
        }

        // ゲージ変動処理
        float before = Param.LeftHpRatio();
        Param.Damaged(damage);
        float after = Param.LeftHpRatio();

        SetHpGauge(before, after,false);

        // 死亡判定
        if (Param.Hp <= 0) {
            this.Dying();
        }
    }

    /// <summary>
    /// Revives with the given HP: the gauge is made visible, the death effect is removed, the local
    /// player's commands are re-enabled, and the unit enters a FIGHTING or TIRED idle in the IDLE
    /// state.
    /// </summary>
    public override void Rebirth(uint hp, uint maxhp) {
		
		TriLogger.Log( "rebirth:" + this.LocalNpcID + "," + hp + "," + maxhp );
		
        // ゲージ変動処理
        float before = Param.LeftHpRatio();
        Param.Rebirth(hp, maxhp);

        float after = Param.LeftHpRatio();

        // ゲージを表示する
        if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine) {
            // SetHpGauge shows the gauge only for other players' characters, so the own
            // character's gauge is shown here.
            G.g_stageTask.PlayerHpBuffGauge.SetActive(LocalNpcID, true);
        }

        SetHpGauge(before, after,true);
        SetBuffGauge();

        if (DieEffect != 0) {
            G.g_stageTask.m_effectManager.RemoveEffect(DieEffect);
            DieEffect = 0;
        }

        if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine) {
            // 自分のキャラの場合はコマンドを使用可能にする
            G.g_stageTask.CommandInput.SetDead(Param.ClassCode, false);
            G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(LocalNpcID));
        }

        // 復活の場合は暫定対応で疲弊モーション入ると違和感があるので
        // とりあえずFightingをいれておく
        if (Param.LeftHpRatio() <= 0.2f) {
            m_motion.SetIdleMotion(eUNITMOTION.TIRED);
        }
        else {
            m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
        }
        Fighting();

        State = eUNITSTATE.IDLE;
    }

    /// <summary>
    /// TIRED becomes the idle that follows once the WIN motion ends.
    /// </summary>
    public override void Win() {
        SetIdleMotion(eUNITMOTION.TIRED);
        m_motion.Play(eUNITMOTION.WIN, 0.25f);
    }

    /// <summary>
    /// Arena units use ArenaGuardRotate; others are placed 3.63 above the spot on the guard lane
    /// from the turn's guard list, faced along that lane, shown on the PLAYER layer and tweened
    /// down over the RAIDGUARDIN2 length before entering guard pose.
    /// </summary>
    private void RaidGuardRotate()
    {
        if (G.g_stageTask.IsArena)
        {
            ArenaGuardRotate();
        }
        else
        {
            GameObject posObj = new GameObject();
            eLANETYPE guardLane = G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardLane(LocalNpcID);
            posObj.transform.parent = G.g_stageTask.m_playerLaneRoot[guardLane].transform;
            // Spot selection matches the walk-in guard path in UseCommand.
            switch (G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardCharacterNum(LocalNpcID))
            {
            case 1:
                posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[1];
                break;
            case 2:
            case 3:
                switch (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.uilane)
                {
                case eUILANE.CENTER:
                    posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[1];
                    break;
                case eUILANE.LEFT:
                    posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[0];
                    break;
                case eUILANE.RIGHT:
                    posObj.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.GUARD).pos[2];
                    break;
                }
                break;
            }
            posObj.transform.position += new Vector3(0, 3.63f, 0);
            UnitObject.transform.position = posObj.transform.position;
            UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[guardLane].transform.eulerAngles;
            ChangeLayer.Change(UnitObject, ChangeLayer.eLAYER.PLAYER, true);
            m_motion.Play(eUNITMOTION.RAIDGUARDIN2, 0.25f);
            iTween.MoveTo(UnitObject, UnitObject.transform.position - new Vector3(0, 3.63f, 0), m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDIN2));
            G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(this.m_GuardEffectID, this, Vector3.zero, this.m_GuardSkillScale));
            State = eUNITSTATE.IDLE;
            isGuard = true;
            isRaidGuard = true;
            m_motion.SetIdleMotion(eUNITMOTION.GUARDPOSE);
            GameObject.Destroy(posObj);
        }
    }

    /// <summary>
    /// Called by LateUpdate when the 0.5 s guard walk ends: stops any tween, shows the saved guard
    /// effect and plays GUARDIN; when that motion ends LateUpdate calls GuardPose.
    /// </summary>
    private void GuardIn() {
        iTween.Stop(UnitObject);
        G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(this.m_GuardEffectID, this, Vector3.zero, this.m_GuardSkillScale));
        m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
        State = eUNITSTATE.IDLE;
    }

    // HPゲージと状態異常ゲージの非表示処理
    private float hpgaugetime = 0.0f;
    /// <summary>
    /// True from guard entry until a guard-out motion finishes; IsGuardPose returns it.
    /// </summary>
    bool isGuard = false;
    /// <summary>
    /// Marks a guard entered by drop-in, so GuardOut leaves by the raid path even outside the
    /// arena.
    /// </summary>
    bool isRaidGuard = false;
    /// <summary>
    /// Keeps a pending death across the end of RAIDGUARDOUT1, where State is overwritten with
    /// RAIDGUARDOUT.
    /// </summary>
    bool isDyingAfterGuardOut = false;

    /// <summary>
    /// Counts down the gauge timer, handles timed states that may return early, advances the
    /// motion, reacts when certain motions end and, whenever no motion is playing, runs
    /// FightingShift and re-enters the idle.
    /// </summary>
    public override void LateUpdate() {
        // HPゲージ非表示
        if (hpgaugetime > 0.0f) {
            hpgaugetime -= Time.deltaTime;
            // On expiry the HP part is turned back on and other players' gauges are hidden; the
            // step is skipped when the stage task or its UI manager is null.
            if (hpgaugetime <= 0.0f) {
                if (G.g_stageTask != null && G.g_stageTask.m_uiManager != null) {
                    G.g_stageTask.PlayerHpBuffGauge.SetHpActive(LocalNpcID, true);
                    if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine == false) {
                        G.g_stageTask.PlayerHpBuffGauge.SetActive(LocalNpcID, false);
                    }
                }
                hpgaugetime = 0.0f;
            }
        }

        switch (State) {
        // Cases that return skip m_motion.LateUpdate and all motion-end handling for this frame.
        case eUNITSTATE.PREPARE:
            Prepare();
            return;                            // 準備中

        // A dead unit gets no motion updates unless it is walking.
        case eUNITSTATE.DEAD:
            if (m_motion.GetNowMotion() == eUNITMOTION.WALK) {
                break;
            }
            return;

        case eUNITSTATE.WAITING:
        case eUNITSTATE.EXPIRE:
            // 待機・消滅中
            return;                            // フレーム処理に何も乗せない

        // GUARDIN breaks instead of returning, so the walk motion keeps advancing during the
        // countdown.
        case eUNITSTATE.GUARDIN:
            m_walktime -= Time.deltaTime;
            if (m_walktime <= 0.0f)
            {
                GuardIn();
            }
            break;   // ガード入り

        // RAIDGUARDIN and RAIDGUARDOUT return, so motions do not advance while the hidden unit
        // waits for its 0.5 s.
        case eUNITSTATE.RAIDGUARDIN:
            m_walktime -= Time.deltaTime;
            if (m_walktime <= 0.0f)
            {
                RaidGuardRotate();
            }
            return;   // レイドガード入り

        case eUNITSTATE.RAIDGUARDOUT:
            m_walktime -= Time.deltaTime;
            if (m_walktime <= 0.0f)
            {
                RaidGuardOutRotate();
            }
            return;   // レイドガード出

        // After the 0.5 s walk forward the unit attacks and waits in PATKWAIT for the PATK or
        // UNARMED motion to end.
        case eUNITSTATE.MOVE_BACKTOFRONT:
            m_walktime -= Time.deltaTime;
            if (m_walktime <= 0.0f)
            {
                Skill skillInfo = new Skill(m_command.m_skillid);
                PlayPatk(skillInfo);
                State = eUNITSTATE.PATKWAIT;
            }
            return;
        }

        m_motion.LateUpdate();

        eUNITMOTION nowMotion = m_motion.GetNowMotion();
        switch (nowMotion) {
        // Only arena attackers in PATKWAIT walk back when the attack motion ends.
        case eUNITMOTION.PATK:
        case eUNITMOTION.UNARMED:
            if (State == eUNITSTATE.PATKWAIT)
            {
                if (false == m_motion.IsPlaying())
                {
                    ArenaFrontToBack();
                }
            }
            break;
        // RAIDGUARDIN1 ended: the unit is hidden and waits 0.5 s in RAIDGUARDIN before dropping
        // in.
        case eUNITMOTION.RAIDGUARDIN1:
            if (false == m_motion.IsPlaying())
            {
                m_walktime = 0.5f;
                ChangeLayer.Change(UnitObject, ChangeLayer.eLAYER.OBJECTHIDE, true);
                State = eUNITSTATE.RAIDGUARDIN;
            }
            break;
        // Stops the drop-in tween once the RAIDGUARDIN2 motion ends.
        case eUNITMOTION.RAIDGUARDIN2:
            if (false == m_motion.IsPlaying())
            {
                iTween.Stop(UnitObject);
            }
            break;
        case eUNITMOTION.RAIDGUARDOUT1:
            if (false == m_motion.IsPlaying())
            {
                m_walktime = 0.5f;
                ChangeLayer.Change(UnitObject, ChangeLayer.eLAYER.OBJECTHIDE, true);
                // A death that arrived during the guard is remembered before State is overwritten.
                if (State == eUNITSTATE.DYING)
                {
                    isDyingAfterGuardOut = true;
                }
                State = eUNITSTATE.RAIDGUARDOUT;
            }
            break;
        // Landing finished: outside the arena the unit is set on its lane slot, a pending death
        // resumes, and the guard flags clear.
        case eUNITMOTION.RAIDGUARDOUT2:
            if (false == m_motion.IsPlaying())
            {
                iTween.Stop(UnitObject);
                if (false == G.g_stageTask.IsArena)
                {
                    int pos = (LocalNpcID - 1) % 3;
                    UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[Lane].transform.eulerAngles;
                    UnitObject.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.NORMAL).pos[pos];
                }
                if (this.State == eUNITSTATE.DYING || isDyingAfterGuardOut)
                {
                    isDyingAfterGuardOut = false;
                    // Back to DYING, so the arena kill already counted is not counted again.
                    State = eUNITSTATE.DYING;
                    Dying();
                }
                isGuard = false;
                isRaidGuard = false;
            }
            break;
        case eUNITMOTION.GUARDIN:
            if (false == m_motion.IsPlaying()) {
                GuardPose();
            }
            break;
        // Normal guard exit finished: outside the arena the tween stops and the unit is set on its
        // slot; a DYING unit continues Dying now that guard has ended.
        case eUNITMOTION.GUARDOUT:
            if (false == m_motion.IsPlaying()) {
                if (false == G.g_stageTask.IsArena)
                {
                    iTween.Stop(UnitObject);
                    int pos = (LocalNpcID - 1) % 3;
                    UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[Lane].transform.eulerAngles;
                    UnitObject.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eINTERVALINDEX.NORMAL).pos[pos];
                }

                if (this.State == eUNITSTATE.DYING) {
                    Dying();
                }

                isGuard = false;
                isRaidGuard = false;
            }
            break;
        // Die runs while DIE is the current motion; it sets DEAD, after which the DEAD case
        // returns early.
        case eUNITMOTION.DIE:
            Die();
            break;
        case eUNITMOTION.WALK:
            // See Walk for the braking rule this timer drives.
            if (m_walktime > 0.0f) {
                m_walktime -= Time.deltaTime;
                if (m_walktime <= 0.5f) {
                    m_motion.Play(eUNITMOTION.BRAKE, 0.25f);
                }
            }
            break;
        case eUNITMOTION.BRAKE:
            break;
        }

        // With nothing playing, a pending hit-driven idle change applies first, then the idle
        // motion restarts.
        if (m_motion.IsPlaying() == false) {

            this.FightingShift();
            Fighting();
        }
    }

    public override bool IsFighting() {
        return m_motion.IsPlaying();
    }

    public override bool IsNormalMotion() {
        return m_motion.IsIdleMotion(eUNITMOTION.FIGHTING);
    }

    public override bool IsGuardPose() {
        return isGuard;
    }

    public override void SetIdleMotion(eUNITMOTION motionid) {
        m_motion.SetIdleMotion(motionid);
    }

    public override eUNITMOTION GetIdleMotion() {
        return m_motion.GetIdleMotion();
    }

    /// <summary>
    /// Heal, abnormal-cure and unarmed skills hide the weapon and take their own poses. Any other
    /// skill switches to the skill's item when the first byte parsed from it is 11 or less and
    /// differs from the shown weapon, then takes PATKPOSE and enters it.
    /// </summary>
    public override void WeaponReady() {
        ushort skillid = m_NowSkill.m_skillid;
        uint itemid = m_NowSkill.m_itemid;
        Skill skillParam = new Skill(skillid);

        switch (skillParam.motion_id) {
        case eUNITMOTION.HEAL: // 回復支援
            this.HideWeapon();
            SetIdleMotion(eUNITMOTION.HEALPOSE);
            break;
        case eUNITMOTION.ABNORMAL: // 状態異常回復
            this.HideWeapon();
            SetIdleMotion(eUNITMOTION.ABNORMALPOSE);
            break;
        case eUNITMOTION.UNARMED: // 素手スキル
            this.HideWeapon();
            SetIdleMotion(eUNITMOTION.UNARMEDPOSE);
            break;

        default:
            byte[] split = NyIDParser.PcNpcBytesFromID(itemid);

            if (split[0] <= 11 && NowWeaponId != itemid) {
                ChangeWeapon(itemid);
            }
            SetIdleMotion(eUNITMOTION.PATKPOSE);
            Fighting();
            break;
        }
    }

    /// <summary>
    /// Applies the weapon-ready pose to a cloned unit object from the original's current skill: the
    /// clone's UnitModelComponent shows or hides the weapon and its Animation plays the pose
    /// through the original's motion. Unlike WeaponReady, a missing weapon model hides the weapon
    /// instead of keeping the current one.
    /// </summary>
    public static void CloneWeaponReady(PlayerModel original, GameObject cloneUnitObject) {
        UnitModelComponent modelComponent = cloneUnitObject.GetComponent<UnitModelComponent>();
        Animation cloneAnimation = cloneUnitObject.GetComponent<Animation>();

        ushort skillid = original.m_NowSkill.m_skillid;
        uint   itemid = original.m_NowSkill.m_itemid;
        Skill skillParam = new Skill(skillid);

        switch (skillParam.motion_id) {
        case eUNITMOTION.HEAL: // 回復支援
            PlayerModel.HideWeapon(modelComponent);
            PlayerModel.CloneAnimationPlay(original, cloneAnimation, eUNITMOTION.HEALPOSE);
            break;
        case eUNITMOTION.ABNORMAL: // 状態異常回復
            PlayerModel.HideWeapon(modelComponent);
            PlayerModel.CloneAnimationPlay(original, cloneAnimation, eUNITMOTION.ABNORMALPOSE);
            break;
        case eUNITMOTION.UNARMED: // 素手スキル
            PlayerModel.HideWeapon(modelComponent);
            PlayerModel.CloneAnimationPlay(original, cloneAnimation, eUNITMOTION.UNARMEDPOSE);
            break;

        default:
            byte[] split = NyIDParser.PcNpcBytesFromID(itemid);

            if (split[0] <= 11) {
                if (modelComponent.HasWeaponModel(itemid)) {
                    modelComponent.Equip(itemid);
                }
                else {
                    modelComponent.HideWeapon();
                }
            }
            PlayerModel.CloneAnimationPlay(original, cloneAnimation, eUNITMOTION.PATKPOSE);
            break;
        }
    }

    /// <summary>
    /// Sets a bet mask for betnum 1 to 3 and applies it; other values reapply the current mask. Bet
    /// masks survive mid-turn CheckMask calls and are cleared by the turn-start check.
    /// </summary>
    public void Bet(byte betnum )
    {
        switch( betnum )
        {
        case 1:
            this.Mask = (byte)ePLAYER_MASK.BET_FIRST;
            break;
        case 2:
            this.Mask = (byte)ePLAYER_MASK.BET_SECOND;
            break;
        case 3:
            this.Mask = (byte)ePLAYER_MASK.BET_THIRD;
            break;
        }
        ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)Mask]);
    }


    #region PrivaVan System
    /// <summary>
    /// While true, FightingShift picks COMBOPOSE as the idle instead of FIGHTING or TIRED.
    /// </summary>
    public bool IsPrivavanMode { get; private set; }

    public void SetPrivavanMode()
    {
        IsPrivavanMode = true;
    }

    /// <summary>
    /// Plays COMBOSKILL1 with FIGHTING as the idle, leaves Privavan mode and arms FightingShift so
    /// the idle is chosen again by HP when the motion ends.
    /// </summary>
    public void PlayPrivavanAction()
    {
        SetIdleMotion(eUNITMOTION.FIGHTING);
        m_motion.Play(eUNITMOTION.COMBOSKILL1, 0.25f);
        IsPrivavanMode = false;
        isCallFightingShift = true;
    }
    #endregion

    /// <summary>
    /// Removes each nonzero debuff effect handle and resets the mask to NONE.
    /// </summary>
    public void AllClean() {
        // エフェクトの削除
        foreach (ushort effectId in AbnormalEffectIds.Values) {
            if (effectId == 0)
                continue;
            G.g_stageTask.m_effectManager.RemoveEffect(effectId);
        }
        ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[(int)ePLAYER_MASK.NONE]);
    }

    /// <summary>
    /// Dead units are skipped; otherwise buffs tick in Param, the gauge refreshes and the mask is
    /// recomputed mid-turn.
    /// </summary>
    public override void UpdateBuff()
    {
        if (IsDead())
            return;
        Param.UpdateBuff();
        SetBuffGauge();
        // マスクの終わりはチェックで常に行われる
        ViewLoadUtils.ChangeMask(UnitObject, CheckMask(false));

    }

    /// <summary>
    /// Ticks debuffs and removes the effect of each debuff that has ended, zeroing its entry. When
    /// the unit is neither stunned nor asleep, the local player's commands are re-enabled and,
    /// unless guarding, the idle follows HP with TIRED at a ratio of 0.2 or less.
    /// </summary>
    public override void UpdateDeBuff()
    {
        if (IsDead())
            return;
        Param.UpdateDeBuff();
        SetBuffGauge();

        // 睡眠の場合は、状態異常回復アイテムが使用されていない場合は表示あり
        if (Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.SLEEP_ON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.SLEEP_ON]);
                AbnormalEffectIds[eEFFECTTYPE.SLEEP_ON] = 0;
            }
        }
        if (Param.IsDeBuff(eEFFECTTYPE.TAUNT_ON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.TAUNT_ON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.TAUNT_ON]);
                AbnormalEffectIds[eEFFECTTYPE.TAUNT_ON] = 0;
            }
        }

        // スタン
        if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.STUN_ON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.STUN_ON]);
                AbnormalEffectIds[eEFFECTTYPE.STUN_ON] = 0;
            }
        }

        // 猛毒
        if (Param.IsDeBuff(eEFFECTTYPE.POISON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.POISON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.POISON]);
                AbnormalEffectIds[eEFFECTTYPE.POISON] = 0;
            }
        }

        // 出血
        if (Param.IsDeBuff(eEFFECTTYPE.BLEED) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.BLEED) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.BLEED]);
                AbnormalEffectIds[eEFFECTTYPE.BLEED] = 0;
            }
        }

        // キャラの状態によってコマンドを変更する
        if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) == false && Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) == false) {
            if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine) {
                G.g_stageTask.CommandInput.SetAbnormal(Param.ClassCode, false);
                G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(LocalNpcID));
            }
            if (IsGuardPose() == false) {
                if (Param.LeftHpRatio() <= 0.2f) {
                    m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else {
                    m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
                }
                Fighting();
            }
        }

        // マスクの終わりはチェックで常に行われる
        ViewLoadUtils.ChangeMask(UnitObject, CheckMask(false));
    }

    /// <summary>
    /// Syncs Param's buffs with the given list; dead units are skipped.
    /// </summary>
    public override void CheckBuff(List<Buff> buffs) {
        if (IsDead())
            return;
        Param.CheckBuff(buffs);
    }

    /// <summary>
    /// Syncs debuffs with the given list, clears the effects of debuffs that are gone, resets the
    /// idle unless stunned, asleep or guarding, and recomputes the mask as at turn start, which
    /// also clears bet masks.
    /// </summary>
    public override void CheckDeBuff(List<DeBuff> debuffs) {
        if (IsDead())
            return;
        Param.CheckDeBuff(debuffs);

        // 具体的な回復画面終了処理はここで行う。
        // 睡眠の場合は、状態異常回復アイテムが使用されていない場合は表示あり
        if (Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.SLEEP_ON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.SLEEP_ON]);
                AbnormalEffectIds[eEFFECTTYPE.SLEEP_ON] = 0;
            }
        }
        if (Param.IsDeBuff(eEFFECTTYPE.TAUNT_ON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.TAUNT_ON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.TAUNT_ON]);
                AbnormalEffectIds[eEFFECTTYPE.TAUNT_ON] = 0;
            }
        }

        // スタン
        if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.STUN_ON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.STUN_ON]);
                AbnormalEffectIds[eEFFECTTYPE.STUN_ON] = 0;
            }
        }

        // 猛毒
        if (Param.IsDeBuff(eEFFECTTYPE.POISON) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.POISON) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.POISON]);
                AbnormalEffectIds[eEFFECTTYPE.POISON] = 0;
            }
        }

        // 出血
        if (Param.IsDeBuff(eEFFECTTYPE.BLEED) == false) {
            if (AbnormalEffectIds.ContainsKey(eEFFECTTYPE.BLEED) == true) {
                G.g_stageTask.m_effectManager.RemoveEffect(AbnormalEffectIds[eEFFECTTYPE.BLEED]);
                AbnormalEffectIds[eEFFECTTYPE.BLEED] = 0;
            }
        }


        // キャラの状態によってコマンドを変更する
        if (Param.IsDeBuff(eEFFECTTYPE.STUN_ON) == false && Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) == false && this.IsGuardPose() == false) {
            if (Param.LeftHpRatio() <= 0.2f) {
                m_motion.SetIdleMotion(eUNITMOTION.TIRED);
            }
            else {
                m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
            }
            Fighting();
        }
        // マスクの終わりはチェックで常に行われる
        ViewLoadUtils.ChangeMask(UnitObject, CheckMask( true ));
    }

    // ターン終了時に敵の並びとプレイヤーの並びを入れ替える
    public void ApplyInterval(eINTERVALINDEX eIntervalIndex) {
        // Slot from the character id: ids up to 200 use (id - 1) % 3 and higher ids (id - 201) %
        // 3, so id 4 gives 0 and id 203 gives 2; the slot indexes the chosen interval's positions.
        int pos = (LocalNpcID <= 200) ? (LocalNpcID - 1) % 3 : (LocalNpcID - 201) % 3;
        UnitObject.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eIntervalIndex).pos[pos];
    }

    /// <summary>
    /// Plays a motion on a clone's Animation using the given model's motion data.
    /// </summary>
    public static void CloneAnimationPlay(PlayerModel playerModel, Animation cloneAnim, eUNITMOTION motion) {
        playerModel.m_motion.CloneAnimationPlay(cloneAnim, motion);
    }

    /// <summary>
    /// Weapon category is the first byte parsed from the weapon id; GetWeaponTired and
    /// GetWeaponFeature branch on it.
    /// </summary>
    public static byte GetWeaponCategory(uint weaponid) {
        var type = NyIDParser.PcNpcBytesFromID(weaponid);
        return type[0];
    }

    /// <summary>
    /// On a boss stage whose current tier has a faint_chance of 0 the result is 0. Category 0
    /// outside the arena scales the skill's tiredness_power by a config percentage chosen by skill
    /// level and clamps it to 1 to 12; category 0 in the arena gives 0; other categories return
    /// tiredness_power unchanged.
    /// </summary>
    public override byte GetWeaponTired() {
        if (G.g_stageTask.IsBoss) {
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.faint_chance == 0) {
                return 0;
            }
        }
        Skill skillinfo = this.GetSkill(m_NowSkill.m_skillid);
        byte category = GetWeaponCategory(m_NowSkill.m_itemid);
        switch (category) {
        case 0: // 片方剣
            if (G.g_stageTask.IsArena)
            {
                return 0;
            }
            uint sword_tired = G.configParamHolder.Param<uint>((uint)ConfigParamID.BASE_U32_040, 1);
            // Level tiers: 10 and up use BASE_U32_043, 7 to 9 BASE_U32_042, 3 to 6 BASE_U32_041,
            // and below 3 keep BASE_U32_040.
            if (m_NowSkill.m_skilllv >= 10)
            {
                sword_tired = G.configParamHolder.Param<uint>((uint)ConfigParamID.BASE_U32_043, 1);
            }
            else if (m_NowSkill.m_skilllv >= 7 && m_NowSkill.m_skilllv <= 9)
            {
                sword_tired = G.configParamHolder.Param<uint>((uint)ConfigParamID.BASE_U32_042, 1);
            }
            else if (m_NowSkill.m_skilllv >= 3 && m_NowSkill.m_skilllv <= 6)
            {
                sword_tired = G.configParamHolder.Param<uint>((uint)ConfigParamID.BASE_U32_041, 1);
            }
            // tiredness_power 8 with a config value of 150 gives round(8 * 1.5) = 12, and with 50
            // gives 4; the next line keeps the result between SWORDSKILL_MIN and SWORDSKILL_MAX.
            byte add_tired = (byte)Mathf.Round((float)skillinfo.tiredness_power * ((float)sword_tired / 100.0f));
            add_tired = (byte)Mathf.Min(Mathf.Max(add_tired, SWORDSKILL_MIN), SWORDSKILL_MAX);

            // On boss stages the tiredness icon also plays on the main target.
            if (G.g_stageTask.IsBoss) {
                G.g_stageTask.PlayEffectIcon(G.g_stageTask.m_mainTarget, eEFFECTTYPE.TIREDNESS, false);
            }
            TriLogger.Log(
                "[SwordSkill Add Tired]:"
                + skillinfo.tiredness_power
                + "," + sword_tired
                + "," + add_tired);

            return add_tired;
        default: // その他武器カテゴリ武器全てに適応
            return skillinfo.tiredness_power;
        }
    }

    /// <summary>
    /// Shows weapon-category feature icons on targets: categories 1, 2 and 3 react to direct
    /// damage, 5 to direct heal and 6 to heal over time, and only when the given effect type
    /// matches. Each target gets at most one icon, from its first qualifying entry; category 0 and
    /// unlisted categories show nothing.
    /// </summary>
    public override void GetWeaponFeature(eEFFECTTYPE effecttype, CommandSkill damages) {
        byte category = GetWeaponCategory(m_NowSkill.m_itemid);
        switch (category) {
        case 0: // 片方剣
            return;
        case 1: // 両方剣
            if (effecttype != eEFFECTTYPE.DIRECT_DAMAGE) {
                return;
            }

            foreach (var info in damages.m_skillinfos) {
                foreach (var damageinfo in info.m_skilldamageinfos) {
                    if (damageinfo.m_effecttype == eEFFECTTYPE.DIRECT_DAMAGE
                    ||  damageinfo.m_effecttype == eEFFECTTYPE.CRITICAL) {
                        // アタックダウン
                        G.g_stageTask.PlayEffectIcon(info.m_targetid, eEFFECTTYPE.DEF_DOWN, false);
                        break;
                    }
                }
            }
            break;
        case 2: // 槍武器
            if (effecttype != eEFFECTTYPE.DIRECT_DAMAGE) {
                return;
            }

            foreach (var info in damages.m_skillinfos) {
                foreach (var damageinfo in info.m_skilldamageinfos) {
                    if (damageinfo.m_effecttype == eEFFECTTYPE.DIRECT_DAMAGE
                    ||  damageinfo.m_effecttype == eEFFECTTYPE.CRITICAL) {
                        // 狩り立て
                        G.g_stageTask.PlayEffectIcon(info.m_targetid, eEFFECTTYPE.TAUNT_ON, false);
                        break;
                    }
                }
            }
            break;

        case 3: // 斧武器 // 撲殺
            if (effecttype != eEFFECTTYPE.DIRECT_DAMAGE) {
                return;
            }
            Item itemb = new Item(m_NowSkill.m_itemid);
            if (itemb != null) {
                eSUBATTRIBUTE highest = itemb.GetHighestElement();
                // The icon type is offset from FIRE_DAMAGE_UP by the item's highest element: an
                // element value of 1 gives FIRE_DAMAGE_UP itself, 2 the next member, and so on.
                eEFFECTTYPE etype = (eEFFECTTYPE)((byte)eEFFECTTYPE.FIRE_DAMAGE_UP + (byte)highest - 1);

                foreach (var info in damages.m_skillinfos) {
                    foreach (var damageinfo in info.m_skilldamageinfos) {
                        if (damageinfo.m_effecttype == eEFFECTTYPE.DIRECT_DAMAGE
                        ||  damageinfo.m_effecttype == eEFFECTTYPE.CRITICAL) {
                            G.g_stageTask.PlayEffectIcon(info.m_targetid, etype, false);
                            break;
                        }
                    }
                }
            }

            break;
        case 5: // 鞭武器
            if (effecttype != eEFFECTTYPE.DIRECT_HEAL) {
                return;
            }
            foreach (var info in damages.m_skillinfos) {
                foreach (var damageinfo in info.m_skilldamageinfos) {
                    if (damageinfo.m_effecttype == eEFFECTTYPE.DIRECT_HEAL) {
                        // 復癒の光
                        G.g_stageTask.PlayEffectIcon(info.m_targetid, eEFFECTTYPE.CRITICAL_UP, false);
                        break;
                    }
                }
            }
            break;
        case 6: // 錫杖武器
            if (effecttype != eEFFECTTYPE.HEAL_OVER_TIME) {
                return;
            }
            Item itemc = new Item(m_NowSkill.m_itemid);
            if (itemc != null) {
                eSUBATTRIBUTE highest = itemc.GetHighestElement();
                // Same element offset as category 3, counted from FIRE_HEAL_OVER_TIME_UP.
                eEFFECTTYPE etype = (eEFFECTTYPE)((byte)eEFFECTTYPE.FIRE_HEAL_OVER_TIME_UP + (byte)highest - 1);
                foreach (var info in damages.m_skillinfos) {
                    foreach (var damageinfo in info.m_skilldamageinfos) {
                        if (damageinfo.m_effecttype == eEFFECTTYPE.HEAL_OVER_TIME) {
                            G.g_stageTask.PlayEffectIcon(info.m_targetid, etype, false);
                            break;
                        }
                    }
                }
            }

            break;
        }
    }

    /// <summary>
    /// Sets LOBBY_EMOTION, plays the motion and waits frame by frame until it stops. If State
    /// changed meanwhile it exits without touching the idle; otherwise it returns to the lobby
    /// idle.
    /// </summary>
    public IEnumerator PlayLobbyMotion(eUNITMOTION id) {
        State = eUNITSTATE.LOBBY_EMOTION;
        m_motion.Play(id, 0.25f);
        while (m_motion.IsPlaying()) {
            yield return null;
        }
        if (State != eUNITSTATE.LOBBY_EMOTION) {
            yield break;
        }
        PlayLobbyIdle();
    }

    /// <summary>
    /// WAITING makes LateUpdate return early, and LOBBYIDLE is entered through Fighting.
    /// </summary>
    public void PlayLobbyIdle() {
        State = eUNITSTATE.WAITING;
        SetIdleMotion(eUNITMOTION.LOBBYIDLE);
        Fighting();
    }
}
}
