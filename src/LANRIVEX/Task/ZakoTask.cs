/*
 * Runs a stage made of a chain of lesser-enemy encounters. A load state machine first brings in
 * data, field, enemy models, the party and the UI. Each encounter then picks a group of up to
 * three enemies, walks the party forward over a scrolling field and hands the turns to a
 * PhaseController. OnLateUpdateEvent judges when an encounter ends and either starts the next one,
 * changes stage or posts the battle result. OnEndDirection is the callback that steps
 * m_directionState through the walk and spawn sequence. On raid and training stages, matchmaking
 * is polled and joining members are announced one at a time.
 */
namespace LANRIVEX.Task {
    using LANRIVEX.Api;
    using LANRIVEX.Controller;
    using LANRIVEX.Phase;
    using LANRIVEX.Protocol;
    using LANRIVEX.Tables;
    using LANRIVEX.Units;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    
    /// <summary>
    /// Stage task for lesser-enemy battles. Most of its state lives in base-class fields and in the
    /// global G.g_stageTask, which the methods below read and write directly.
    /// </summary>
    public class ZakoTask : StageTaskBase {
        
        /// <summary>
        /// Seconds of accumulated PLAYING time after which ApiCallCheckMatch moves from PHASE_1 to
        /// PHASE_2.
        /// </summary>
        private const float MATCHING_PHASE_1 = 15F;
        
        private const float MATCHING_PHASE_2 = 30F;
        
        /// <summary>
        /// Seconds to wait before the next matchmaking request, set after a matching round finishes
        /// or a match request fails.
        /// </summary>
        private const float MATCHING_WAIT_TIME = 3F;
        
        /// <summary>
        /// Cleared by WaitCreateEnemy and set by OnLateDirection once every enemy of the current
        /// group is IDLE; the coroutine waits on it.
        /// </summary>
        private bool IsCreateEnemy;
        
        /// <summary>
        /// One loaded MonsterModel per distinct modelid in the NPC table, keyed by that modelid.
        /// Its UnitObject is the template handed to SpawnMonster, and OnReleaseEvent destroys it.
        /// </summary>
        private Dictionary<uint, UnitModel> lesserModels = new Dictionary<uint, UnitModel>();
        
        protected float m_waitTime;
        
        /// <summary>
        /// Raw rows of the npcpartylesser CSV; m_partyLesser is the row picked from them by the
        /// stage's lesser_pattern_id.
        /// </summary>
        protected ParamHolder<byte> m_npcPartyLesser;
        
        protected LANRIVEX.Tables.NpcPartyLesser m_partyLesser;
        
        protected ZakoTask.eMATCHING_PHASE m_matchingPhase = ZakoTask.eMATCHING_PHASE.PHASE_1;
        
        /// <summary>
        /// Seconds accumulated on every PLAYING frame of a raid or training stage; compared against
        /// the phase thresholds.
        /// </summary>
        protected float m_matchingTime;
        
        /// <summary>
        /// Countdown to the next match request. It starts at the float default 0, so the first
        /// ApiCallCheckMatch call drives it below zero and sends a request at once.
        /// </summary>
        protected float m_matchingRequestTime;
        
        /// <summary>
        /// Names of room members not yet in m_JoinUsers, taken from the latest matching-state
        /// response and shown one per lead-log message.
        /// </summary>
        private Queue<string> m_users = new Queue<string>();
        
        /// <summary>
        /// UI id of the movie-skip panel added on a win; the WIN step of OnEndDirection removes it.
        /// </summary>
        private ushort skipPanel;
        
        private PnlSkipComponent skipComponent;
        
        /// <summary>
        /// Handles of the two win coroutines, kept so WinDirectionSkip can stop both.
        /// </summary>
        private Coroutine win;
        
        private Coroutine winPause;
        
        /// <summary>
        /// True while a match request or its follow-up chain is in progress, which stops
        /// ApiCallCheckMatch from sending another. FinishCenterMessage or the match error handler
        /// clears it.
        /// </summary>
        private bool isSending;
        
        /// <summary>
        /// Set once the give-up request has been sent. After that the score request is not sent and
        /// StartBattleResult does nothing.
        /// </summary>
        private bool IsSendRetire;
        
        public ZakoTask(ushort stageid, bool isStageChange, StageChangeArgs args) : 
                base(stageid, isStageChange, args) {
            this.IsBoss = false;
        }
        
        /// <summary>
        /// Callback run at the end of each direction coroutine in the encounter sequence. The
        /// switch moves m_directionState forward: MAP_MOVE_STANDBY leads to MAP_MOVE_START or
        /// STAGE_CHANGE. MAP_MOVE_START leads to MAP_MOVE_END. MAP_MOVE_END leads to
        /// ZAKO_SKILL_DEAL or straight to NextBattle. WIN hands off to result waiting.
        /// </summary>
        private void OnEndDirection() {
            switch (this.m_directionState) {
                case eDIRECTIONSTATE.MAP_MOVE_STANDBY:
                    // A result already set (win or lose on a non-ZAKO stage, or a boss signal from
                    // matching) means leaving the stage. Otherwise the next encounter group is
                    // queued before the walk.
                    if ((this.m_stageResult != eSTAGERESULT.NONE)) {
                        this.StageChangeStandbyDirection(true);
                        this.m_directionState = eDIRECTIONSTATE.STAGE_CHANGE;
                    }
                    else {
                        this.CreateLesserGroup();
                        this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_START;
                    }
                    // Both branches play the same walk, so the field scrolls before either the
                    // stage change or the next spawn. The walk ends by calling back here with the
                    // state just set.
                    G.dataloadManager.StartCoroutine(this.MoveDirection(new Action(this.OnEndDirection)));
                    break;
                case eDIRECTIONSTATE.MAP_MOVE_START:
                    // The state is moved before the wait starts, because OnLateDirection only sets
                    // IsCreateEnemy while the state is MAP_MOVE_END.
                    this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_END;
                    G.dataloadManager.StartCoroutine(this.WaitCreateEnemy(new Action(this.OnEndDirection)));
                    break;
                case eDIRECTIONSTATE.MAP_MOVE_END:
                    // Party members who died in the previous encounter play their dying motion
                    // once the new enemies are in place.
                    foreach (UnitModel unit in this.m_players[this.m_myLane].characters.Values) {
                        if (unit.IsDead()) {
                            unit.Dying();
                        }
                    }
                    this.CameraChange(eCAMERAINDEX.COMMAND);
                    // The skill-deal rendition runs only on the first turn. It re-enters here as
                    // ZAKO_SKILL_DEAL and then starts the battle.
                    if (G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn) {
                        G.dataloadManager.StartCoroutine(this.SkillDealRendition(new Action(this.OnEndDirection)));
                        this.m_directionState = eDIRECTIONSTATE.ZAKO_SKILL_DEAL;
                    }
                    else {
                        this.NextBattle();
                    }
                    break;
                case eDIRECTIONSTATE.ZAKO_SKILL_DEAL:
                    this.NextBattle();
                    break;
                case eDIRECTIONSTATE.STAGE_CHANGE:
                    this.StageChangeStart();
                    break;
                // Reached when WinDirection ends or the skip is pushed. Turns the party to 180
                // degrees in case WinPause was stopped mid-rotation, then waits for the result
                // screen.
                case eDIRECTIONSTATE.WIN:
                    foreach (UnitModel unit in this.m_players[this.m_myLane].characters.Values) {
                        iTween.Stop(unit.UnitObject);
                        unit.UnitObject.transform.eulerAngles = new Vector3(0, 180F, 0);
                        unit.SetIdleMotion(eUNITMOTION.IDLE);
                        unit.Fighting();
                    }
                    this.m_uiManager.remove(this.skipPanel);
                    this.m_directionState = eDIRECTIONSTATE.NONE;
                    this.m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
                    break;
            }
        }
        
