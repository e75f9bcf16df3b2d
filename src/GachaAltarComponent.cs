/*
 * Maps the five tween children, tween0 through tween4, onto the altar animation states while the
 * base class walks the object list. Callers can then play a state by its enum value and optionally
 * get a callback when it ends.
 */
using System;
using System.Collections.Generic;

public class GachaAltarComponent : GameObjectListComponentBase
{
	public enum eANIMATION : byte
	{
		Standby,
		ToReady,
		ToGoddess,
		ToGotItem,
		ToStandby
	}

	private Dictionary<GachaAltarComponent.eANIMATION, Art_UIPlayTweens> animations = new Dictionary<GachaAltarComponent.eANIMATION, Art_UIPlayTweens>();

	public GachaAltarComponent()
	{
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "tween0":
			this.animations.Add(GachaAltarComponent.eANIMATION.Standby, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.animations.Add(GachaAltarComponent.eANIMATION.ToReady, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween2":
			this.animations.Add(GachaAltarComponent.eANIMATION.ToGoddess, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween3":
			this.animations.Add(GachaAltarComponent.eANIMATION.ToGotItem, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween4":
			this.animations.Add(GachaAltarComponent.eANIMATION.ToStandby, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	public void PlayAnimation(GachaAltarComponent.eANIMATION type, Action onTweenEnd = null)
	{
		// Throws KeyNotFoundException if that tween child was missing from the list; a repeated
		// child name would instead throw from Add during setup.
		this.animations[type].Play(onTweenEnd);
	}
}
