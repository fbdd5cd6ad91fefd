namespace Fenmelin
{
    /// <summary>
    /// The UV band an intensity sensor reports; getIntensity reads 1 as UVB and 2 as UVAB.
    /// </summary>
    public enum AbsorptionProfile
    {
        UV_B = 1,
        UV_AB = 2
    }
}
