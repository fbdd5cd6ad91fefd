namespace Fenmelin.UI
{
    /// <summary>
    /// Where TextAndImageColumn draws its image in a cell.
    /// </summary>
    public enum Imagelocation
    {
        Top,
        Left,
        Right,
        Bottom
    }
}