        /// <summary>
        /// Clears the flag before spawning, so a true left over from an earlier encounter cannot
        /// end the wait at once. Then it polls at each end of frame until OnLateDirection reports
        /// every new enemy IDLE.
        /// </summary>
        private IEnumerator WaitCreateEnemy(Action action) {
            this.IsCreateEnemy = false;
            this.CreateEnemyGroup();
            while (!this.IsCreateEnemy) {
                yield return new WaitForEndOfFrame();
            }
            if ((action != null)) {
                action();
            }
            yield break;
        }
        
        /// <summary>
        /// Tears down the encounter before the walk. It empties and hides the no-layout panel and
        /// waits each frame until m_enemyGroupList is empty; if the list never empties, action is
        /// never called. It then advances turn info, readies units, lets guarding units leave their
        /// pose and hides the party HP gauges.
        /// </summary>
        public override IEnumerator MoveStandbyDirection(Action action) {
            this.m_enemies.SetActivePartsSelect(false);
            if ((this.m_uiids.ContainsKey(eUIID.PNL_NONELAYOUT) && (this.m_uiManager.getGameObject(this.m_uiids[eUIID.PNL_NONELAYOUT]) != null))) {
                if (this.m_uiManager.getGameObject(this.m_uiids[eUIID.PNL_NONELAYOUT]).activeSelf) {
                    foreach (Transform trans in this.m_uiManager.getTransform(this.m_uiids[eUIID.PNL_NONELAYOUT])) {
                        if ((trans != null)) {
                            UnityEngine.Object.Destroy(trans.gameObject);
                        }
                    }
                }
                this.m_uiManager.setActive(this.m_uiids[eUIID.PNL_NONELAYOUT], false);
            }
            while ((this.m_enemyGroupList.Count != 0)) {
                yield return null;
            }
            // UpdateNextTurnInfo can itself set LOSE past the turn limit, and on non-ZAKO stages
            // start another MoveStandbyDirection.
            this.UpdateNextTurnInfo();
            this.UpdateNextTurnReady();
            bool isGuardOut = false;
            // A dead character is given the TIRED idle motion but still goes through the guard
            // check and Fighting below.
            foreach (UnitModel character in this.m_players[this.m_myLane].characters.Values) {
                if (character.IsDead()) {
                    character.SetIdleMotion(eUNITMOTION.TIRED);
                }
                if (character.IsGuardPose()) {
                    character.GuardOut();
                    isGuardOut = true;
                    continue;
                }
                character.Fighting();
            }
            // The one-second pause happens only if at least one character left a guard pose, so
            // the GuardOut motion can play.
            if (isGuardOut) {
                yield return new WaitForSeconds(1F);
            }
            this.PlayerHpBuffGauge.SetActive(this.GetMyPlayerController().characters.Keys.ToList<byte>(), false);
            if ((action != null)) {
                action();
            }
            yield break;
        }
        
        /// <summary>
        /// Scrolls the field by alternating two 32-unit segments. Whichever of LoopObject or
        /// LoopOrigin is not at z -32 is the one on screen. The other is placed at +32, and both
        /// slide back 32 units over 2 seconds. Example: LoopObject at -32 is moved to 32 and slides
        /// to 0 while LoopOrigin slides from 0 to -32. On the next call LoopObject is at 0, so the
        /// else branch moves LoopOrigin.
        /// </summary>
        public override IEnumerator MoveDirection(Action action) {
            foreach (PlayerModel character in this.m_players[this.m_myLane].characters.Values) {
                character.Walk(eUNITMOTION.WALK, 2F);
            }
            if ((this.m_fieldModel.LoopObject.transform.localPosition.z == -32F)) {
                this.m_fieldModel.LoopObject.transform.localPosition = new Vector3(0, 0F, 32F);
                iTween.MoveTo(this.m_fieldModel.LoopObject, iTween.Hash(new object[] {
                    "z",
                    0F,
                    "time",
                    2F,
                    "easetype",
                    iTween.EaseType.easeInOutQuart,
                    "islocal",
                    true}));
                iTween.MoveTo(this.m_fieldModel.LoopOrigin, iTween.Hash(new object[] {
                    "z",
                    -32F,
                    "time",
                    2F,
                    "easetype",
                    iTween.EaseType.easeInOutQuart,
                    "islocal",
                    true}));
            }
            else {
                this.m_fieldModel.LoopOrigin.transform.localPosition = new Vector3(0, 0F, 32F);
                iTween.MoveTo(this.m_fieldModel.LoopOrigin, iTween.Hash(new object[] {
                    "z",
                    0F,
                    "time",
                    2F,
                    "easetype",
                    iTween.EaseType.easeInOutQuart,
                    "islocal",
                    true}));
                iTween.MoveTo(this.m_fieldModel.LoopObject, iTween.Hash(new object[] {
                    "z",
                    -32F,
                    "time",
                    2F,
                    "easetype",
                    iTween.EaseType.easeInOutQuart,
                    "islocal",
                    true}));
            }
            // The 2-second wait matches the tween time, so action runs when the scroll has
            // finished.
            this.CameraChange(eCAMERAINDEX.RUN);
            yield return new WaitForSeconds(2F);
            if ((action != null)) {
                action();
            }
            yield break;
        }
        
        /// <summary>
        /// Clears the battle scene for leaving the stage. It resets the result to NONE, cleans
        /// effects and gauges, removes the no-layout panel, hides WORLD_ROOT and plays the warning
        /// panel's tween0. When isCallApi is true it also sends ApiBattleFinishZako; that request's
        /// completion handler does nothing.
        /// </summary>
        public override void StageChangeStandbyDirection(bool isCallApi) {
            this.m_stageResult = eSTAGERESULT.NONE;
            this.m_effectManager.CleanUp();
            this.m_spriteEffectManager.CleanUp();
            this.m_uiManager.remove(this.m_uiids[eUIID.PNL_NONELAYOUT]);
            this.PlayerHpBuffGauge.CleanUp();
            G.g_stageTask.m_objs[eGOBJID.WORLD_ROOT].SetActive(false);
            ushort temp = this.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Warning");
            this.m_uiManager.getGameObject(temp).GetComponent<Art_GameObjectList>().FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
            if (isCallApi) {
                ApiBattleFinishZako api = new ApiBattleFinishZako();
                api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, new ApiCompleteCallback(this.ApiBattleFinishZakoComplete), null);
                WebRequestManager.WebRequest(api);
            }
        }
        
