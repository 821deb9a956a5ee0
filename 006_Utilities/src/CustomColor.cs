/*
 * Fixed RGB colors kept as static readonly fields so every control reads the same values; Color is
 * a struct, so they cannot be const.
 */
using System.Drawing;

namespace Utilities
{
    /// <summary>
    /// The colors the custom controls share.
    /// </summary>
    public static class CustomColor
    {
        public static readonly Color BackgroundColor = Color.FromArgb(225, 225, 225);
        public static readonly Color CoolGrey210 = Color.FromArgb(210, 210, 210);
        public static readonly Color CoolGrey240 = Color.FromArgb(240, 240, 240);
        public static readonly Color LcdBlue = Color.FromArgb(0, 84, 166);
    }
}
