/*
 * Supplies the named images as 16-by-16 bitmaps: plain ones for most names, and squares filled
 * with one colour for the three lights. Every property read builds a new Bitmap, so two reads
 * never return the same object, and each caller owns what it receives and may dispose it.
 */
using System.Drawing;

namespace Fenmelin.Properties
{
    /// <summary>
    /// The images the code names. The original pictures are not in the repository, so each one is a
    /// blank placeholder of icon size; the status lights are plain squares of their colour.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// new Bitmap(16, 16) uses the 32-bit ARGB format, whose pixels start fully transparent.
        /// </summary>
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        private static Bitmap Light(Color color)
        {
            Bitmap light = Blank();
            // Clear fills every pixel with the colour, and the Graphics is released before the
            // bitmap is returned.
            using (Graphics g = Graphics.FromImage(light))
                g.Clear(color);
            return light;
        }

        internal static Bitmap BlueArrow { get { return Blank(); } }
        internal static Bitmap bluecheck { get { return Blank(); } }
        internal static Bitmap calendar { get { return Blank(); } }
        internal static Bitmap CheckedBox { get { return Blank(); } }
        internal static Bitmap Clipboard { get { return Blank(); } }
        internal static Bitmap documents { get { return Blank(); } }
        internal static Bitmap FENMELIN_Gradient_1_Color_RGB { get { return Blank(); } }
        internal static Bitmap forward { get { return Blank(); } }
        internal static Bitmap GreenLight { get { return Light(Color.LimeGreen); } }
        internal static Bitmap NoLight { get { return Blank(); } }
        internal static Bitmap notepad { get { return Blank(); } }
        internal static Bitmap pause { get { return Blank(); } }
        internal static Bitmap RedLight { get { return Light(Color.Red); } }
        internal static Bitmap stop { get { return Blank(); } }
        internal static Bitmap StopSign { get { return Blank(); } }
        internal static Bitmap Sunrise { get { return Blank(); } }
        internal static Bitmap UncheckedBox { get { return Blank(); } }
        internal static Bitmap YellowLight { get { return Light(Color.Gold); } }
    }
}
