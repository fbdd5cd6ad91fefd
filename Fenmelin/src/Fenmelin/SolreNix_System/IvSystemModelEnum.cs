namespace Fenmelin.SolreNix_System
{
    /// <summary>
    /// IV tester models, as SolreNix.ParseIvSystemModel reads them from systems.xml.
    /// </summary>
    public enum IvSystemModelEnum
    {
        Iv100,
        Iv101,
        Iv121,
        Iv201,
        Iv302
    }
}
