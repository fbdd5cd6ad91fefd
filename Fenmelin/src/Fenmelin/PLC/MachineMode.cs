namespace Fenmelin.PLC
{
    /// <summary>
    /// The machine mode word of the chamber PLC.
    /// </summary>
    public enum MachineMode
    {
    }
}
