/*
 * This error dialog, when removed, destroys its object and then calls LoadTaskManager.GotoTitle.
 */
using LANRIVEX;
using UnityEngine;

public class FatalErrorDialogComponent : ErrorDialogComponent
{
	public FatalErrorDialogComponent()
	{
	}

	public override void RemoveDialog()
	{
		NGUITools.Destroy(base.gameObject);
		LoadTaskManager.GotoTitle();
	}
}
