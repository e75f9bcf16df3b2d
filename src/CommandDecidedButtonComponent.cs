using UnityEngine;

[RequireComponent(typeof(CommandDecidedButtonComponent))]
public class CommandDecidedButtonComponent : MonoBehaviour {

	/// <summary>
	/// Called on click when set; Awake clears it, so assign after the object wakes.
	/// </summary>
	public OnPushDelegate Delegate;

	// Use this for initialization
	void Awake () {
		this.Delegate = null;
	}
	
	// Update is called once per frame
	public void Update () {

	}

	//----------------------------
	// イベント
	//----------------------------
	public void onClickEvent(){
		// Clicks before a delegate is assigned do nothing.
		if(this.Delegate == null){
			return;
		}

		this.Delegate();
	}
}
