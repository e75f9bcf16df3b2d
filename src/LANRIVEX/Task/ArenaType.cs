/*
 * Camera shots and side positions for arena battles, each numbered implicitly from 0 in
 * declaration order.
 */
namespace LANRIVEX.Task {

	public enum eARENACAMERAINDEX {
		DEFAULT,
		SPAWN,
		TARGET,
		COMMAND,
		SUPPORTSKILL,
		ATTACKSKILL,
		BREAK_ALLY,
		BREAK_ENEMY,
		FAINT_SUCCESS_ALLY,
		FAINT_SUCCESS_ENEMY,
		PRIVAVANKCOMBO_SUCCESS,
		PRIVAVANKCOMBO_MISS,
		ALLDIE,
		PERFECTBREAK,
		JUDGMENT,
		WIN,
		LOSE,
		LIKE,
		CHANGECHARACTER_ALLY,
		CHANGECHARACTER_ENEMY,
		PERFECT_LOSE,
	}

	public enum eARENA_INTERVAL {
		FRONT = 0,
		LEFT,
		RIGHT,
	}
}
