/// <summary>
/// Contract for a jewel enhancement screen that takes a JewelEnhanceTaskModel in Initialize and
/// offers open, close, cleanup and back actions.
/// </summary>
public interface IJewelEnhancementUIController
{
	void Initialize ( JewelEnhanceTaskModel model );

	void Open ();

	void Close ();

	void Cleanup ();

	void Back ();
}
