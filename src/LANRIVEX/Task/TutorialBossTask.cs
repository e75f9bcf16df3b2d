/*
 * Runs a tutorial boss battle as a task: LoadStageData is called repeatedly and walks m_loadState
 * from data files through hierarchy, field, enemies, player, UI and the battle scenario until it
 * builds the offline battle controller and reaches LOAD_COMPLETE. Each Check method does one
 * stage's work and moves the state on only when that stage is ready, so a stage that is not ready
 * is retried on the next call. Once playing, targets and skills go through NONE, RESERVED and
 * DECIDED button states, and UpdateNextTurnInfo resets both. Between turns it raises skill cost,
 * rebuilds the tier table and refills the offline controller with players and enemies. Bundle
 * lists are built from the stage's NPC table and tutorial presets, plus the scenario controller's
 * own bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tables = LANRIVEX.Tables;
using Units = LANRIVEX.Units;
using Controller = LANRIVEX.Controller;

namespace LANRIVEX.Task {
public class TutorialBossTask : BossTask {
    /// <summary>
    /// Scenario IDs loaded together by LoadBattleScenario; PlayBattleScenario later plays them one
    /// ID at a time.
    /// </summary>
    public static readonly List<ushort> BattleScenarioIds = new List<ushort>{5,6,7,8,9};
    /// <summary>
    /// Presets grouped by lane, read from the stage's "tp" CSV; GetRequiredBundles uses them to
    /// find character model bundles, and LoadFiles hands them to the turn info.
    /// </summary>
    private Dictionary<Units.eLANETYPE, List<LANRIVEX.Tables.TutorialPreset>> m_TutorialPresetTable;
    /// <summary>
    /// Created with the task in TUTORIAL_BATTLE mode; its bundles join the pre-required list, its
    /// data loads in the battle scenario stage, and UnloadTaskData releases it.
    /// </summary>
    private ScenarioController scenarioController = new ScenarioController(ScenarioController.MODE.TUTORIAL_BATTLE);

    public TutorialBossTask(ushort stageid, bool isStageChange, StageChangeArgs args) : base(stageid, isStageChange, args) {
            // IsBoss makes GetRequiredBundles pick boss_model_id as the level bundle.
            IsBoss = true;
    }

    protected override void LoadStageData() {
        // Each call handles only the current state, so the caller must keep calling until
        // LOAD_COMPLETE.
        switch(m_loadState) {
        case eSTAGELOADSTATE.WAITING_LOAD_DATA    : CheckDataReady      (); break;
        case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE: CreateHierarchie(); LoadCameraAnimations(this.m_stage.boss_camera); CameraChange(eCAMERAINDEX.DEFAULT); break;
        case eSTAGELOADSTATE.WAITING_LOAD_FIELD   : CheckFieldReady(this.m_stage.boss_model_id); break;
        case eSTAGELOADSTATE.WAITING_LOAD_ENEMY   :
            // Local NPC ID 100 is the main target and the base for weakness indexing; the
            // ContainsKey guard spawns it only once while this state is retried until
            // CheckEnemyReady succeeds.
            if(!m_units.ContainsKey(100)) {
                SpawnMonster(Units.eLANETYPE.CENTER, 100);
                m_mainTarget = 100;
            }
            CheckEnemyReady(); break;
        case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL: CheckEnemyModelReady  (); break;
        case eSTAGELOADSTATE.WAITING_LOAD_PLAYER        : CheckMyPlayerReady       (); break;
        case eSTAGELOADSTATE.WAITING_LOAD_UI        : CheckUIReady             (); break;
        case eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO: CheckBattleScenario (); break;
        // Reached only after the battle scenario callback; runs once, then ends loading.
        case eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA: {
            G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID = 0;
            G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable = new Tables.Tier(
                this.m_tierTableParamHolder, (byte)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID
            );
            foreach(Units.UnitModel npc in this.m_enemyUnits) {
                npc.Lane = Units.eLANETYPE.CENTER;
                // The tier row is indexed by ID offset from 100, so NPC 100 reads element 0 and
                // NPC 101 reads element 1.
                npc.Param.NowWeakStat = (Units.eWEAKNESSSTAT)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.weakness_stat[npc.LocalNpcID - 100];

                TriLogger.Log( "stat:" + npc.LocalNpcID + "," + npc.Param.NowWeakStat);
            }
                //モンスターの向きを正す。
            this.m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = this.getEnemyIdleAngles(Units.eLANETYPE.CENTER);
                //for battle UI
            this.m_units[this.m_mainTarget].TierChange();
                //青の自分の前が敵
            foreach(Controller.PlayerController player in this.m_players.Values) player.m_target = 100;
            // A new controller is filled with every character of every player and with
            // m_enemyGroupList, which holds the boss and the region monsters added in
            // CreateEnemyGroup.
            m_offlineBattleController = new Controller.OfflineBattleController();
            foreach(Controller.PlayerController player in m_players.Values) {
                foreach(Units.PlayerModel model in player.characters.Values){
                    m_offlineBattleController.AddPlayer(model);
                }
                // Left and right lane roots go onto the OBJECTHIDE layer; the center lane keeps
                // its layer.
                if (player.userinfo.lane == Units.eLANETYPE.LEFT || player.userinfo.lane == Units.eLANETYPE.RIGHT) {
                    ChangeLayer.Change(m_playerLaneRoot[player.userinfo.lane], ChangeLayer.eLAYER.OBJECTHIDE, true);
                }

            }

            foreach(Units.UnitModel model in m_enemyGroupList) {
                m_offlineBattleController.AddEnemy(model);
            }

            // From here on LoadStageData returns at once.
            this.m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;
            break;
        }
        // The state is not changed, so the error is logged again on every later call.
        case eSTAGELOADSTATE.LOAD_ERROR     : TriLogger.LogError("loadState:" + m_loadState + " Error"); break;
        case eSTAGELOADSTATE.LOAD_COMPLETE: return;
        }
    }

	//***********************************************************************
	// ■ データ
	//***********************************************************************
    private void CheckDataReady() {
        // Guard so a call outside the data state does nothing.
        if(this.m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA) return;
        // A false result from LoadFiles moves loading into LOAD_ERROR, where it stays.
        if(!LoadFiles()) { m_loadState = eSTAGELOADSTATE.LOAD_ERROR; return; }
        this.m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
    }
    private bool LoadFiles() {
        // All stage files sit under "Stages/<id>/" and are named by a prefix (nt, tt, ui, tp) plus
        // the same stage string built from boss_stage_id.
        this.m_dbNpcTable = Tables.Npc.LoadFromCsv("Stages/" + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id) + "/nt" + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id));
        this.m_tierTableParamHolder = new ParamHolder<byte>();
        this.m_tierTableParamHolder.LoadFromCSV("Data/", "Stages/" + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id) + "/tt" + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id), 0);

        this.m_uiTargetPatternParamHolder = new ParamHolder<byte>();
        this.m_uiTargetPatternParamHolder.LoadFromCSV("Data/", "Stages/" + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id) + "/ui" + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id), (byte)0);
        this.LoadCameraGroup(this.m_stage.boss_camera);

        // Art settings come from the scene object named "ArtParams"; each color, shake and mask
        // set is copied into this task.
        Art_GParams g = UnityEngine.GameObject.Find("ArtParams").GetComponent<Art_GParams>();
        this.m_colorData = g.OtherColor;
        this.m_chatColorData = g.ChatColor;
        this.m_charnameColorData = g.CharacterNameColor;
        this.m_backGroundColorData = g.BackGroundColor;
        this.m_shakeData = g.ShakeInfo;
        this.m_maskData = g.CharacterMask;
        this.m_enemyMaskData = g.EnemyMask;

        m_TutorialPresetTable = LANRIVEX.Tables.TutorialPreset.LoadFromCsv("Stages/"
                                                                     + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id)
                                                                     + "/tp"
                                                                     + NyIDParser.StageStringFromID(this.m_stage.boss_stage_id));
        // Turn info is seeded from the presets here, so this must run before the first turn.
        G.g_stageTask.m_CurrentTurnInfo.Initialize(m_TutorialPresetTable);

        // Returns true whenever the loads above finish without throwing.
        return true;
    }

    private void CheckEnemyReady() {
        if(this.m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY) return;
        // A false result leaves the state unchanged so the next call retries.
        if(!CreateEnemyGroup()) return;
        this.m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
    }

    /// <summary>
    /// Collects the loaded enemies and spawns the rest of the NPC table; it fails as soon as a
    /// loaded enemy is not yet WAITING.
    /// </summary>
    public override bool CreateEnemyGroup() {
        foreach(Units.UnitModel enemy in m_enemyUnits) {
            if(enemy == null) continue;
            if(enemy.State != Units.eUNITSTATE.WAITING) return false;
            // Boss and lesser enemies are reset to the origin with no rotation inside their
            // parent.
            if(enemy.Param.NpcType == LANRIVEX.Units.eNPCTYPE.BOSS || enemy.Param.NpcType == LANRIVEX.Units.eNPCTYPE.LESSER) {                
                enemy.UnitObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
                enemy.UnitObject.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0f, 0f, 0f));
            }
            m_enemyGroupList.Add(enemy);
        }

        // Every NPC table ID other than 100 is spawned as a region monster in the BOSS lane with
        // unit 100 passed in, so unit 100 must already exist in m_units.
        foreach(byte id in this.m_dbNpcTable.Keys) {
            if(id == 100) continue;
            Units.UnitModel m = SpawnRegionMonster(Units.eLANETYPE.BOSS, id, m_units[100]);
            m_enemyGroupList.Add(m);
        }
        return true;
    }

	//***********************************************************************
	// ■ UI
	//***********************************************************************
    private void CheckUIReady() {
        if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_UI) return;

        // The boss wait panel is created but kept hidden.
        m_uiids.Add(eUIID.PNL_BOSSWAIT, m_uiManager.addPanel(UI.BATTLE.PNL_STARTBOSSWAIT.PANEL));
        m_uiManager.setActive(m_uiids[eUIID.PNL_BOSSWAIT], false);

        // The cut-in panel gets a BattleCutinComponent attached to its root object.
        PnlCutin = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_comboCharacter");
        var cutinTransform = m_uiManager.getTransform (PnlCutin);
        component = cutinTransform.gameObject.AddComponent<BattleCutinComponent> ();

        this.LoadCommonUI();
        // Needs m_mainTarget, which is set when unit 100 is spawned.
        m_enemies.AddBossGauge(m_units[m_mainTarget]);
        CreateUserNamePlate();
        CommandInput = new Controller.CommandInputController();
        // Button presses on the command input come back to OnPushCommand and OnPushCommandDecided.
        CommandInput.Initialize(m_players[m_myLane], this.OnPushCommand, this.OnPushCommandDecided);

        this.BattleHeader.SetMenuActive(false);

        this.BattleFooter.ShuffleOff();
        m_loadState = eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO;
    }
    /// <summary>
    /// Makes sure the scenario coroutine starts only once while the state waits for it.
    /// </summary>
    bool isBattleScenarioLoading = false;
    private void CheckBattleScenario () {
        if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO) return;
        if (!isBattleScenarioLoading)
        {
            isBattleScenarioLoading = true;
            G.dataloadManager.StartCoroutine(this.LoadBattleScenario(()=>
            {
                // The completion callback, not this method, moves loading to the enemy data
                // update.
                m_loadState = eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA;
            }));
        }

    }
	//***********************************************************************
	// ■ Task
	//***********************************************************************
    public override List<string> GetPreRequiredBundles() {
        // Pre-required bundles are the base list, the stage bundle and the scenario's bundles.
        List<string> bundles = new List<string>(base.GetPreRequiredBundles());
        var stage = Tables.StageData.Get(this.m_stageid);
        bundles.Add("stage_" + NyIDParser.StageStringFromID(GetStageId(stage)) + ".unity3d");

        bundles.AddRange (GetRequiredBundlesForScenario());

        return bundles;
    }

    public override List<string> GetRequiredBundles() {
        List<string> bundles = new List<string>(base.GetRequiredBundles());
        Tables.StageData stage = Tables.StageData.Get(this.m_stageid);
        var ID = NyIDParser.StageStringFromID(GetStageId(stage));
        // Loads the NPC table here as well, overwriting m_dbNpcTable, because bundle names are
        // needed before LoadFiles runs.
        this.m_dbNpcTable = Tables.Npc.LoadFromCsv("Stages/" + ID + "/nt" + ID);
        bundles.Add("shaders.unity3d");
        foreach(Tables.Npc npcData in this.m_dbNpcTable.Values) {
            string bundlename = "np_" + NyIDParser.NpcStringFromID(npcData.modelid);
            // Removes a trailing "_ddd_dd" digit suffix so model variants share one bundle; a name
            // ending in "_012_03" loses that ending.
            bundlename = System.Text.RegularExpressions.Regex.Replace(bundlename, @"_[0-9][0-9][0-9]_[0-9][0-9]$", string.Empty);
            // The same bundle is added only once.
            if(!bundles.Contains(bundlename + ".unity3d")) bundles.Add(bundlename + ".unity3d");
        }
        ushort map_id = IsBoss ? stage.boss_model_id : stage.lesser_model_id;
        bundles.Add("level_" + NyIDParser.LevelStringFromMapID(map_id) + ".unity3d");
        this.m_TutorialPresetTable = LANRIVEX.Tables.TutorialPreset.LoadFromCsv("Stages/"
                                                                          + NyIDParser.StageStringFromID(stage.boss_stage_id)
                                                                          + "/tp"
                                                                          + NyIDParser.StageStringFromID(stage.boss_stage_id));

        bundles.Add("motion_to_face.unity3d");
        bundles.Add("pc_21.unity3d");
        bundles.Add("pc_22.unity3d");
        bundles.Add("pc_base.unity3d");
        // The first byte of each preset's head and weapon ID is collected without duplicates; each
        // becomes a "pc_" bundle.
        List<byte> pcModelIds = new List<byte> () ;
        foreach (var i in m_TutorialPresetTable)
        {
            foreach(var j in i.Value )
            {
                byte[] pcIds = NyIDParser.PcNpcBytesFromID (j.head);
                if (!pcModelIds.Exists ((byte id) => {
                    return id == pcIds [0];
                })) {
                    pcModelIds.Add (pcIds [0]);
                }
                pcIds = NyIDParser.PcNpcBytesFromID (j.weapon);
                if (!pcModelIds.Exists ((byte id) => {
                    return id == pcIds [0];
                })) {
                    pcModelIds.Add (pcIds [0]);
                }
            }
        }
        foreach (byte pcModelId in pcModelIds) {
            // The "00" format pads to two digits, so model 7 gives "pc_07.unity3d".
            bundles.Add("pc_" + pcModelId.ToString("00") + ".unity3d");
        }

        return bundles;
    }

    public override void UnloadTaskData() {
        // Scenario data is released before the base task unloads its own data.
        this.UnloadTaskDataForScenario ();
        base.UnloadTaskData();
    }

    public List<string> GetRequiredBundlesForScenario(){
        return this.scenarioController.GetRequiredBundles ();
    }

    public IEnumerator LoadBattleScenario(Action onLoadEnd) {
        // Waits for the scenario data, hides its window, then runs the callback.
        yield return G.dataloadManager.StartCoroutine(this.scenarioController.LoadData(BattleScenarioIds));
        this.scenarioController.ShowWindow (false);

        onLoadEnd.Invoke ();
    }

    public void UnloadTaskDataForScenario(){
        this.scenarioController.UnloadTaskData ();
    }

    public override IEnumerator PlayBattleScenario(ushort scenarioId, Action onScenarioEnd) {
        this.scenarioController.ShowWindow(true);
        this.scenarioController.Play(scenarioId);
        // Polls IsDone once per frame until the scenario finishes; the window is hidden again
        // afterwards.
        for(; !this.scenarioController.IsDone; ) { yield return null; }
        this.scenarioController.ShowWindow(false);

        onScenarioEnd.Invoke();
    }

    protected override void OnAddEvent() {

        // Message 20000 goes to the chat task with false when this task is added and with true
        // when it is released.
        G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)20000, false);
        G.audioManager.PlayBGM(this.m_stage.boss_bgm, 1.0f);
    }

    protected override void OnInitializeEvent() {
        // Sets loading back to its first stage so LoadStageData starts from the data files.
        this.m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
        this.m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
    }

    protected override void OnReleaseEvent() {
        G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)20000, true);
    }

    protected override void OnLateUpdateEvent() {
    }

    protected override void OnLateDirection() {
    }

    protected override object HandleMessageEvent(Message message) {
        ushort id = message.ID;
        return null;
    }

    protected override bool JudgeGameEnd() {
        // Returns false unconditionally, so this task never ends the game through this check.
        return false;
    }
    
    protected override void StartPlaying() {
        // Play starts with a phase controller of type TUTORIAL_BOSS.
        this.m_battle = new PhaseController(ePHASETYPE.TUTORIAL_BOSS);
        this.m_stageState = eSTAGESTATE.PLAYING;
    }



    public override void OnChangeTarget(byte LocalNpcID) {
        // While the target is NONE or RESERVED the player can keep changing it; once DECIDED,
        // changes are ignored until UpdateNextTurnInfo resets the state.
        switch(this.m_CurrentTurnInfo.m_TargetButtonState){
            case eTARGETBUTTONSTATE.NONE:
            case eTARGETBUTTONSTATE.RESERVED:{
                G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);

                // ChangeTarget is given the old target before setTarget replaces it, so this order
                // matters.
                this.m_enemies.ChangeTarget(m_players[m_myLane].userinfo.uilane, this.m_players[m_myLane].m_target, LocalNpcID);
                this.m_players[m_myLane].setTarget(LocalNpcID);

                this.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;

                break;
            }
            case eTARGETBUTTONSTATE.DECIDED:
                break;
        }
    }

    public override void OnDecidedTarget() {
        switch(this.m_CurrentTurnInfo.m_TargetButtonState){
            case eTARGETBUTTONSTATE.NONE:
            case eTARGETBUTTONSTATE.DECIDED:
                break;
            case eTARGETBUTTONSTATE.RESERVED:{
                // A target can be confirmed only after one has been reserved.
                this.m_enemies.TargetDecided(this.m_players[m_myLane].m_target);

                this.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;

                break;
            }
        }
    }

    public override void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position) {
        // Skill input follows the same pattern: reserving is allowed until the skill state is
        // DECIDED.
        switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState){
            case eSKILLBUTTONSTATE.NONE:
            case eSKILLBUTTONSTATE.RESERVED:{
                this.m_players[m_myLane].ReservedCommand(LocalNpcID, Position);

                // ReserveButton returns the cost of the reserved commands, which the footer shows
                // against the current cost.
                byte nextCost = this.CommandInput.ReserveButton(LocalNpcID, Position);
                this.BattleFooter.SelectCost(this.m_players[m_myLane].NowCost, nextCost);

                G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;

                break;
            }
            case eSKILLBUTTONSTATE.DECIDED:
                break;
        }
    }

    public override void OnPushCommandDecided() {
        switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState){
            case eSKILLBUTTONSTATE.NONE:
            case eSKILLBUTTONSTATE.DECIDED:
                break;
            case eSKILLBUTTONSTATE.RESERVED:{
                var skills = this.m_players[m_myLane].GetDeciedSkill();

                // With no decided skills the state stays RESERVED, so the player can press again.
                if(skills == null) {
                    TriLogger.Log("no decied");
                    return;
                }
                var cost = this.CommandInput.DecidedButton();

                // The footer is updated with NowCost before UseCost takes the cost off, so it sees
                // the amount before deduction.
                this.BattleFooter.UseCost(this.m_players[m_myLane].NowCost, cost);
                this.m_players[m_myLane].UseCost(cost);

                foreach(var skill in skills) {
                    // Each decided skill goes to the offline controller aimed at the current
                    // target in the center lane.
                    m_offlineBattleController.InputPlayerSkill(skill.Key, m_players[m_myLane].m_target,m_players[m_myLane].getSkill(skill.Key, skill.Value), Units.eLANETYPE.CENTER);
                }
                G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;

                break;
            }
        }
    }

    public override void UpdateNextTurnInfo() {
        // The new generator is seeded with the millisecond part of the current time, a value from
        // 0 to 999.
        G.g_stageTask.m_CurrentTurnInfo.m_Random = new MersenneTwister(DateTime.Now.Millisecond);

        G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn ++;
        G.g_stageTask.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
        G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
        G.g_stageTask.m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();

        G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn = false;

        // Cost rises by 3 up to 10, and by 3 more if the main target is fainted: NowCost 2 gives 5
        // (or 8); NowCost 6 gives 9 (or 10).
        G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = (byte)UnityEngine.Mathf.Min(this.m_players[this.m_myLane].NowCost + 3, 10);

        if(this.m_units[this.m_mainTarget].IsFaint()) {
            G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = (byte)UnityEngine.Mathf.Min(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost + 3, 10);
        }

        G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable = new Tables.Tier(G.g_stageTask.m_tierTableParamHolder, (byte)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID);
        // Any tier ID other than 0 is flagged as a tier change.
        G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID == 0 ? false : true;
        
        // Buffs and debuffs are read from the offline controller before it is cleared below, so
        // this order is required.
        foreach(Units.PlayerModel playerModel in m_players[m_myLane].characters.Values) {
            playerModel.SetBuffs(this.m_offlineBattleController.GetBuffs(playerModel.LocalNpcID));
            playerModel.SetDebuffs(this.m_offlineBattleController.GetDebuffs(playerModel.LocalNpcID));
        }
        foreach(Units.UnitModel npc in m_enemyUnits) {
            npc.SetBuffs(m_offlineBattleController.GetBuffs(npc.LocalNpcID));
            npc.SetDebuffs(m_offlineBattleController.GetDebuffs(npc.LocalNpcID));
        }

        G.g_stageTask.m_offlineBattleController.ClearPlayer();

        foreach(Controller.PlayerController player in G.g_stageTask.m_players.Values) {
            foreach(Units.PlayerModel model in player.characters.Values){
                G.g_stageTask.m_offlineBattleController.AddPlayer(model);
            }
        }

        // Enemies are added again after their weakness is refreshed from the new tier table.
        G.g_stageTask.m_offlineBattleController.ClearEnemy();
        foreach(Units.UnitModel model in G.g_stageTask.m_enemyUnits) {
            model.Param.NowWeakStat = (Units.eWEAKNESSSTAT)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.weakness_stat[model.LocalNpcID - 100];
            G.g_stageTask.m_offlineBattleController.AddEnemy(model);
        }

        G.g_stageTask.PlayerHpBuffGauge.UpdatePlayerStatus(G.g_stageTask.m_players);
    }

    public override void UpdateNextTurnReady() {
        // Every unit gets its mask updated; dead units are left as they are, guarding units leave
        // the guard pose, and the rest go back to fighting.
        foreach(var npc in this.m_units.Values) {
            Units.ViewLoadUtils.ChangeMask(npc.UnitObject, npc.CheckMask(true));
            if(npc.IsDead()) {

            } else if(npc.IsGuardPose()) {
                npc.GuardOut();
            } else {
                npc.Fighting();
            }
        }
    }

    /// <summary>
    /// Giving up and shuffling do nothing in this tutorial.
    /// </summary>
    public override void OnPushGiveup() {}
    public override void OnPushShuffle() {}
	protected override List<byte> GetCommandLocalNpcIDList() {
		List<byte> npc_Ids = new List<byte> ();
		// Collects the caster of every command; a caster with several commands appears once per
		// command.
		foreach (var commands in m_DamageInfo.m_commands.Values) {
			foreach (var command in commands) {
				npc_Ids.Add (command.m_casterid);
			}
		}
		return npc_Ids;
	}
}
}
