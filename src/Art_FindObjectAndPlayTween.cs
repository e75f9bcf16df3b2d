/*
 * Restarts every NGUI tween in one group on a list of objects looked up by path. It acts either on
 * each object and all its children or on the object's first tweener only.
 */
using System;
using UnityEngine;

/// <summary>
/// A192 指定パスのゲームオブジェクトのTweenを同一グループだけ実行
/// </summary>
public class Art_FindObjectAndPlayTween : MonoBehaviour
{
	public string[] items;
	public int group;
	public bool includeChinds = true;
	
//-------------------------------------------------------------------
	
	// GameObject探して、同一グループだけ再生
	public void ResetAndPlay(){
		foreach(var item in items){
			GameObject go = GameObject.Find(item);
			if(go == null){
				// A "*" in a path stands for "(Clone)", so "Panel*" also finds an instantiated
				// "Panel(Clone)".
				go = GameObject.Find( item.Replace("*", "(Clone)") );
			}
			if(go != null){
				if(includeChinds){
					UITweener[] tweens = go.GetComponentsInChildren<UITweener>();
					foreach(UITweener tw in tweens){
						if(tw.tweenGroup == group){
							tw.ResetToBeginning();
							tw.PlayForward();
						}
					}
				}else{
					UITweener tw = go.GetComponent<UITweener>();
					if(tw != null && tw.tweenGroup == group){
						tw.ResetToBeginning();
						tw.PlayForward();
					}
				}
			}
		}
	}
}
