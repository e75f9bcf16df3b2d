namespace SRDebugger
{
    /// <summary>
    /// Raised with the new visible state when the overlay opens or closes.
    /// </summary>
    public delegate void VisibilityChangedDelegate(bool isVisible);

    /// <summary>
    ///     Called when the input task is complete
    /// </summary>
    /// <param name="success">If true the task has completed successfully</param>
    public delegate void ActionCompleteCallback(bool success);
}
