/// <summary>
/// Exposes, read-only, the ItemInfo that a component currently holds for its callers.
/// </summary>
public interface IItemInfomation
{
	ItemInfo currentItemInfo { get; }
}
