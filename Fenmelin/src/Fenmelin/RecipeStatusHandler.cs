using System;

namespace Fenmelin
{
    /// <summary>
    /// Raised by Chamber.RecipeChange when the task or the status of its recipe changes.
    /// </summary>
    public delegate void RecipeStatusHandler(Chamber chamber, int taskNumber, Status currentStatus, TimeSpan? runningTime);
}
