namespace Fenmelin
{
    /// <summary>
    /// Recipe status as the chamber reports it to the user interface.
    /// </summary>
    public enum Status
    {
        Ready,
        Loaded,
        WaitOnStartConditions,
        StartConditionsCompleted,
        Running,
        Pause,
        Completed,
        Aborted,
        Error
    }
}
