/*
 * Holds the fixed set of colours the report layout draws with, as shared read-only fields. Each is
 * built once, on first use of the class, from red, green and blue components with full opacity,
 * except White, which is the framework's named colour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DorlaNor {
    /// <summary>
    /// Colours used for laying out the report.
    /// </summary>
    public static class Palette {
        public static readonly Color Navy       = Color.FromArgb(25, 68, 139);
        public static readonly Color Ink		= Color.FromArgb(14, 26, 80);
        public static readonly Color Royal      = Color.FromArgb(43, 101, 162);
        public static readonly Color RoyalDeep  = Color.FromArgb(9, 98, 162);
        public static readonly Color Cyan       = Color.FromArgb(1, 192, 211);
        public static readonly Color Pale       = Color.FromArgb(217, 240, 253);
        public static readonly Color PaleSoft   = Color.FromArgb(240, 244, 250);
        public static readonly Color RemarksFill= Color.FromArgb(229, 235, 254);
        public static readonly Color Grid       = Color.FromArgb(223, 227, 240);
        public static readonly Color Text       = Color.FromArgb(16, 24, 40);
        public static readonly Color Muted      = Color.FromArgb(122, 148, 169);
        public static readonly Color Slate      = Color.FromArgb(83, 100, 122);
        public static readonly Color White      = Color.White;
        /// <summary>
        /// Changing a value here changes every report laid out afterwards, since callers read these
        /// fields rather than keeping their own copies.
        /// </summary>
        public static readonly Color FlagRed    = Color.FromArgb(244, 4, 4);
    }
}
