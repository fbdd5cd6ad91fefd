namespace Fenmelin
{
    /// <summary>
    /// The chamber models, by the archetype number that systems.xml gives. Null, -1, is a missing
    /// attribute or an unlisted number (a standalone IV system); VirtualSn1004 is 0.
    /// </summary>
    public enum ChamberArchetypeEnum
    {
        Null = -1,
        VirtualSn1004 = 0,
        Sn1004 = 1004,
        Sn1048 = 1048,
        Sn1049 = 1049,
        Sn1050 = 1050,
        Sn1052 = 1052,
        Sn1053 = 1053
    }
}