        /// <summary>
        /// Plays the first-turn skill deal, choosing the auto variant from m_isAuto, and waits for
        /// it to finish before calling action.
        /// </summary>
        public override IEnumerator SkillDealRendition(Action action) {
            if (G.g_stageTask.m_isAuto) {
                yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.FirstTurnDealRenditionForAuto());
            }
            else {
                yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.FirstTurnDealRendition());
            }
            if ((action != null)) {
                action();
            }
            yield break;
        }
        
        /// <summary>
        /// Win presentation. It closes the header, clears gauges and command input, and resets each
        /// party member to idle. It then shows the win panel and calls action after 6 seconds,
        /// unless WinDirectionSkip stops it first.
        /// </summary>
        public override IEnumerator WinDirection(Action action) {
            this.BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE, null);
            this.PlayerHpBuffGauge.CleanUp();
            this.CommandInput.CleanUp();
            foreach (PlayerModel character in this.m_players[this.m_myLane].characters.Values) {
                character.AllClean();
                iTween.Stop(character.UnitObject);
                character.SetIdleMotion(eUNITMOTION.IDLE);
                character.Fighting();
            }
            ushort win = this.m_uiManager.addPanel("UI/Battle/Component/Pnl_PlayerWin");
            this.m_uiManager._TestGuiPlay(win);
            yield return new WaitForSeconds(6F);
            if ((action != null)) {
                action();
            }
            yield break;
        }
        
        /// <summary>
        /// Runs alongside WinDirection. After 2 seconds, units 1, 2 and 3, if present in m_units,
        /// each turn to 180 degrees over 0.3 seconds and play Win, one second apart. A missing id
        /// still costs its second, so the sequence ends about 5 seconds in, before the 6-second
        /// WinDirection.
        /// </summary>
        public override IEnumerator WinPause(Action action) {
            List<byte> wins = new List<byte>();
            wins.Add(1);
            wins.Add(2);
            wins.Add(3);
            yield return new WaitForSeconds(2F);
            foreach (byte id in wins) {
                if (this.m_units.ContainsKey(id)) {
                    iTween.RotateTo(this.m_units[id].UnitObject, iTween.Hash(new object[] {
                            "rotation",
                            new Vector3(0, 180F, 0),
                            "time",
                            0.3F,
                            "easetype",
                            iTween.EaseType.linear}));
                    this.m_units[id].Win();
                }
                yield return new WaitForSeconds(1F);
            }
            yield break;
        }
        
        /// <summary>
        /// Brings one party member in from behind. Its model is pushed 32 units back and walked to
        /// its original z over 2 seconds. Its tutorial command and HP gauge are then shown. An id
        /// not in the party ends the coroutine without calling action.
        /// </summary>
        public override IEnumerator CharacterComeRunning(byte npcid, Action action) {
            if (!this.m_players[this.m_myLane].characters.ContainsKey(npcid)) {
                yield break;
            }
            float to_z = this.m_players[this.m_myLane].characters[npcid].UnitObject.transform.localPosition.z;
            this.m_players[this.m_myLane].characters[npcid].UnitObject.transform.localPosition -= new Vector3(0, 0F, 32F);
            this.m_players[this.m_myLane].characters[npcid].Walk(eUNITMOTION.WALK, 2F);
            ChangeLayer.Change(this.m_players[this.m_myLane].characters[npcid].UnitObject, ChangeLayer.eLAYER.PLAYER, true);
            iTween.MoveTo(this.m_players[this.m_myLane].characters[npcid].UnitObject, iTween.Hash(new object[] {
                    "z",
                    to_z,
                    "time",
                    2F,
                    "easetype",
                    iTween.EaseType.easeInOutQuart,
                    "islocal",
                    true}));
            yield return new WaitForSeconds(2F);
            this.CommandInput.ShowForTutorial(this.m_players[this.m_myLane].characters[npcid].LocalNpcID, this.m_players[this.m_myLane].characters[npcid].Param.ClassCode);
            this.PlayerHpBuffGauge.SetActive(this.m_players[this.m_myLane].characters[npcid].LocalNpcID, true);
            if ((action != null)) {
                action();
            }
            yield break;
        }
        
        /// <summary>
        /// Each call handles the current load state. The order is WAITING_LOAD_DATA,
        /// REQUEST_BATTLESTART, HIERARCHIE, FIELD, ENEMY, ENEMY_MODEL, PLAYER, UI,
        /// UPDATE_ENEMYDATA, then LOAD_COMPLETE. The HIERARCHIE, FIELD and PLAYER cases do not
        /// change m_loadState in this switch; the methods they call must do it.
        /// </summary>
        protected override void LoadStageData() {
            switch (this.m_loadState) {
                case eSTAGELOADSTATE.WAITING_LOAD_DATA:
                    this.CheckDataReady();
                    break;
                case eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART:
                    this.CheckBattleStart();
                    break;
                case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
                    this.CreateHierarchie();
                    // Camera animations come from the stage's lesser_camera entry, the same one
                    // LoadFiles used for the camera group.
                    this.LoadCameraAnimations(this.m_stage.lesser_camera);
                    this.CameraChange(eCAMERAINDEX.COMMAND);
                    break;
                case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
                    this.CheckFieldReady(this.m_stage.lesser_model_id);
                    break;
                case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
                    this.CheckEnemyReady();
                    break;
                case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL:
                    this.CheckEnemyModelWaiting();
                    break;
                case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
                    this.CheckMyPlayerReady();
                    break;
                case eSTAGELOADSTATE.WAITING_LOAD_UI:
                    this.CheckUIReady();
                    break;
                case eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA:
                    // By this point every player model exists, so each model in every lane is
                    // registered with a fresh OfflineBattleController before the fade-in.
                    this.m_offlineBattleController = new OfflineBattleController();
                    foreach (PlayerController controller in this.m_players.Values) {
                        foreach (PlayerModel model in controller.characters.Values) {
                            this.m_offlineBattleController.AddPlayer(model);
                        }
                    }
                    LoadTaskManager.FadeIn();
                    G.taskScheduler.SendMessage(TaskType.ChatTask, 10005, null);
                    this.m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;
                    break;
                case eSTAGELOADSTATE.LOAD_ERROR:
                    TriLogger.LogError("loadState:" + this.m_loadState + " Error");
                    break;
                case eSTAGELOADSTATE.LOAD_COMPLETE:
                    break;
                // States with no case of their own only watch for a fatal API error, which
                // switches loading to LOAD_ERROR.
                default:
                    if (WebRequestManager.IsEmergenceFatalApiError) {
                        this.m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Runs the synchronous file loads once, then moves on to the battle-start step.
        /// </summary>
        private void CheckDataReady() {
            if ((this.m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA)) {
                return;
            }
            if (!this.LoadFiles()) {
                this.m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
                return;
            }
            this.m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART;
        }
        
        /// <summary>
        /// Loads the lesser stage tables. The NPC CSV path uses the stage string twice, giving
        /// Stages/&lt;s&gt;/nt&lt;s&gt;. Colour, shake and mask data come from a scene object that
        /// must be named ArtParams and carry Art_GParams. The party row is chosen by
        /// lesser_pattern_id.
        /// </summary>
        private bool LoadFiles() {
            this.m_dbNpcTable = LANRIVEX.Tables.Npc.LoadFromCsv(("Stages/" + (NyIDParser.StageStringFromID(this.m_stage.lesser_stage_id) + ("/nt" + NyIDParser.StageStringFromID(this.m_stage.lesser_stage_id)))));
            this.m_uiTargetPatternParamHolder = new ParamHolder<byte>();
            this.LoadCameraGroup(this.m_stage.lesser_camera);
            Art_GParams artGParam = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
            this.m_colorData = artGParam.OtherColor;
            this.m_chatColorData = artGParam.ChatColor;
            this.m_charnameColorData = artGParam.CharacterNameColor;
            this.m_backGroundColorData = artGParam.BackGroundColor;
            this.m_shakeData = artGParam.ShakeInfo;
            this.m_maskData = artGParam.CharacterMask;
            this.m_enemyMaskData = artGParam.EnemyMask;
            this.m_npcPartyLesser = new ParamHolder<byte>();
            this.m_npcPartyLesser.LoadFromCSV("npcpartylesser");
            this.m_partyLesser = new NpcPartyLesser(this.m_npcPartyLesser, this.m_stage.lesser_pattern_id);
            return true;
        }
        
        /// <summary>
        /// Seeds current turn info from the battle-start args, fixes the player's lane to CENTER
        /// and copies the room id as uint.
        /// </summary>
        private void CheckBattleStart() {
            if ((this.m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART)) {
                return;
            }
            this.m_CurrentTurnInfo.Initialize(this.m_args.m_battleStartInfo);
            this.m_myLane = eLANETYPE.CENTER;
            this.m_args.m_roomid = ((uint)(this.m_args.m_battleStartInfo.RoomId));
            this.m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
        }
        
        /// <summary>
        /// Creates one BOSS-lane MonsterModel per distinct modelid. NPC rows that share a model
        /// reuse the model from the first row seen.
        /// </summary>
        private void CheckEnemyReady() {
            if ((this.m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY)) {
                return;
            }
            foreach (Npc data in this.m_dbNpcTable.Values) {
                if (this.lesserModels.ContainsKey(data.modelid)) {
                    continue;
                }
                UnitModel boss = new MonsterModel(eLANETYPE.BOSS, data);
                if ((boss == null)) {
                    TriLogger.LogW("lesser model load error:" + data.localNpcID);
                    continue;
                }
                this.lesserModels.Add(data.modelid, boss);
            }
            this.m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
        }
        
        /// <summary>
        /// Drives each model's LateUpdate and returns at the first one not yet WAITING; later
        /// models wait for the next frame. Once all report WAITING, every model is parented under
        /// WORLD_ROOT and loading moves to the player.
        /// </summary>
        private void CheckEnemyModelWaiting() {
            if ((this.m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL)) {
                return;
            }
            foreach (UnitModel unit in this.lesserModels.Values) {
                unit.LateUpdate();
                if ((unit.State != eUNITSTATE.WAITING)) {
                    return;
                }
            }
            foreach (UnitModel unit in this.lesserModels.Values) {
                unit.UnitObject.transform.SetParentAndReset(this.m_objs[eGOBJID.WORLD_ROOT].transform);
            }
            this.m_loadState = eSTAGELOADSTATE.WAITING_LOAD_PLAYER;
        }
        
        /// <summary>
        /// Builds the command input against the player's lane, wiring skill presses to
        /// OnPushCommand and the decide button to OnPushCommandDecided.
        /// </summary>
        private void CheckUIReady() {
            if ((this.m_loadState != eSTAGELOADSTATE.WAITING_LOAD_UI)) {
                return;
            }
            this.LoadCommonUI();
            this.CommandInput = new CommandInputController();
            this.CommandInput.Initialize(this.m_players[this.m_myLane], new Action<byte, Damage.eSKILL_POSITION>(this.OnPushCommand), new Action(this.OnPushCommandDecided));
            this.m_loadState = eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA;
        }
        
        /// <summary>
        /// Returns true when the encounter is over. On the final encounter (EncountNum equals
        /// lesser_battle_num) with no enemy alive, it sets WIN. On an earlier encounter with no
        /// enemy alive, it returns true and leaves the result as it was, meaning the encounter was
        /// cleared. Example: with 3 battles and EncountNum 2, the result stays NONE. If some party
        /// member is not dead it returns false; otherwise it sets LOSE. An empty m_enemyGroupList
        /// counts as no enemy alive.
        /// </summary>
        protected override bool JudgeGameEnd() {
            if ((this.EncountNum == this.m_stage.lesser_battle_num)) {
                bool isLive = false;
                foreach (UnitModel model in this.m_enemyGroupList) {
                    if (model.IsAlive()) {
                        isLive = true;
                    }
                }
                if (!isLive) {
                    this.m_stageResult = eSTAGERESULT.WIN;
                    return true;
                }
            }
            bool isEnemyLive = false;
            foreach (UnitModel model in this.m_enemyGroupList) {
                if (model.IsAlive()) {
                    isEnemyLive = true;
                }
            }
            if (!isEnemyLive) {
                return true;
            }
            foreach (UnitModel unitModel in this.m_players[this.m_myLane].characters.Values) {
                if (!unitModel.IsDead()) {
                    return false;
                }
            }
            this.m_stageResult = eSTAGERESULT.LOSE;
            return true;
        }
        
        /// <summary>
        /// Starts the first encounter straight at MAP_MOVE_START, skipping the standby teardown
        /// that later encounters go through.
        /// </summary>
        protected override void StartPlaying() {
            this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_START;
            this.CreateLesserGroup();
            G.dataloadManager.StartCoroutine(this.MoveDirection(new Action(this.OnEndDirection)));
            this.m_uiManager.setActive(this.m_uiids[eUIID.PNL_NONELAYOUT], true);
            this.m_stageState = eSTAGESTATE.PLAYING;
        }
        
        /// <summary>
        /// Creates a fresh ZAKO PhaseController for the encounter; OnLateUpdateEvent does nothing
        /// in PLAYING until this exists.
        /// </summary>
        private void NextBattle() {
            this.m_battle = new PhaseController(ePHASETYPE.ZAKO);
            this.m_directionState = eDIRECTIONSTATE.NONE;
            this.m_uiManager.setActive(this.m_uiids[eUIID.PNL_NONELAYOUT], true);
            this.PlayerHpBuffGauge.SetActive(this.GetMyPlayerController().characters.Keys.ToList<byte>(), true);
            this.m_stageState = eSTAGESTATE.PLAYING;
        }
        
        /// <summary>
        /// Resolves one party slot to a local NPC id, where 0 means an empty slot. 255 asks for a
        /// random id from random_local_npc_id, skipping zeros and ids in exists. Example: list {4,
        /// 5, 0} with exists {4} leaves {5}, so 5 is returned. It returns 0 if nothing is left or
        /// if the chosen or given id is not in m_dbNpcTable.
        /// </summary>
        private byte GetLocalNpcID(byte LocalNpcID, List<byte> exists) {
            if ((LocalNpcID == 255)) {
                List<byte> rands = new List<byte>();
                foreach (byte id in this.m_partyLesser.random_local_npc_id) {
                    if ((id == 0)) {
                        continue;
                    }
                    if (exists.Contains(id)) {
                        continue;
                    }
                    rands.Add(id);
                }
                if ((rands.Count == 0)) {
                    return 0;
                }
                int index = G.g_stageTask.m_CurrentTurnInfo.m_Random.Next(0, rands.Count);
                if ((this.m_dbNpcTable.ContainsKey(rands[index]) == false)) {
                    return 0;
                }
                return rands[index];
            }
            if ((this.m_dbNpcTable.ContainsKey(LocalNpcID) == false)) {
                return 0;
            }
            return LocalNpcID;
        }
        
        /// <summary>
        /// The final group takes its three slots from final_local_npc_id. Passing finals as exists
        /// keeps random picks from repeating ids already chosen; fixed ids are not checked against
        /// it.
        /// </summary>
        private byte[] GetFinalLesser() {
            List<byte> finals = new List<byte>();
            for (int i = 0; (i < 3); i++) {
                finals.Add(this.GetLocalNpcID(this.m_partyLesser.final_local_npc_id[i], finals));
            }
            return finals.ToArray();
        }
        
        /// <summary>
        /// Picks a column of the three party arrays. With choice_type 1 the column cycles with the
        /// encounter number: encount % 3 of 1, 2 and 0 gives columns 0, 1 and 2. Example: encount 3
        /// gives 0, mapped to 2; encount 4 gives 1, mapped to 0. Any other choice_type draws the
        /// column from m_Random with bounds 0 and 2.
        /// </summary>
        private byte[] GetLesser(int encount) {
            int patternIndex = 0;
            if ((this.m_partyLesser.choice_type == 1)) {
                patternIndex = (encount % 3);
                if ((patternIndex == 0)) {
                    patternIndex = 2;
                }
                else {
                    patternIndex = (patternIndex - 1);
                }
            }
            else {
                patternIndex = G.g_stageTask.m_CurrentTurnInfo.m_Random.Next(0, 2);
            }
            List<byte> finals = new List<byte>();
            finals.Add(this.GetLocalNpcID(this.m_partyLesser.party_local_npc_id1[patternIndex], finals));
            finals.Add(this.GetLocalNpcID(this.m_partyLesser.party_local_npc_id2[patternIndex], finals));
            finals.Add(this.GetLocalNpcID(this.m_partyLesser.party_local_npc_id3[patternIndex], finals));
            return finals.ToArray();
        }
        
        /// <summary>
        /// Queues the next encounter's enemy ids and spawns their models. Example: with
        /// lesser_battle_num 3, the first two calls use GetLesser(1) and GetLesser(2), and the
        /// third uses the final group. Spawning walks every group still queued. In the
        /// OnEndDirection sequence the previous group has already been dequeued, so only the new
        /// one is present.
        /// </summary>
        public override bool CreateLesserGroup() {
            if ((this.EncountNum > this.m_stage.lesser_battle_num)) {
                return false;
            }
            this.EncountNum = (byte)(this.EncountNum + 1);
            if ((this.EncountNum == this.m_stage.lesser_battle_num)) {
                this.m_enemyGroup.Enqueue(this.GetFinalLesser());
            }
            else {
                this.m_enemyGroup.Enqueue(this.GetLesser(this.EncountNum));
            }
            foreach (byte[] ids in this.m_enemyGroup) {
                foreach (byte id in ids) {
                    // Empty slots are skipped, and so are NPCs whose model failed to load;
                    // SpawnMonster gets the shared lesser model as its template.
                    if ((id == 0)) {
                        continue;
                    }
                    if ((this.lesserModels.ContainsKey(this.m_dbNpcTable[id].modelid) == false)) {
                        continue;
                    }
                    this.SpawnMonster(eLANETYPE.BOSS, this.m_dbNpcTable[id].localNpcID, this.lesserModels[this.m_dbNpcTable[id].modelid].UnitObject);
                }
            }
            return true;
        }
        
        /// <summary>
        /// Moves the next queued group onto the field and returns false if enemies from the current
        /// group are still listed. Queue.Dequeue throws if CreateLesserGroup has not queued a
        /// group. Each slot keeps its index even when empty or unspawned, so positions stay tied to
        /// slots. Example: group {3, 0, 7} puts 3 at LESSER position 0 and 7 at position 2.
        /// </summary>
        public override bool CreateEnemyGroup() {
            if ((this.m_enemyGroupList.Count > 0)) {
                return false;
            }
            TriLogger.Log(("m_enemyGroup:" + this.m_enemyGroup.Count));
            byte[] group = this.m_enemyGroup.Dequeue();
            byte index = 0;
            byte[] npcids = group;
            for (int i = 0; (i < npcids.Length); i++) {
                byte npcid = npcids[i];
                if ((npcid == 0)) {
                    index = (byte)(index + 1);
                    continue;
                }
                // Takes the first spawned unit with this LocalNpcID; a slot whose id was never
                // spawned is left empty.
                UnitModel enemy = this.m_enemyUnits.Find(n => (n.LocalNpcID == npcid));
                if (enemy == null) {
                    index = (byte)(index + 1);
                    continue;
                }
                enemy.UnitObject.transform.localPosition = this.m_intervalGroup.getInterval(eINTERVALINDEX.LESSER).pos[index];
                enemy.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                enemy.TargetPos = index;
                enemy.Birth();
                this.m_enemyGroupList.Add(enemy);
                index = (byte)(index + 1);
            }
            // The default target is the lowest LocalNpcID in the new group, found by taking the
            // minimum against 41. The target stays 41 if the group placed nobody.
            this.m_players[this.m_myLane].m_target = 41;
            foreach (UnitModel m in this.m_enemyGroupList) {
                this.m_players[this.m_myLane].m_target = ((byte)(Mathf.Min(this.m_players[this.m_myLane].m_target, m.LocalNpcID)));
            }
            // The offline battle controller's enemy set is replaced with exactly this group.
            this.m_offlineBattleController.ClearEnemy();
            foreach (UnitModel m in this.m_enemyGroupList) {
                this.m_offlineBattleController.AddEnemy(m);
            }
            return true;
        }
        
        /// <summary>
        /// Prepares the next turn. It reseeds the random source from the current millisecond (0 to
        /// 999) and bumps the turn. It resets button states and damage counts and clears the
        /// first-turn flag. The skill cost becomes NowCost plus 3, capped at 10: NowCost 4 gives 7,
        /// and NowCost 8 gives 10. The shuffle reload countdown drops by one, stopping at 0.
        /// </summary>
        public override void UpdateNextTurnInfo() {
            G.g_stageTask.m_CurrentTurnInfo.m_Random = new MersenneTwister(DateTime.Now.Millisecond);
            G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn = (byte)(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn + 1);
            G.g_stageTask.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
            G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
            G.g_stageTask.m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();
            G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn = false;
            G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = ((byte)(Mathf.Min((this.m_players[this.m_myLane].NowCost + 3), 10)));
            if ((G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn > 0)) {
                G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn = (byte)(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn - 1);
            }
            // Buffs and debuffs computed by the offline controller are copied onto the models
            // first, then the controller's player and enemy lists are rebuilt from the models. The
            // enemy list is rebuilt from all of m_enemyUnits.
            foreach (PlayerModel character in this.m_players[this.m_myLane].characters.Values) {
                character.SetBuffs(this.m_offlineBattleController.GetBuffs(character.LocalNpcID));
                character.SetDebuffs(this.m_offlineBattleController.GetDebuffs(character.LocalNpcID));
            }
            foreach (UnitModel unit in this.m_enemyUnits) {
                unit.SetBuffs(this.m_offlineBattleController.GetBuffs(unit.LocalNpcID));
                unit.SetDebuffs(this.m_offlineBattleController.GetDebuffs(unit.LocalNpcID));
            }
            G.g_stageTask.m_offlineBattleController.ClearPlayer();
            foreach (PlayerModel character in this.m_players[this.m_myLane].characters.Values) {
                G.g_stageTask.m_offlineBattleController.AddPlayer(character);
            }
            G.g_stageTask.m_offlineBattleController.ClearEnemy();
            foreach (UnitModel unit in G.g_stageTask.m_enemyUnits) {
                G.g_stageTask.m_offlineBattleController.AddEnemy(unit);
            }
            // Once the turn number passes LimitTurn, the current enemies are deleted. If no result
            // was set yet, the stage is lost. ZAKO stages go straight to the score request, and
            // other stage types walk out towards a stage change.
            if ((this.m_CurrentTurnInfo.m_CurrentTurn > this.LimitTurn)) {
                foreach (UnitModel m in this.m_enemyGroupList) {
                    m.Delete();
                }
                if ((this.m_stageResult == eSTAGERESULT.NONE)) {
                    this.m_stageResult = eSTAGERESULT.LOSE;
                    if ((this.m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.ZAKO)) {
                        this.m_stageState = eSTAGESTATE.WAITING_FOR_SCORE_REQUEST;
                    }
                    else {
                        this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
                        G.dataloadManager.StartCoroutine(this.MoveStandbyDirection(new Action(this.OnEndDirection)));
                    }
                }
            }
        }
        
        /// <summary>
        /// Refreshes every unit's mask. Living units leave a guard pose or return to fighting. If
        /// the current target is no longer in m_units, the target becomes the lowest LocalNpcID
        /// among living enemies of the group, or 41 if none is alive.
        /// </summary>
        public override void UpdateNextTurnReady() {
            foreach (UnitModel unit in this.m_units.Values) {
                ViewLoadUtils.ChangeMask(unit.UnitObject, unit.CheckMask(true));
                if (unit.IsDead()) {
                    continue;
                }
                if (unit.IsGuardPose()) {
                    unit.GuardOut();
                    continue;
                }
                unit.Fighting();
            }
            if ((this.m_units.ContainsKey(this.m_players[this.m_myLane].m_target) == false)) {
                this.m_players[this.m_myLane].m_target = 41;
                foreach (UnitModel m in this.m_enemyGroupList) {
                    if (m.IsDead()) {
                        continue;
                    }
                    this.m_players[this.m_myLane].m_target = ((byte)(Mathf.Min(this.m_players[this.m_myLane].m_target, m.LocalNpcID)));
                }
            }
        }
        
        protected override void OnAddEvent() {
            G.audioManager.PlayBGM(this.m_stage.lesser_bgm);
        }
        
        /// <summary>
        /// Resets both state machines so loading begins from the data step.
        /// </summary>
        protected override void OnInitializeEvent() {
            this.m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
            this.m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
        }
        
        /// <summary>
        /// Stores the result, keyed on the boss stage id. On a win it shows the skip panel with its
        /// button hidden, plays the jingle and stops the BGM. It then starts WinDirection and
        /// WinPause together, keeping both handles. On a loss it shows the lose result;
        /// OnLateDirection then waits for m_isPushEnd.
        /// </summary>
        private void ApiBattleResultComplete(ApiBase data) {
            ApiBattleResult response = ((ApiBattleResult)(data));
            this.m_result = new ResultData(this.m_stage.boss_stage_id, response.ApiResponse.Value, (this.m_stageResult == eSTAGERESULT.WIN));
            TriLogger.Log(("result:" + this.m_result));
            if ((this.m_stageResult == eSTAGERESULT.WIN)) {
                this.m_directionState = eDIRECTIONSTATE.WIN;
                this.m_stageState = eSTAGESTATE.NONE;
                this.skipPanel = this.m_uiManager.addPanel("UI/Common/Component/pre_Pnl_uiMovieSkip");
                this.skipComponent = this.m_uiManager.getGameObject(this.skipPanel).AddComponent<PnlSkipComponent>();
                this.skipComponent.OnPushAction = new Action(this.WinDirectionSkip);
                this.skipComponent.SetActiveSkipButton(false);
                this.skipComponent.PlayTween(PnlSkipComponent.eAnimationType.OPEN, null);
                G.audioManager.PlaySE(3005, eSOUNDPRIORITY.JINGLE_SE);
                G.audioManager.StopBGM();
                this.win = G.dataloadManager.StartCoroutine(this.WinDirection(new Action(this.OnEndDirection)));
                this.winPause = G.dataloadManager.StartCoroutine(this.WinPause(null));
            }
            else {
                this.m_directionState = eDIRECTIONSTATE.LOSE;
                this.m_stageState = eSTAGESTATE.NONE;
                this.ShowLoseResult();
            }
        }
        
        /// <summary>
        /// Stops both win coroutines and runs the WIN step of OnEndDirection at once, so the result
        /// screen follows without the remaining wait.
        /// </summary>
        private void WinDirectionSkip() {
            G.dataloadManager.StopCoroutine(this.win);
            G.dataloadManager.StopCoroutine(this.winPause);
            this.OnEndDirection();
        }
        
        /// <summary>
        /// A failed result request counts as a loss. The stage is held in CRITICAL_ERROR until the
        /// player dismisses the system message, which moves it to release.
        /// </summary>
        private void ApiBattleResultError(ApiBase data, ApiErrorConfig.eACTION reaction) {
            this.m_stageResult = eSTAGERESULT.LOSE;
            this.m_stageState = eSTAGESTATE.CRITICAL_ERROR;
            G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), delegate() {
                this.m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
                this.m_isPushEnd = true;
                return;
            });
        }
        
        /// <summary>
        /// Ends one matching round. When the server flagged the boss, the stage is marked WIN and
        /// the enemy list is cleared, so MoveStandbyDirection's wait passes at once; OnEndDirection
        /// then takes the stage-change path. In every case matching reopens with a 3-second wait.
        /// </summary>
        private void FinishCenterMessage(bool isboss) {
            if (isboss) {
                this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
                this.m_stageResult = eSTAGERESULT.WIN;
                this.m_enemyGroupList.Clear();
                G.dataloadManager.StartCoroutine(this.MoveStandbyDirection(new Action(this.OnEndDirection)));
            }
            this.isSending = false;
            this.m_matchingRequestTime = MATCHING_WAIT_TIME;
        }
        
        /// <summary>
        /// Shows the queued names one at a time, each message's callback showing the next. Example:
        /// names A and B add A with a callback to PlayLeadLog, which adds B with a callback to
        /// FinishCenterMessage. With no names the round finishes immediately.
        /// </summary>
        private void PlayLeadLog(bool isboss) {
            if ((this.m_users.Count <= 0)) {
                this.FinishCenterMessage(isboss);
                return;
            }
            string name = this.m_users.Dequeue();
            name = (name + (" " + LANRIVEX.Tables.String.ConvertString(75737)));
            if ((this.m_users.Count > 0)) {
                G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(name, delegate() {
                    this.PlayLeadLog(isboss);
                    return;
                }));
                return;
            }
            G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(name, delegate() {
                this.FinishCenterMessage(isboss);
                return;
            }));
        }
        
        /// <summary>
        /// Only members whose FriendCode is not yet in m_JoinUsers are announced and recorded, so
        /// each member is shown once across all rounds. Each new member is also sent to ChatTask
        /// with the friend code.
        /// </summary>
        private void ApiBattleMatchingStateComplete(ApiBase data) {
            ApiBattleMatchingState response = ((ApiBattleMatchingState)(data));
            foreach (RoomMember user in response.ApiResponse.Value.RoomMembers) {
                if ((G.g_stageTask.m_JoinUsers.ContainsKey(user.FriendCode) == false)) {
                    this.m_users.Enqueue(user.Name);
                    G.g_stageTask.m_JoinUsers.Add(user.FriendCode, user.Name);
                    G.taskScheduler.SendMessage(TaskType.ChatTask, 10008, user.FriendCode);
                }
            }
            this.PlayLeadLog(response.ApiResponse.Value.Boss);
        }
        
        /// <summary>
        /// Starts from an empty name queue, so only members from this response are announced.
        /// </summary>
        private void ApiCallCheckMatchingState() {
            this.m_users = new Queue<string>();
            ApiBattleMatchingState api = new ApiBattleMatchingState();
            api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, new ApiCompleteCallback(this.ApiBattleMatchingStateComplete), null);
            WebRequestManager.WebRequest(api);
        }
        

        /// <summary>
        /// Adopts the new room id when the server reports a room change, then asks for the room's
        /// member list. isSending stays true until the lead-log chain finishes.
        /// </summary>
        private void ApiBattleMatchComplete(ApiBase data) {
            ApiBattleMatch response = ((ApiBattleMatch)(data));
            BattleMatchResponse value = (BattleMatchResponse)response.Response;
            if (value.Value.RoomChanged) {
                this.m_args.m_roomid = ((uint)(value.Value.RoomId));
            }
            this.ApiCallCheckMatchingState();
        }
        
        /// <summary>
        /// A failed match request reopens matching after the standard wait, without announcing
        /// anything.
        /// </summary>
        private void ApiBattleMatchErrorComplete(ApiBase data, ApiErrorConfig.eACTION reaction) {
            this.isSending = false;
            this.m_matchingRequestTime = MATCHING_WAIT_TIME;
        }
        
        /// <summary>
        /// Called every PLAYING frame on raid and training stages. The phase moves to PHASE_2 at 15
        /// seconds and to PHASE_3 at 45 seconds of accumulated time. A match request goes out when
        /// the countdown has run out and no round is in progress. Example: after a round ends the
        /// countdown is 3, so the next request follows about 3 seconds of frames later.
        /// </summary>
        private void ApiCallCheckMatch() {
            this.m_matchingTime += Time.deltaTime;
            switch (this.m_matchingPhase) {
                case ZakoTask.eMATCHING_PHASE.PHASE_1:
                    if ((this.m_matchingTime >= MATCHING_PHASE_1)) {
                        this.m_matchingPhase = ZakoTask.eMATCHING_PHASE.PHASE_2;
                    }
                    break;
                case ZakoTask.eMATCHING_PHASE.PHASE_2:
                    if ((this.m_matchingTime >= 45F)) {
                        this.m_matchingPhase = ZakoTask.eMATCHING_PHASE.PHASE_3;
                    }
                    break;
            }
            this.m_matchingRequestTime -= Time.deltaTime;
            if (this.m_matchingRequestTime <= 0 && !this.isSending) {
                BattleMatchRequest req = new BattleMatchRequest();
                req.MatchStage = new LANRIVEX.Api.MatchStage();
                req.MatchStage.Type = LANRIVEX.Api.MatchStage.MatchStageType.Stage1;
                ApiBattleMatch api = new ApiBattleMatch(req);
                api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, new ApiCompleteCallback(this.ApiBattleMatchComplete), new ApiErrorCallback(this.ApiBattleMatchErrorComplete));
                WebRequestManager.WebRequest(api);
                this.isSending = true;
            }
        }
        
        /// <summary>
        /// Closes the battle status and menu, then walks out. Its own callback switches to
        /// WAITING_FOR_SCORE_REQUEST instead of going through OnEndDirection, so the next late
        /// update sends the result.
        /// </summary>
        private void StartBattleResult() {
            if (this.IsSendRetire) {
                return;
            }
            BattleHeader.BattleStatus.ForceClose();
            BattleHeader.SetMenuActive(false);
            this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
            G.dataloadManager.StartCoroutine(this.MoveStandbyDirection(new Action(delegate() {
                this.m_stageState = eSTAGESTATE.WAITING_FOR_SCORE_REQUEST;
                this.m_directionState = eDIRECTIONSTATE.NONE;
                return;
            })));
        }
        
        /// <summary>
        /// PLAYING does nothing until a PhaseController exists, then polls matching where it
        /// applies. When the encounter has ended, phases keep advancing until the FinishTurn phase
        /// completes, and only then are the enemy models deleted. WIN and LOSE lead to a score
        /// request on ZAKO stages and to a walk-out towards a stage change on other types. A
        /// cleared encounter with no result moves to the next group, unless the turn count sits
        /// exactly at LimitTurn, which counts as a loss.
        /// </summary>
        protected override void OnLateUpdateEvent() {
            switch (this.m_stageState) {
                case eSTAGESTATE.PLAYING:
                    if ((this.m_battle == null)) {
                        return;
                    }
                    if (((this.m_stage.stage_type == eSTAGETYPE.ZAKO_RAID) 
                                || (this.m_stage.stage_type == eSTAGETYPE.TRAINING))) {
                        this.ApiCallCheckMatch();
                    }
                    if (this.JudgeGameEnd()) {
                        if (!this.m_battle.IsFinished(typeof(FinishTurn))) {
                            this.m_battle.LateUpdate();
                            if (this.m_battle.IsFinished()) {
                                this.m_battle.Next();
                            }
                            return;
                        }
                        foreach (UnitModel model in this.m_enemyGroupList) {
                            model.Delete();
                        }
                        switch (this.m_stageResult) {
                            case eSTAGERESULT.WIN:
                                if ((this.m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.ZAKO)) {
                                    this.StartBattleResult();
                                }
                                else {
                                    this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
                                    G.dataloadManager.StartCoroutine(this.MoveStandbyDirection(new Action(this.OnEndDirection)));
                                }
                                return;
                            case eSTAGERESULT.LOSE:
                                if ((this.m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.ZAKO)) {
                                    this.StartBattleResult();
                                }
                                else {
                                    this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
                                    G.dataloadManager.StartCoroutine(this.MoveStandbyDirection(new Action(this.OnEndDirection)));
                                }
                                return;
                        }
                        if ((this.m_CurrentTurnInfo.m_CurrentTurn == this.LimitTurn)) {
                            this.m_stageResult = eSTAGERESULT.LOSE;
                            if ((this.m_stage.stage_type == LANRIVEX.Tables.eSTAGETYPE.ZAKO)) {
                                this.StartBattleResult();
                            }
                            else {
                                this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
                                G.dataloadManager.StartCoroutine(this.MoveStandbyDirection(new Action(this.OnEndDirection)));
                            }
                        }
                        else {
                            this.m_directionState = eDIRECTIONSTATE.MAP_MOVE_STANDBY;
                            G.dataloadManager.StartCoroutine(this.MoveStandbyDirection(new Action(this.OnEndDirection)));
                        }
                    }
                    return;
                case eSTAGESTATE.WAITING_FOR_SCORE_REQUEST:
                    if (this.IsSendRetire) {
                        return;
                    }
                    BattleResultRequest req = new BattleResultRequest();
                    req.Win = (this.m_stageResult == eSTAGERESULT.WIN);
                    // LesserCount is the number of encounters before the current one: EncountNum 3
                    // reports 2.
                    req.LesserCount = (this.EncountNum - 1);
                    req.TurnCount = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
                    req.KnockedOutCount = CharacterKnockOutCount;
                    ApiBattleResult api = new ApiBattleResult(req);
                    api.Initialize(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, new ApiCompleteCallback(this.ApiBattleResultComplete), new ApiErrorCallback(this.ApiBattleResultError));
                    WebRequestManager.WebRequest(api);
                    // Moving to the response state means the request is built and sent only once.
                    this.m_stageState = eSTAGESTATE.WAITING_FOR_SCORE_RESPONSE;
                    break;
            }
        }
        
        /// <summary>
        /// Per-frame checks for directions waiting on other state. MAP_MOVE_END releases
        /// WaitCreateEnemy once every enemy of the group is IDLE; an empty group releases it at
        /// once. LOSE waits for the end button before switching to result waiting.
        /// </summary>
        protected override void OnLateDirection() {
            switch (this.m_directionState) {
                case eDIRECTIONSTATE.MAP_MOVE_END:
                    foreach (UnitModel model in this.m_enemyGroupList) {
                        if ((model.State != eUNITSTATE.IDLE)) {
                            return;
                        }
                    }
                    this.IsCreateEnemy = true;
                    break;
                case eDIRECTIONSTATE.LOSE:
                    if (this.m_isPushEnd) {
                        this.m_directionState = eDIRECTIONSTATE.NONE;
                        this.m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Copies the skill and item id, level and evolution stage of one equipped skill into its
        /// protocol form.
        /// </summary>
        private ProtocolSkill CreateProtocolSkill(PlayerSkill skill) {
            ProtocolSkill data = new ProtocolSkill();
            data.masterSkillId = skill.m_skillid;
            data.skillLevel = skill.m_skilllv;
            data.masterItemId = skill.m_itemid;
            data.itemLevel = skill.m_itemlv;
            data.evolutionStage = skill.m_evolutionStage;
            return data;
        }
        
        /// <summary>
        /// Builds the party state carried into the next stage. For each knight, healer and hunter
        /// it records HP and the left and right skills. A dead character is recorded with 1 HP
        /// instead of its current value. Characters of other classes are not recorded, and a later
        /// member of the same class overwrites an earlier one.
        /// </summary>
        private ProtocolInheritance CreateInheritanceInfo() {
            ProtocolInheritance data = new ProtocolInheritance();
            foreach (PlayerModel character in this.m_players[this.m_myLane].characters.Values) {
                switch (character.Param.ClassCode) {
                    case eCLASS.KNIGHT:
                        data.knight.hp = character.Param.Hp;
                        if (character.IsDead()) {
                            data.knight.hp = 1;
                        }
                        data.knight.skill1 = this.CreateProtocolSkill(this.m_players[this.m_myLane].getSkill(character.LocalNpcID, Damage.eSKILL_POSITION.LEFT));
                        data.knight.skill2 = this.CreateProtocolSkill(this.m_players[this.m_myLane].getSkill(character.LocalNpcID, Damage.eSKILL_POSITION.RIGHT));
                        break;
                    case eCLASS.HEALER:
                        data.healer.hp = character.Param.Hp;
                        if (character.IsDead()) {
                            data.healer.hp = 1;
                        }
                        data.healer.skill1 = this.CreateProtocolSkill(this.m_players[this.m_myLane].getSkill(character.LocalNpcID, Damage.eSKILL_POSITION.LEFT));
                        data.healer.skill2 = this.CreateProtocolSkill(this.m_players[this.m_myLane].getSkill(character.LocalNpcID, Damage.eSKILL_POSITION.RIGHT));
                        break;
                    case eCLASS.HUNTER:
                        data.hunter.hp = character.Param.Hp;
                        if (character.IsDead()) {
                            data.hunter.hp = 1;
                        }
                        data.hunter.skill1 = this.CreateProtocolSkill(this.m_players[this.m_myLane].getSkill(character.LocalNpcID, Damage.eSKILL_POSITION.LEFT));
                        data.hunter.skill2 = this.CreateProtocolSkill(this.m_players[this.m_myLane].getSkill(character.LocalNpcID, Damage.eSKILL_POSITION.RIGHT));
                        break;
                }
            }
            return data;
        }
        
        /// <summary>
        /// Hands over to the next stage task. The args carry the room, the count of encounters
        /// before the current one, both drop counts and the inherited party. Both state machines
        /// are then set to NONE.
        /// </summary>
        private void StageChangeStart() {
            StageChangeArgs done = new StageChangeArgs(this.m_stageid, this.m_args.m_roomid, ((byte)((this.EncountNum - 1))), this.m_args.m_dropnum1, this.m_args.m_dropnum2, this.CreateInheritanceInfo());
            this.ChangeStageTask(done);
            this.m_directionState = eDIRECTIONSTATE.NONE;
            this.m_stageState = eSTAGESTATE.NONE;
        }
        
        /// <summary>
        /// Completion handler for ApiBattleFinishZako; the response is not used.
        /// </summary>
        private void ApiBattleFinishZakoComplete(ApiBase data) {
        }
        
        /// <summary>
        /// Destroys the template models loaded per modelid.
        /// </summary>
        protected override void OnReleaseEvent() {
            foreach (UnitModel unit in this.lesserModels.Values) {
                if ((unit.UnitObject != null)) {
                    UnityEngine.Object.Destroy(unit.UnitObject);
                }
            }
        }
        
        /// <summary>
        /// Returns null for every message, whether or not loading has completed.
        /// </summary>
        protected override object HandleMessageEvent(Message message) {
            if ((this.m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE)) {
                return null;
            }
            ushort messageId = message.ID;
            return null;
        }
        
        /// <summary>
        /// Target changes are accepted only before the target is decided. The marker moves from the
        /// old target to the new one, and the state becomes RESERVED.
        /// </summary>
        public override void OnChangeTarget(byte LocalNpcID) {
            switch (this.m_CurrentTurnInfo.m_TargetButtonState) {
                case eTARGETBUTTONSTATE.NONE:
                case eTARGETBUTTONSTATE.RESERVED:
                    this.m_enemies.ChangeTarget(this.m_players[this.m_myLane].userinfo.uilane, this.m_players[this.m_myLane].m_target, LocalNpcID);
                    this.m_players[this.m_myLane].setTarget(LocalNpcID);
                    this.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
                    break;
            }
        }
        
        /// <summary>
        /// Confirms the reserved target and sets the shared target-select time to 2 seconds; it
        /// does nothing unless a target is RESERVED.
        /// </summary>
        public override void OnDecidedTarget() {
            if ((this.m_CurrentTurnInfo.m_TargetButtonState != eTARGETBUTTONSTATE.RESERVED)) {
                return;
            }
            G.g_stageTask.m_zakoTargetSelectTime = 2F;
            this.m_enemies.TargetDecided(this.m_players[this.m_myLane].m_target);
            this.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
        }
        
        /// <summary>
        /// Reserving a skill is ignored during a shuffle and allowed repeatedly until the command
        /// is decided. The footer shows the cost of the current reservation against NowCost.
        /// </summary>
        public override void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position) {
            if (this.IsPlayingShuffle) {
                return;
            }
            switch (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState) {
                case eSKILLBUTTONSTATE.NONE:
                case eSKILLBUTTONSTATE.RESERVED:
                    this.m_players[this.m_myLane].ReservedCommand(LocalNpcID, Position);
                    byte Cost = 0;
                    if (this.PhaseAuto) {
                        Cost = this.CommandInput.ReserveButtonForAuto(LocalNpcID, Position);
                    }
                    else {
                        Cost = this.CommandInput.ReserveButton(LocalNpcID, Position);
                    }
                    this.BattleFooter.SelectCost(this.m_players[this.m_myLane].NowCost, Cost);
                    G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;
                    break;
                case eSKILLBUTTONSTATE.DECIDED:
                    break;
            }
        }
        
        /// <summary>
        /// Commits the reserved skills and needs both a RESERVED state and a decided skill set. The
        /// cost is deducted from the player. Each decided skill is sent to the offline battle
        /// controller against the current target in the CENTER lane, and the turn's command is then
        /// locked as DECIDED.
        /// </summary>
        public override void OnPushCommandDecided() {
            if (this.IsPlayingShuffle) {
                return;
            }
            if ((G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.RESERVED)) {
                return;
            }
            Dictionary<byte, Damage.eSKILL_POSITION> skill = this.m_players[this.m_myLane].GetDeciedSkill();
            if ((skill == null)) {
                TriLogger.Log("no decied");
                return;
            }
            G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
            byte Cost = 0;
            if (this.PhaseAuto) {
                Cost = this.CommandInput.DecidedButtonForAuto();
            }
            else {
                Cost = this.CommandInput.DecidedButton();
            }
            this.BattleFooter.UseCost(this.m_players[this.m_myLane].NowCost, Cost);
            this.m_players[this.m_myLane].UseCost(Cost);
            foreach (KeyValuePair<byte, Damage.eSKILL_POSITION> decidedSkill in skill) {
                this.m_offlineBattleController.InputPlayerSkill(decidedSkill.Key, this.m_players[this.m_myLane].m_target, this.m_players[this.m_myLane].getSkill(decidedSkill.Key, decidedSkill.Value), eLANETYPE.CENTER);
            }
            G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
        }
        
        /// <summary>
        /// Success and failure of the give-up request both end the stage the same way, moving it to
        /// release.
        /// </summary>
        private void ApiBattleGiveUpZakoComplete(ApiBase data) {
            this.m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
            this.m_directionState = eDIRECTIONSTATE.NONE;
            this.m_isPushEnd = true;
        }
        
        private void ApiErrorBattleGiveUpZako(ApiBase data, ApiErrorConfig.eACTION reaction) {
            this.m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
            this.m_directionState = eDIRECTIONSTATE.NONE;
            this.m_isPushEnd = true;
        }
        
        /// <summary>
        /// Sends the give-up request at most once; IsSendRetire also blocks the result request from
        /// then on.
        /// </summary>
        public override void OnPushGiveup() {
            if (this.IsSendRetire) {
                return;
            }
            ApiBattleGiveUpZako api = new ApiBattleGiveUpZako();
            api.Initialize(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, new ApiCompleteCallback(this.ApiBattleGiveUpZakoComplete), new ApiErrorCallback(this.ApiErrorBattleGiveUpZako));
            WebRequestManager.WebRequest(api);
            this.IsSendRetire = true;
        }
        
        /// <summary>
        /// Starts a shuffle and clears any reserved command. The footer cost preview goes to 0, and
        /// the reload countdown is set to 3, which UpdateNextTurnInfo lowers by one each turn.
        /// IsPlayingShuffle is not cleared in this method.
        /// </summary>
        public override void OnPushShuffle() {
            if (this.IsPlayingShuffle) {
                return;
            }
            this.IsPlayingShuffle = true;
            this.m_players[this.m_myLane].ShuffleStart();
            this.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
            this.BattleFooter.SelectCost(this.m_players[this.m_myLane].NowCost, 0);
            this.m_CurrentTurnInfo.ShuffleReloadTurn = 3;
            this.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
            this.BattleFooter.SetShuffleReloadTurn(this.m_CurrentTurnInfo.ShuffleReloadTurn);
        }
        

        /// <summary>
        /// Auto play runs at 1.5 times speed. WaitForSeconds uses scaled time, so the 6-second win
        /// direction then takes about 4 real seconds.
        /// </summary>
        public override void OnPushAuto() {
            base.OnPushAuto();
            if (this.m_isAuto) {
                Time.timeScale = 1.5F;
            }
            else {
                Time.timeScale = 1F;
            }
        }
        
        /// <summary>
        /// Matching phases set by ApiCallCheckMatch from elapsed time; PHASE_3 is the last and is
        /// never left.
        /// </summary>
        protected enum eMATCHING_PHASE : byte {
            
            PHASE_1 = 1,
            
            PHASE_2 = 2,
            
            PHASE_3 = 3,
        }
    }
}
