using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>
    /// Page geometry, fonts and text measuring for every printed page.
    /// </summary>
    public static class Sheets
    {
        /// <summary>
        /// Every length in this class is in pixels at this resolution.
        /// </summary>
        public const float Dpi = 96f;

        /// <summary>Millimetres → device units at the printing surface's 96 dpi.</summary>
        public static float Mm(float millimetres) { return millimetres * Dpi / 25.4f; }

        //  ------------------------------------------------------- frame geometry
        //
        //  A4 page and margins.  Punch is kept as a measure, set to zero.
        public static readonly float PageW = Mm(210f);
        public static readonly float PageH = Mm(297f);
        public static readonly float MarginL = Mm(19.5f);
        public static readonly float MarginR = Mm(19.5f);
        public static readonly float Punch = Mm(0f);
        public static readonly float Top = Mm(10f);
        /// <summary>
        /// Bottom is a y position, not a margin: 1122.5 − 62.4 ≈ 1060.2 px.
        /// </summary>
        public static readonly float Bottom = PageH - Mm(16.5f);

        /// <summary>Left edge of the printable column.</summary>
        public static float Left { get { return MarginL + Punch; } }
        /// <summary>
        /// 793.7 − 73.7 − 73.7 ≈ 646.3 px while Punch is zero.
        /// </summary>
        public static float ContentWidth { get { return PageW - Left - MarginR; } }

        //  ---------------------------------------------------------- measuring
        //
        //  Text is measured in pixels on a small 96-dpi bitmap.

        private static readonly Bitmap Ruler = RulerSurface();
        /// <summary>
        /// Static initialisers run in textual order, so Ruler must be declared above RulerGraphics.
        /// Otherwise RulerGraphicsOf would read a null bitmap.
        /// </summary>
        private static readonly Graphics RulerGraphics = RulerGraphicsOf();

        private static Bitmap RulerSurface()
        {
            // The bitmap's size has no effect on measurement. Only its resolution and the graphics
            // settings matter.
            Bitmap bitmap = new Bitmap(8, 8);
            bitmap.SetResolution(Dpi, Dpi);
            return bitmap;
        }

        private static Graphics RulerGraphicsOf()
        {
            Graphics g = Graphics.FromImage(Ruler);
            g.PageUnit = GraphicsUnit.Pixel;
            // Measured widths depend on this rendering hint as well as on the font.
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            return g;
        }

        /// <summary>The pixels a string takes at 96 dpi; a blank line takes none.</summary>
        public static float Width(string text, Font font)
        {
            if (string.IsNullOrEmpty(text)) return 0f;
            // MeasureString with its default format adds a little padding to the width.
            return RulerGraphics.MeasureString(text, font).Width;
        }

        /// <summary>A point size on this 96-dpi surface: points * 96/72.</summary>
        public static float PointPixels(float points) { return points * Dpi / 72f; }

        /// <summary>The pixels one of these lines takes from top to bottom.</summary>
        public static float Height(Font font) { return font.GetHeight(RulerGraphics); }

        //  ------------------------------------------------------------- fonts

        private static string _family;

        public static string Family
        {
            get
            {
                // The chosen family is cached after the first call.
                if (_family != null) return _family;
                _family = "Tahoma";
                string[] families = new string[] { "Tahoma", "Segoe UI", "Arial" };
                for (int i = 0; i < families.Length; i++)
                {
                    try
                    {
                        // A family that is not installed throws here; a Font would quietly take another.
                        using (FontFamily probe = new FontFamily(families[i])) { }
                        _family = families[i];
                        return _family;
                    }
                    catch (Exception) { continue; }
                }
                return _family;
            }
        }

        public static Font F(float points, FontStyle style)
        {
            // Each call returns a new Font that the caller owns and must dispose. The same holds
            // for every font property below.
            return new Font(Family, points, style, GraphicsUnit.Point);
        }

        public static Font Name { get { return F(15.5f, FontStyle.Bold); } }
        public static Font Masthead { get { return F(18f, FontStyle.Bold); } }
        public static Font Address { get { return F(8.5f, FontStyle.Regular); } }
        public static Font OwnerName { get { return F(9f, FontStyle.Regular); } }
        public static Font Contact { get { return F(8.3f, FontStyle.Regular); } }
        public static Font Tagline { get { return F(7.5f, FontStyle.Bold); } }
        public static Font Title { get { return F(12.5f, FontStyle.Bold); } }
        public static Font Small { get { return F(7.5f, FontStyle.Regular); } }
        public static Font Label { get { return F(6.8f, FontStyle.Bold); } }
        public static Font Value { get { return F(8.5f, FontStyle.Regular); } }
        public static Font HeaderCell { get { return F(7.5f, FontStyle.Bold); } }
        public static Font Cell { get { return F(9f, FontStyle.Regular); } }
        public static Font CellBold { get { return F(9f, FontStyle.Bold); } }
        public static Font PanelBar { get { return F(8.2f, FontStyle.Bold); } }
        public static Font ProfileHeading { get { return F(10.5f, FontStyle.Bold); } }
        public static Font Note { get { return F(7f, FontStyle.Italic); } }
        public static Font Foot { get { return F(6.8f, FontStyle.Regular); } }
        public static Font SignatureName { get { return F(9f, FontStyle.Bold); } }

        /// <summary>
        /// Greedy word wrap to a width in pixels at 96 dpi — the unit PageW,
        /// MarginL, MarginR, etc. are already in — so a cell fills its column
        /// before it breaks.
        /// </summary>
        public static List<string> Wrap(string text, Font font, float width)
        {
            List<string> lines = new List<string>();
            if (string.IsNullOrEmpty(text)) return lines;
            // A zero or negative width, or text that already fits, returns the text as one
            // unbroken line.
            if (width <= 0f || Width(text, font) <= width) { lines.Add(text); return lines; }

            string[] words = text.Split(' ');
            string line = "";
            for (int i = 0; i < words.Length; i++)
            {
                string candidate = line.Length == 0 ? words[i] : line + " " + words[i];
                // A single word wider than the width still goes on a line by itself. It is never
                // split.
                if (Width(candidate, font) <= width || line.Length == 0)
                { line = candidate; continue; }

                lines.Add(line);
                line = words[i];
            }
            if (line.Length > 0) lines.Add(line);
            return lines;
        }
    }
}
