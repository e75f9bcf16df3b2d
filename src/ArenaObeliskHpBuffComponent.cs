/*
 * Keeps an arena HP-recovery widget visible only while its damage node has children. Setup
 * attaches a PlayerHpBuffComponent to "list0" and records the "node" child. Update hides the whole
 * widget once that node is empty.
 */
using UnityEngine;
//==============================================================================
///<summary>
///アリーナオベリスクPLHP回復Widgetコンポーネント
///</summary>
//==============================================================================
public class ArenaObeliskHpBuffComponent : GameObjectListComponentBase{
	//============================================================================
	//Private Field
	//============================================================================
	private GameObject origin;
	/// <summary>
	/// Set from the "node" child. Update reads it every frame, so it must be assigned before the
	/// first frame runs.
	/// </summary>
	public GameObject damageNode;
	public PlayerHpBuffComponent hpBuffComponent;
	//============================================================================
	///<summary>
	///起動時呼出
	///</summary>
	//============================================================================
	protected override void Awake(){
		//-----------------------------------------------
		//Super Call
		//-----------------------------------------------
		base.Awake();
		//本体取得
		this.origin = base.gameObject;
	}
	//============================================================================
	///<summary>
	///更新
	///</summary>
	//============================================================================
	protected void Update(){
		// Deactivating origin also stops Unity from calling this Update. The widget therefore
		// stays hidden until something calls SetActive(true).
		if(this.damageNode.transform.childCount <= 0){
			this.SetActive(false);
		}
	}
	//============================================================================
	///<summary>
	///使用CS内容セットアップ
	///<param name="obj"></param>
	///</summary>
	//============================================================================
	protected override void SetupByGameObjectData(GameObjectData obj){
		switch(obj.name){
			case "list0":{
				this.hpBuffComponent = obj.obj.AddComponent<PlayerHpBuffComponent>();
			}break;
			// icon0 is recognised, but nothing is stored for it.
			case "icon0":{}break;
			case "node":{
				this.damageNode = obj.obj;
			}break;
		}
	}
	//============================================================================
	///<summary>
	///アクティブ制御
	///<param name="flag"></param>
	///</summary>
	//============================================================================
	public void SetActive(bool flag){
		this.origin.SetActive(flag);
	}
}
