/*
 * Shows a result panel whose two labels are filled from the string table at setup. Open plays the
 * open tween, and its callback runs Progress. Progress plays a sound, waits waitTime seconds or
 * until IsSkip is set, then sets IsDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleResultAngelStoneGetComponent : BattleResultProgressComponent
{
	enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	Dictionary<eANIMATION,Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	/// <summary>
	/// Length of the skippable pause in Progress, counted down in scaled frame time.
	/// </summary>
	private const float waitTime = 2.0f;
	
	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		
		switch(obj.name)
		{
		case "label0":
		{
			var label = obj.obj.GetComponent<UILabel>();
			label.text = LANRIVEX.Tables.String.ConvertString(328731u);
		}break;
		case "label1":
		{
			var label = obj.obj.GetComponent<UILabel>();
			label.text = LANRIVEX.Tables.String.ConvertString(394167u);
		}break;
		case "tween0":anim.Add(eANIMATION.OPEN,			obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween1":anim.Add(eANIMATION.CLOSE,		obj.obj.GetComponent<Art_UIPlayTweens>());break;
		}
	}
	
	public override void Open(LANRIVEX.Controller.UIBattleResultData resultData)
	{
		anim[eANIMATION.OPEN].Play(()=>
		{
			StartCoroutine(Progress());
		});
	}

	protected override Art_UIPlayTweens CloseAnimation { get { return anim[eANIMATION.CLOSE]; } }
	
	IEnumerator Progress()
	{
		G.audioManager.PlaySE(3001, eSOUNDPRIORITY.SYSTEM_SE);
		
		OnTapValid();
		
		var time = waitTime;
		while(0.0f < time && !IsSkip)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		
		IsDone = true;
	}
}
