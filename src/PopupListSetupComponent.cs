/*
 * Fills an NGUI popup list with strings looked up by code from G.stringsParamHolder, either from
 * the serialized codes at Start or from a list passed to SetData, and plays a push sound when the
 * selection changes while the list is open.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// つかいまわし。リストボックスにリストを詰めるゼミ。
/// </summary>
public class PopupListSetupComponent : MonoBehaviour
{
	#region SerializeField

	[SerializeField]
	private UIPopupList popupList;

	[SerializeField]
	private List<uint> stringCodes = new List<uint>();

	#endregion

	#region Trigger

	private void Start()
	{
		SetData(stringCodes);
	}

	#endregion


	public void SetData(List<uint> stringcodes)
	{
		TriLogger.Log("stringcodes: " + (stringcodes != null ? stringcodes.Count : 0));

		// On a null holder or a null or empty list it returns early, leaving the popup's current
		// items and stringCodes unchanged.
		if (G.stringsParamHolder == null ||
			stringcodes == null ||
			stringcodes.Count == 0)
		{
			return;
		}

		this.stringCodes = stringcodes;

		// 全部消す
		popupList.Clear();

		// 一個ずつ詰める
		stringcodes.ForEach(item => {
			// Each code is looked up with Param<string>(code, 1) and added in list order, so the
			// entries follow stringcodes.
			popupList.AddItem(G.stringsParamHolder.Param<string>(item, 1));
		});

		// The sound check on UIPopupList.isOpen plays it only while the list is open, not for
		// changes made from code.
		EventDelegate.Add(popupList.onChange, () => {
			if (UIPopupList.isOpen)
				{
					SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);
				}
		});
	}
}
