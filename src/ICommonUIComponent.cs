/// <summary>
/// Minimal contract for UI components that open and close without any arguments.
/// </summary>
public interface ICommonUIComponent
{
	void Open();
	void Close();
}
