/*
 * Runs a tutorial version of a normal-enemy battle stage. LoadStageData is called again and again,
 * and each call handles only the current m_loadState; each helper checks that state, does its work
 * and moves to the next state. The order shown here is data, then the battle-start request, then
 * hierarchy, then player and UI, then the battle scenarios, and last the offline battle setup.
 * During play, button handlers move a target state and a skill state on the shared turn info, and
 * the skills the player decides are fed into m_offlineBattleController. UpdateNextTurnInfo then
 * copies that controller's buffs back to the units and rebuilds its player and enemy lists.
 */
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace LANRIVEX.Task
{
	/// <summary>
	/// Tutorial variant of ZakoTask. Because IsBoss is false, the lesser model, camera and BGM
	/// fields of the stage are used throughout.
	/// </summary>
	public class TutorialZakoTask : ZakoTask
	{
		public TutorialZakoTask(ushort stageid,bool isStageChange,StageChangeArgs args) :base(stageid,isStageChange,args)
		{
			IsBoss = false;
		}

		/// <summary>
		/// Presets keyed by lane, read from the stage's "tp" CSV. They set up the turn info and
		/// decide which "pc_" bundles are required.
		/// </summary>
		Dictionary<eLANETYPE,List<TutorialPreset>> m_TutorialPresetTable;

		/// <summary>
		/// All four battle scenarios are loaded together in LoadBattleScenario and later played one
		/// at a time by id.
		/// </summary>
		public static readonly List<ushort> BattleScenarioIds = new List<ushort>{1, 2, 3, 4};
		ScenarioController scenarioController = new ScenarioController(ScenarioController.MODE.TUTORIAL_BATTLE);
		/// <summary>
		/// Set once so the scenario coroutine starts only one time, even though CheckBattleScenario
		/// runs on every call while the state is waiting.
		/// </summary>
		bool isBattleScenarioLoading;

		#region //--ステージ情報のロード
		protected override void LoadStageData()
		{
			switch(m_loadState){
			case eSTAGELOADSTATE.WAITING_LOAD_DATA:
				CheckDataReady();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
				CreateHierarchie();
				// The camera group was loaded earlier in LoadFiles; here its animations are
				// loaded, and the command camera is chosen before the field loads.
				LoadCameraAnimations(m_stage.lesser_camera);
				CameraChange(eCAMERAINDEX.COMMAND);
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
				CheckFieldReady(m_stage.lesser_model_id);
				break;
			// No enemy loading happens in this state; it goes straight to player loading.
			case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
				// なししてない
				m_loadState = eSTAGELOADSTATE.WAITING_LOAD_PLAYER;
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
				CheckMyPlayerReady();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_UI:
				CheckUIReady();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO:
                CheckBattleScenario();
				break;
			case eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA:
				//----ここでデータを更新するかんじ
				m_offlineBattleController = new OfflineBattleController();
				foreach(var player in m_players.Values){
					foreach(var character in player.characters.Values){
						m_offlineBattleController.AddPlayer(character);

						// Healer and hunter characters are hidden from the tutorial: buff gauge
						// off, command input hidden and object moved to the hidden layer. Other
						// classes are left as they are.
						switch(character.Param.ClassCode)
						{
							case eCLASS.HEALER:
							case eCLASS.HUNTER:
								PlayerHpBuffGauge.SetActive(character.LocalNpcID, false);
								CommandInput.HideForTutorial(character.LocalNpcID , character.Param.ClassCode);
								ChangeLayer.Change(character.UnitObject, ChangeLayer.eLAYER.OBJECTHIDE, true);
								break;
						}
					}
				}
				// The fade-in waits until every earlier state has finished.
				LoadTaskManager.FadeIn();

				m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;
				break;
			// There is no way out of this state, so the error is logged again on every call.
			case eSTAGELOADSTATE.LOAD_ERROR:
				TriLogger.LogError("loadState:" + m_loadState + " Error");
				break;
			case eSTAGELOADSTATE.LOAD_COMPLETE:
				//	なにもしない
				break;
			case eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART:
				CheckBattleStart();
				break;
			}
		}

		//-----情報の読み込み
		void CheckDataReady()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA){
				return;
			}

			if( !LoadFiles() ){
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

			// The battle-start request is handled before the hierarchy is built, so the room id is
			// set before the scene objects exist.
			m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART;


		}

		/// <summary>
		///ロードするファイルのダウンロードが必要かのチェック処理
		/// </summary>
		/// <returns><c>true</c>,if files was loaded, <c>false</c> otherwise.</returns>
		private bool LoadFiles()
		{
			//	NPCデータロード
			m_dbNpcTable = LANRIVEX.Tables.Npc.LoadFromCsv("Stages/" + NyIDParser.StageStringFromID(m_stage.lesser_stage_id) + "/nt" + NyIDParser.StageStringFromID(m_stage.lesser_stage_id));

			//---チュートリアルはスペルカードなし
			m_uiTargetPatternParamHolder = new ParamHolder<byte>();

			//	カメラパターンの読み込み
			LoadCameraGroup(m_stage.lesser_camera);

			// Needs an object named ArtParams in the scene; if it is missing, Find returns null
			// and GetComponent throws.
			var artParam = GameObject.Find("ArtParams").GetComponent<Art_GParams>();


			//	カラーテーブルをロードする
			m_colorData = artParam.OtherColor;
			m_chatColorData      = artParam.ChatColor ;
			m_charnameColorData  = artParam.CharacterNameColor ;
			m_backGroundColorData= artParam.BackGroundColor ;


			//	シェイク情報ロードする
			m_shakeData = artParam.ShakeInfo;

			//	キャラクターのマスク情報をロードする
			m_maskData = artParam.CharacterMask;

			//	キャラクターのマスク情報をロードする
			m_enemyMaskData = artParam.EnemyMask;

			// Built the same way as the NPC path: a stage string S gives "Stages/S/tpS".
			m_TutorialPresetTable = TutorialPreset.LoadFromCsv("Stages/" + NyIDParser.StageStringFromID(m_stage.lesser_stage_id) + "/tp" + NyIDParser.StageStringFromID(m_stage.lesser_stage_id));

			// The shared turn info is set up from the presets through the global stage task, not
			// through this instance's field.
			G.g_stageTask.m_CurrentTurnInfo.Initialize(m_TutorialPresetTable);

			// Returns true on every path; only an exception thrown above stops the load.
			return true;
		}

		//---UIロードチェック処理
		void CheckUIReady()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_UI) return;

			LoadCommonUI();

			CommandInput = new CommandInputController();
    		// Command input is bound to the local lane's player, and its push and decide callbacks
    		// are this task's handlers.
    		CommandInput.Initialize(m_players[m_myLane], OnPushCommand, OnPushCommandDecided);

			// The tutorial turns off the header menu and the footer shuffle.
			BattleHeader.SetMenuActive(false);
			BattleFooter.ShuffleOff();

			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO;
		}

		void CheckBattleScenario()
		{
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO) return;

			if (!isBattleScenarioLoading) {
				isBattleScenarioLoading = true;
				// The callback moves the state on only after the whole coroutine, including the
				// extra fixed-update wait, has finished.
				G.dataloadManager.StartCoroutine(LoadBattleScenario(delegate {
					m_loadState = eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA;
				}));
			}
		}

		public override List<string> GetPreRequiredBundles()
		{
			// Works on a new list so the base result is not changed, then adds the stage bundle
			// and the scenario bundles.
			List<string> files = new List<string>(base.GetPreRequiredBundles());

			StageData stage = StageData.Get(m_stageid);
			files.Add("stage_" + NyIDParser.StageStringFromID(GetStageId(stage)) + ".unity3d");

			files.AddRange(GetRequiredBundlesForScenario());

			return files;
		}

		//---これはTaskごとのロードファイル指定処理になります
		public override List<string> GetRequiredBundles()
		{
			List<string> requireFiles = new List<string>(base.GetRequiredBundles());

			// UnitTaskからだと問題回答シーンに移行するときにタスクが変わっているのでここでテーブル:m_stage等を設定します
			StageData stage = StageData.Get(m_stageid);
			var stageStr = NyIDParser.StageStringFromID(GetStageId(stage));

			//---ここでtutorial用のテーブルの取得をします
			m_dbNpcTable = LANRIVEX.Tables.Npc.LoadFromCsv("Stages/" + stageStr + "/nt" + stageStr);

			requireFiles.Add("shaders.unity3d");

			// One bundle per distinct NPC model. The regex strips a trailing "_ddd_dd" suffix so
			// variants share a bundle, e.g. "np_x_123_45" becomes "np_x".
			foreach(var npcData in m_dbNpcTable.Values){
				string str = "np_" + NyIDParser.NpcStringFromID(npcData.modelid);
				str = Regex.Replace(str , "_[0-9][0-9][0-9]_[0-9][0-9]$" , string.Empty);
				if( !requireFiles.Contains( str + ".unity3d" ) ) requireFiles.Add( str + ".unity3d" );
			}

			// IsBoss is false here, so the lesser model id is used.
			ushort mapid = !IsBoss? stage.lesser_model_id : stage.boss_model_id;
			requireFiles.Add("level_" + NyIDParser.LevelStringFromMapID(mapid) + ".unity3d");

			// The preset table is loaded here as well, because the pc bundles below are derived
			// from it.
			m_TutorialPresetTable = TutorialPreset.LoadFromCsv("Stages/" + NyIDParser.StageStringFromID(stage.lesser_stage_id) + "/tp" + NyIDParser.StageStringFromID(stage.lesser_stage_id));

			requireFiles.Add("motion_to_face.unity3d");
			requireFiles.Add ("pc_21.unity3d");
			requireFiles.Add ("pc_22.unity3d");
			requireFiles.Add ("pc_base.unity3d");
			// Collects the first byte of each preset's head and weapon ids without duplicates;
			// each byte becomes a two-digit bundle name, e.g. 7 gives "pc_07.unity3d".
			List<byte> upcodes = new List<byte> ();
			foreach (var player in m_TutorialPresetTable) {
				foreach (var preset in player.Value) {
					byte[] codes;
					codes = NyIDParser.PcNpcBytesFromID (preset.head);
					if (!upcodes.Exists (id => id == codes [0])) {
						upcodes.Add (codes [0]);
					}
					codes = NyIDParser.PcNpcBytesFromID (preset.weapon);
					if (!upcodes.Exists (id => id == codes [0])) {
						upcodes.Add (codes [0]);
					}
				}
			}

			foreach (var code in upcodes) {
				requireFiles.Add("pc_" + code.ToString("00") + ".unity3d");
			}

			return requireFiles;
		}

		//	---リクエストしたタスクはリリース時にデータのクリアする
		public override void UnloadTaskData()
		{
			// Scenario data is released first, before the base release runs.
			UnloadTaskDataForScenario();

			//	リリースタスクは必ず呼ぶ
			base.UnloadTaskData();
		}

		void CheckBattleStart()
		{
			// Copies the battle-start room id into the args, then moves on to hierarchy loading.
			if(m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART){
				return;
			}

				//	lobbyRoomIdを設定する
				m_args.m_roomid = (uint)m_args.m_battleStartInfo.RoomId;
				//	次のState
				m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
		}

		public List<string> GetRequiredBundlesForScenario()
		{
			return scenarioController.GetRequiredBundles();
		}

		public IEnumerator LoadBattleScenario(Action onLoadEnd)
		{
			// Waits for every scenario to load and hides the window, then waits one fixed update
			// before calling back.
			yield return G.dataloadManager.StartCoroutine(scenarioController.LoadData(BattleScenarioIds));
			scenarioController.ShowWindow(false);
			yield return new WaitForFixedUpdate();
			onLoadEnd();
		}

		public void UnloadTaskDataForScenario()
		{
			scenarioController.UnloadTaskData();
		}

		/// <summary>
		/// Shows the window and plays the scenario, checks IsDone once per frame, then hides the
		/// window before onScenarioEnd runs.
		/// </summary>
		public override IEnumerator PlayBattleScenario(ushort scenarioId, Action onScenarioEnd)
		{
			scenarioController.ShowWindow(true);
			scenarioController.Play(scenarioId);
			while (!scenarioController.IsDone) {
				yield return null;
			}
			scenarioController.ShowWindow(false);

			onScenarioEnd();
		}

		#endregion
		#region ステージ実行周りのフレームワーク
		/// <summary>
		/// Sends false to the high-priority observer task when the task is added and true when it
		/// is released (see OnReleaseEvent).
		/// </summary>
		protected override void OnAddEvent()
		{
			//	通信中部屋退出があった(いまは遅延あるけど QuitSyncTask.Sync ですぐに切断できる)
			G.taskScheduler.SendMessage(
				TaskType.PROCESS_HIGHT,
				(ushort)TaskHighId.OBSERBER,
				false
			);

			G.audioManager.PlayBGM(m_stage.lesser_bgm, 1.0f);
		}

		protected override void OnInitializeEvent()
		{
			// Resets both state machines so the next LoadStageData starts from data loading.
			m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
		}

		protected override void OnReleaseEvent()
		{
			//	通信中部屋退出があった(いまは遅延あるけど QuitSyncTask.Sync ですぐに切断できる)
			G.taskScheduler.SendMessage(
				TaskType.PROCESS_HIGHT,
				(ushort)TaskHighId.OBSERBER,
				true
			);
		}

		protected override void OnLateUpdateEvent()
		{
		}

		protected override void OnLateDirection()
		{
		}

		/// <summary>
		/// Every message is ignored and null is returned.
		/// </summary>
		protected override object HandleMessageEvent(Message message)
		{
			ushort id = message.ID;
			return null;
		}

		//	ゲーム終了判定
		protected override bool JudgeGameEnd()
		{
			// This check never ends the game.
			return false;
		}

		protected override void StartPlaying()
		{
			//	因数にはチュートリアルの種類を入れます(チュートリアルの番号でもいいかも)
			m_battle = new PhaseController(ePHASETYPE.TUTORIAL_ZAKO);
			// The phase controller is created with the tutorial phase type.
			m_stageState = eSTAGESTATE.PLAYING;
		}

		//---ターゲットボタン押下
		public override void OnChangeTarget(byte LocalNpcID)
		{
			// NONE and RESERVED act the same way, and DECIDED ignores the press. ChangeTarget
			// receives the old m_target, so it must run before setTarget replaces it.
			switch(m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.NONE:
					//------SE再生
					G.audioManager.PlaySE(1002,eSOUNDPRIORITY.SYSTEM_SE);
					m_enemies.ChangeTarget(m_players[m_myLane].userinfo.uilane , m_players[m_myLane].m_target , LocalNpcID );

					//---------ターゲットの変更処理
					m_players[m_myLane].setTarget(LocalNpcID);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
					break;
				case eTARGETBUTTONSTATE.RESERVED:
					//-----SE再生
					G.audioManager.PlaySE(1002,eSOUNDPRIORITY.SYSTEM_SE);
					m_enemies.ChangeTarget(m_players[m_myLane].userinfo.uilane , m_players[m_myLane].m_target , LocalNpcID );

					//---------ターゲットの変更処理
					m_players[m_myLane].setTarget(LocalNpcID);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
					break;
			}

		}

		//--ターゲットが確定した時の処理
		public override void OnDecidedTarget()
		{
			// A target can only be confirmed from RESERVED; it moves to DECIDED and sets the
			// global target-select time to 2.0.
			switch(m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.RESERVED:
					//---もしターゲットボタンがプッシュされたら表示を変更する
					G.g_stageTask.m_zakoTargetSelectTime = 2.0f;

					m_enemies.TargetDecided(m_players[m_myLane].m_target);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
					break;
			}
		}

		//	-------コマンド送信を送る
		public override void OnPushCommand(byte LocalNpcID , Damage.eSKILL_POSITION Position)
		{

			// Skills can be reserved again and again until the choice is decided; the footer shows
			// the cost against the current NowCost.
			switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.NONE:
				case eSKILLBUTTONSTATE.RESERVED:
					//-----まず予約する
					m_players[m_myLane].ReservedCommand(LocalNpcID, Position);
					byte useCost = CommandInput.ReserveButton(LocalNpcID , Position);

					BattleFooter.SelectCost( m_players[m_myLane].NowCost , useCost );

					G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;
					break;
				case eSKILLBUTTONSTATE.DECIDED:
					return;
			}
		}

		public override void OnPushCommandDecided()
		{
			switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.RESERVED:
					// A null table means nothing was reserved; the state stays RESERVED so the
					// player can try again.
					Dictionary<byte , Damage.eSKILL_POSITION> deciedSkillTable = m_players[m_myLane].GetDeciedSkill();
					if(deciedSkillTable == null) {
						TriLogger.Log("no decied");
						return;
					}

					// The footer is updated from NowCost before UseCost takes the cost away, so it
					// sees the value before the deduction.
					byte useCost = CommandInput.DecidedButton();
					BattleFooter.UseCost( m_players[m_myLane].NowCost , useCost );
					m_players[m_myLane].UseCost(useCost);

					//--予約したコマンドをオフラインバトルに入力する
					foreach(var pair in deciedSkillTable){
						// Every decided skill is aimed at the current target in the CENTER lane.
						m_offlineBattleController.InputPlayerSkill(pair.Key, m_players[m_myLane].m_target, m_players[m_myLane].getSkill(pair.Key, pair.Value), eLANETYPE.CENTER);
					}

					G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
					break;
				case eSKILLBUTTONSTATE.DECIDED:
					//-----------ここに行くはずない
					return;
			}
		}

		//-----次のターンの情報に切り替える
		public override void UpdateNextTurnInfo()
		{
			// Seeded with the current millisecond, so only 1000 seeds are possible.
			G.g_stageTask.m_CurrentTurnInfo.m_Random = new MersenneTwister(DateTime.Now.Millisecond);
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn++;

			G.g_stageTask.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
			G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;

			G.g_stageTask.m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();
			G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn = false;
			// Cost regains 3 per turn, capped at 10: NowCost 5 gives 8, and NowCost 9 gives 10.
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = (byte)Mathf.Min(m_players[m_myLane].NowCost + 3, 10);

			//-----UnitModelのバフフォーマットをオフラインバトル機能を取って新しくする
			//-----プレイヤーのバフ
			foreach(var player in m_players[m_myLane].characters.Values){
				player.SetBuffs(m_offlineBattleController.GetBuffs(player.LocalNpcID));
				player.SetDebuffs(m_offlineBattleController.GetDebuffs(player.LocalNpcID));
			}
			//---エネミーのバフ
			foreach(var enemy in m_enemyUnits){
				enemy.SetBuffs(m_offlineBattleController.GetBuffs(enemy.LocalNpcID));
				enemy.SetDebuffs(m_offlineBattleController.GetDebuffs(enemy.LocalNpcID));
			}

			//---チュートリアル用の変更点
			G.g_stageTask.m_offlineBattleController.ClearPlayer();	//-プレイヤーの初期化
			//---ここでさっきのPlayerをAddPlayerする
			foreach(var player in m_players[m_myLane].characters.Values){
				G.g_stageTask.m_offlineBattleController.AddPlayer(player);
			}
			G.g_stageTask.m_offlineBattleController.ClearEnemy();	//-エネミーの初期化
			foreach(var enemy in G.g_stageTask.m_enemyUnits){
				G.g_stageTask.m_offlineBattleController.AddEnemy(enemy);
			}
		}

		public override void UpdateNextTurnReady()
		{
			//	ここのターン更新で
			foreach(var unit in m_units.Values){
				// Masks are refreshed for every unit, dead ones included. Living units leave guard
				// or go back to their fighting pose.
				ViewLoadUtils.ChangeMask(unit.UnitObject, unit.CheckMask(true));

				if(unit.IsDead()){
					continue;
				}else if(unit.IsGuardPose()){
					unit.GuardOut();
				}else{
					unit.Fighting();
				}
			}


			// If the target is no longer in m_units, the living enemy with the lowest LocalNpcID
			// is chosen, starting from 41. If no enemy is alive, the target stays 41.
			if(!m_units.ContainsKey(m_players[m_myLane].m_target)){
				m_players[m_myLane].m_target = (byte)41;
				foreach(var enemy in m_enemyGroupList){
					if(enemy.IsDead()){
						continue;
					}else{
						m_players[m_myLane].m_target = (byte)Mathf.Min( m_players[m_myLane].m_target, enemy.LocalNpcID );
					}
				}
			}
		}

		//	---敵グループの作成
		public override bool CreateLesserGroup()
		{

			// Every NPC id from the table is put into a single group.
			List<byte> zako_1 = new List<byte>();
			foreach (var key in m_dbNpcTable.Keys) {
				zako_1.Add(key);
				TriLogger.Log("npcid:" + key);
			}
			m_enemyGroup.Enqueue(zako_1.ToArray());

			//	1ターン目の場合はここ
			//	敵全部生成
			foreach(var array in m_enemyGroup){
				foreach(byte val in array){
					if(val == 0)
						continue;

					SpawnMonster(eLANETYPE.CENTER, m_dbNpcTable[val].localNpcID);
				}
			}

			return true;
		}

		#endregion
		/// <summary>
		/// Give-up and shuffle do nothing in the tutorial.
		/// </summary>
		public override void OnPushGiveup()
		{
		}

		public override void OnPushShuffle()
		{
		}
	}
}
