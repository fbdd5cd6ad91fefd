namespace Fenmelin
{
    /// <summary>
    /// The kind of controller behind a chamber. Beckhoff is the value a chamber keeps when its
    /// archetype sets none.
    /// </summary>
    public enum PlcType
    {
        Beckhoff,
        AllenBradley,
        SimulatedAllenBradley,
        Virtual
    }
}
