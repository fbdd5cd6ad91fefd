namespace Fenmelin
{
    /// <summary>
    /// The chamber models, by the archetype number that systems.xml gives. Null is an unlisted
    /// number (a standalone IV system); -1 stands for a missing attribute.
    /// </summary>
    public enum ChamberArchetypeEnum
    {
        Null = 0,
        VirtualSn1004 = 1,
        Sn1004 = 1004,
        Sn1048 = 1048,
        Sn1049 = 1049,
        Sn1050 = 1050,
        Sn1052 = 1052,
        Sn1053 = 1053
    }
}
