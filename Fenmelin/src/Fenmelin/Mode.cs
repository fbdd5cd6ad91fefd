namespace Fenmelin
{
    /// <summary>
    /// How a recipe task starts: at once, when its start conditions are met, after its time, or
    /// whichever of the last two comes first.
    /// </summary>
    public enum Mode
    {
        IMMEDIATE,
        CONDITIONAL,
        TIMED,
        TIMED_OR_CODITIONAL
    }
}
