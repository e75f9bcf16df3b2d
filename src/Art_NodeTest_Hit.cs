/*
 * Logs the name of the object this component is on when its Log method runs.
 */
using UnityEngine;

public class Art_NodeTest_Hit : MonoBehaviour {

	void Log() {
		//クリックされたｵﾌﾞｼﾞｪｸﾄ名を出力
		TriLogger.Log(transform.gameObject.name);
	}
}
