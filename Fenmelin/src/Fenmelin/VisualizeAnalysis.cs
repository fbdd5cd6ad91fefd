using Fenmelin.Database;
using SolreNix.SystemB;

namespace Fenmelin
{
    /// <summary>
    /// Called when the analysis of an IV curve or tracking set has been stored, so a view can show it.
    /// </summary>
    public delegate void VisualizeAnalysis(BaseDb dl, SystemCommand command, int oneBasedChannel, int analysisId);
}
