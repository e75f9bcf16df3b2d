/*
 * Gates a gacha draw behind a confirmation dialog and a check of the player's state.
 * StartTransition stores the data, draw count and both callbacks, then shows a back/OK dialog:
 * back runs the cancel callback and OK runs CheckUserStatus. That check stops on a full item
 * inventory or a consume item shortage, and otherwise calls the start callback.
 */
using System;
using LANRIVEX.Task;
using LANRIVEX.Controller;

/// <summary>
/// ガチャ演出判定遷移.
/// ガチャ演出に遷移しての良いかを判定する
/// </summary>
public class GachaDrawingCheckTransition
{
	/// <summary>
	/// Filled by StartTransition and read later by CheckUserStatus, which runs from the OK button
	/// after StartTransition has returned.
	/// </summary>
	private Action OnGachaStart;
	private Action OnGachaCancel;
	private GachaData info;
	private byte drawCount;

	public GachaDrawingCheckTransition()
	{

	}

	public void StartTransition(GachaData info, byte drawCount, Action gachaStart, Action gachaCancel )
	{
		this.info = info;
		this.OnGachaStart = gachaStart;
		this.OnGachaCancel = gachaCancel;
		this.drawCount = drawCount;

		CommonUITask.ShowBackOkDialog(GetDrawingConfirmMessage(info, drawCount ),this.OnGachaCancel, this.CheckUserStatus);
	}

	private void CheckUserStatus()
	{
		if (G.ItemInventory.IsItemOverflow())
		{
			// The overflow path calls neither callback.
			CommonUITask.ShowItemOverflowDialog(G.taskScheduler.GetTask(LANRIVEX.Task.TaskType.GachaTask), null);
			return;
		}

		// The item held must cover the per-draw count times drawCount. For example, a count of 5
		// with drawCount 10 needs 50, so 49 shows a shortage dialog.
		if (this.info.ConsumeItemAvailability < info.Master.ConsumeItem.Count * drawCount)
		{
			if (!this.info.Master.ConsumeItem.IsStackedItem)
			{
				// A non-stacked consume item ends the check silently, without calling either
				// callback.
				TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
				return ;
			}

			if (this.info.Master.ConsumeItem.Id == EtcItemData.Stone.IdForFree)
			{
				CommonUITask.ShowStoneShortDialog(GetStoneShortMessage(), OnGachaCancel);
			}
			else
			{
				G.ShowCommonDialogMessage(GetMonolithShortMessage(), OnGachaCancel);
			}
			return;
		}

		this.OnGachaStart();
	}


	private string GetDrawingConfirmMessage(GachaData info, byte drawCount)
	{
		if (!info.Master.ConsumeItem.IsStackedItem)
		{
			TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
			return string.Empty;
		}
		EtcItemData itemData = EtcItemData.Get((uint)info.Master.ConsumeItem.Id);

		string msg = string.Empty;

		if (EtcItemData.IsStoneType((uint)info.Master.ConsumeItem.Id) || EtcItemData.IsTicketType((uint)info.Master.ConsumeItem.Id))
		{
			// Stone and ticket messages pass only the per-draw count. The other branch multiplies
			// it, so a count of 3 with drawCount 4 passes 12 and 4.
			if (info.Master.ViewType != Constants.GACHA_VIEW_TYPE_MULTIPLE10)
			{
				msg = LANRIVEX.Tables.String.Format(95566, itemData.name_str_id, info.Master.ConsumeItem.Count);
			}
			else
			{
				msg = LANRIVEX.Tables.String.Format(95565, itemData.name_str_id, info.Master.ConsumeItem.Count);
			}
		}
		else
		{
			msg = LANRIVEX.Tables.String.Format(95562, itemData.name_str_id, info.Master.ConsumeItem.Count * drawCount, drawCount);
		}

		return msg;
	}

	private string GetMonolithShortMessage()
	{
		return G.stringsParamHolder.Param<string>(95560, 1);
	}

	private string GetStoneShortMessage()
	{
		return G.stringsParamHolder.Param<string>(95559, 1);
	}
}
