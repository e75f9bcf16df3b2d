/*
 * Maps a few sound-effect kinds to numeric codes and plays them through the global audio manager
 * with a priority. Attached to an object with a UIButton, it adds OnTrigger to the button's click
 * list so each click plays the configured sound; PlaySound plays a kind directly without any
 * component.
 */
using UnityEngine;

public class SoundTriggerComponent : MonoBehaviour
{
	public enum eSoundType
	{
		SE_OK,
		SE_CANCEL,
		SE_PUSH,
		SE_ITEMGET,
		SE_EQUIP_LEVELIP,
		SE_EQUIP_EXPGET
	}

	[SerializeField]
	private SoundTriggerComponent.eSoundType type;

	[SerializeField]
	private eSOUNDPRIORITY priority = eSOUNDPRIORITY.SYSTEM_SE;

	public static SoundTriggerComponent AddSoundComponent(UIButton obj, SoundTriggerComponent.eSoundType type)
	{
		return SoundTriggerComponent.AddSoundComponent(obj.gameObject, type);
	}

	/// <summary>
	/// If the object already has this component it is returned as is, and the type argument is not
	/// applied to it.
	/// </summary>
	public static SoundTriggerComponent AddSoundComponent(GameObject obj, SoundTriggerComponent.eSoundType type)
	{
		SoundTriggerComponent soundTriggerComponent = obj.GetComponent<SoundTriggerComponent>();
		if (soundTriggerComponent != null)
		{
			return soundTriggerComponent;
		}

		// Setting the type after AddComponent is enough because OnTrigger reads the type at click
		// time, not when the click handler is registered.
		soundTriggerComponent = obj.AddComponent<SoundTriggerComponent>();
		soundTriggerComponent.Setdata(type);
		return soundTriggerComponent;
	}

	private void Awake()
	{
		UIButton component = base.GetComponent<UIButton>();
		// The button is looked up once here; a UIButton added later does not get the handler.
		if (component != null)
		{
			EventDelegate.Add(component.onClick, new EventDelegate.Callback(this.OnTrigger));
		}
	}

	public void Setdata(SoundTriggerComponent.eSoundType type)
	{
		this.type = type;
	}

	public void OnTrigger()
	{
		G.audioManager.PlaySE(SoundTriggerComponent.ConvertTypeToCode(this.type), this.priority);
	}

	private static ushort ConvertTypeToCode(SoundTriggerComponent.eSoundType type)
	{
		switch (type)
		{
		case SoundTriggerComponent.eSoundType.SE_OK:
			return 1000;
		case SoundTriggerComponent.eSoundType.SE_CANCEL:
			return 1001;
		case SoundTriggerComponent.eSoundType.SE_PUSH:
			return 1002;
		case SoundTriggerComponent.eSoundType.SE_ITEMGET:
			return 1003;
		case SoundTriggerComponent.eSoundType.SE_EQUIP_LEVELIP:
			return 1004;
		case SoundTriggerComponent.eSoundType.SE_EQUIP_EXPGET:
			return 1005;
		// Any kind without a case maps to code 0.
		default:
			return 0;
		}
	}

	public static void PlaySound(SoundTriggerComponent.eSoundType type, eSOUNDPRIORITY priority)
	{
		G.audioManager.PlaySE(SoundTriggerComponent.ConvertTypeToCode(type), priority);
	}
}
