namespace Fenmelin.PLC
{
    /// <summary>
    /// Called once per pass of the PLC update loop, so RSLinx can be cycled between passes.
    /// </summary>
    public delegate void releaseRsLinxMutex();

    /// <summary>
    /// Called when the PLC moves to another recipe task.
    /// </summary>
    public delegate void RecipeTaskChangedHandler(short oldTaskId, short newTaskId);

    /// <summary>
    /// Called when the PLC starts or stops running a recipe.
    /// </summary>
    public delegate void RecipeRunningChangedHandler(bool isRunning);
}
