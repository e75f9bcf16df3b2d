/*
 * Switches groups of scene objects on and off. Set makes every entry of activeObjects active and
 * then every entry of deactiveObjects inactive, while SetToggle flips each toggleObjects entry
 * based on its own activeSelf state. Start runs Set once when startSet is on, and the two
 * context-menu entries run the same calls from the inspector.
 */
using System;
using UnityEngine;


/// <summary>
/// Active 操作用スクリプト.
/// </summary>
public class Art_ActiveChange : MonoBehaviour
{
	public GameObject[] toggleObjects;
	public GameObject[] activeObjects;
	public GameObject[] deactiveObjects;
	public bool startSet = false;
//-------------------------------------------------------------------	
//-------------------------------------------------------------------
	// 初期化
	void Start()
	{
		if(startSet) {
			Set();
		}
	}
	
//-------------------------------------------------------------------
	// Active
	public void Set()
	{
		foreach (GameObject go in activeObjects)
		{
			if(go != null){
				go.SetActive(true);
			}else{
				TriLogger.LogWarning("[Art] Active Change Object is Null - ["+this.transform.name+"]");
			}
		}
		// Deactivation runs after activation, so an object listed in both arrays ends up inactive.
		foreach (GameObject go in deactiveObjects)
		{
			if(go != null){
				go.SetActive(false);
			}else{
				TriLogger.LogWarning("[Art] DeActive Change Object is Null - ["+this.transform.name+"]");
			}
		}
	}
	
//-------------------------------------------------------------------
	// Active Toggle
	public void SetToggle()
	{
		foreach (GameObject go in toggleObjects)
		{
			// Null toggle entries are skipped without a warning, unlike in Set.
			if(go != null){
				if(go.activeSelf){
					go.SetActive(false);
				}else{
					go.SetActive(true);
				}
			}
		}
	}
	
//-------------------------------------------------------------------
	// =Test= 	Set
	[ContextMenu ("Execute:Set")]
	public virtual void Test_Set(){
		this.Set();
	}
	
//-------------------------------------------------------------------
	// =Test= 	SetToggle
	[ContextMenu ("Execute:SetToggle")]
	public virtual void Test_ToggleSet(){
		this.SetToggle();
	}
}
