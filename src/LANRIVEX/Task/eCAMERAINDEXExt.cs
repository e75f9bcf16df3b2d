/*
 * Maps each normal-battle camera index to a fixed Japanese label for that camera moment. Any value
 * without a case gets "?".
 */
namespace LANRIVEX.Task
{
	public static class eCAMERAINDEXExt
	{
		public static string Description(this eCAMERAINDEX eCameraIndex)
		{
			switch (eCameraIndex) 
			{
			case eCAMERAINDEX.DEFAULT: 
				return "デフォルト";
			case eCAMERAINDEX.RUN: 
				return "ザコ戦で走る時";
			case eCAMERAINDEX.BOSS_SPAWN: 
				return "ボスフィールド到着時の開始演出";
			case eCAMERAINDEX.MEETING: 
				return "ボスの初回演出※未使用※";
			case eCAMERAINDEX.WIN: 
				return "勝利時";
			case eCAMERAINDEX.LIKE: 
				return "いいね演出";
			case eCAMERAINDEX.BOSS_DIE: 
				return "ボス死亡時";
			case eCAMERAINDEX.TARGET: 
				return "ターゲット選択時";
			case eCAMERAINDEX.COMMAND: 
				return "コマンド入力時";
			case eCAMERAINDEX.ATTACK: 
				return "攻撃時（自分）";
			case eCAMERAINDEX.BOSS_ATTACK: 
				return "ダメージ時";
			case eCAMERAINDEX.BUFF_DEBUFF: 
				return "回復/シールド/復活";
			case eCAMERAINDEX.SLEEP: 
				return "スタン／スリープ(味方)";
			case eCAMERAINDEX.GUARD: 
				return "かばう(味方)";
			case eCAMERAINDEX.CHANGE: 
				return "状態変化演出(敵)";
			case eCAMERAINDEX.BREAK: 
				return "部位破壊";
			case eCAMERAINDEX.FAINT_LOTTERY: 
				return "気絶抽選";
			case eCAMERAINDEX.FAINT_SUCCESS: 
				return "気絶(敵)";
			case eCAMERAINDEX.CHARGE: 
				return "溜め体勢(敵)";
			case eCAMERAINDEX.CHARGE_ATTACK: 
				return "溜め攻撃(敵)";
			case eCAMERAINDEX.NEW_COMER: 
				return "乱入(味方)";
			case eCAMERAINDEX.COMBO: 
				// This label ends with a tab character, so string comparisons or length checks on
				// it will include that tab.
				return "トライリンクコンボ(味方)\t";
			default:
				return "?";
			}
		}
	}
}
