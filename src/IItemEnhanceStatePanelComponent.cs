using System.Collections.Generic;

/// <summary>
/// Ids are 64-bit; Open takes one base item and a list of materials.
/// </summary>
public interface IItemEnhanceStatePanelComponent
{
	/// <summary>
	/// 比較表示を開く
	/// </summary>
	/// <param name="baseItemId">Base item identifier.</param>
	/// <param name="materialIds">Material identifiers.</param>
	void Open ( ulong baseItemId, List<ulong> materialIds );

	/// <summary>
	/// 比較表示を閉じる
	/// </summary>
	void Close();
}
