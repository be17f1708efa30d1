/*
 * Turns drawing calls for one page into PDF content-stream operators. The operators are appended
 * to a buffer that Content returns, and compressed pictures are kept in Images, where the buffer
 * refers to them by name. Callers work in canvas pixels with y growing downward. Points converts
 * pixels to points, and ToPdfY flips y because PDF measures up from the bottom. Text is measured
 * with GDI+ on a shared 96-dpi ruler and then scaled to canvas pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace DorlaNor
{
    public class PdfCanvas : ISheetCanvas
    {
        /// <summary>
        /// Scale is the canvas dpi over this value, so at 300 dpi every ruler measurement is
        /// multiplied by 3.125.
        /// </summary>
        private const float ReferenceDpi = 96f;
        private readonly float _dpi;
        private SizeF _size;
        /// <summary>
        /// When set, the next Text call that has text prints one line of page, dpi and box details,
        /// then clears the flag.
        /// </summary>
        public static bool Trace;

        private static readonly Bitmap Ruler = RulerSurface();
        /// <summary>
        /// This must stay below Ruler, because static fields initialise in textual order and
        /// RulerGraphicsOf reads Ruler.
        /// </summary>
        private static readonly Graphics RulerGraphics = RulerGraphicsOf();

        private static Bitmap RulerSurface()
        {
            var surface = new Bitmap(8, 8);
            surface.SetResolution(ReferenceDpi, ReferenceDpi);
            return surface;
        }

        private static Graphics RulerGraphicsOf()
        {
            var graphics = Graphics.FromImage(Ruler);
            graphics.PageUnit = GraphicsUnit.Pixel;
            return graphics;
        }

        private readonly StringBuilder _ops = new StringBuilder();
        public readonly List<PdfImageArt> Images = new List<PdfImageArt>();

        public PdfCanvas(SizeF pageSizePx, float dpi)
        {
            _size = pageSizePx;
            _dpi = dpi;
        }

        private float Scale { get { return _dpi / ReferenceDpi; } }

        public SizeF PageSizePx { get { return _size; } }

        /// <summary>
        /// Null or empty text gives zero width and one line's height. A layoutWidth above zero is
        /// converted to ruler pixels for GDI+ wrapping. Example: at 192 dpi Scale is 2, so a width
        /// of 400 becomes a limit of 200, and a 150 × 20 result comes back as 300 × 40.
        /// </summary>
        public SizeF Measure(string text, Font font, float layoutWidth)
        {
            var widthLimit = layoutWidth > 0 ? (int)(layoutWidth / Scale) : 0;
            SizeF raw = string.IsNullOrEmpty(text)
                ? new SizeF(0, font.GetHeight(RulerGraphics))
                : layoutWidth > 0
                    ? RulerGraphics.MeasureString(text, font, widthLimit)
                    : RulerGraphics.MeasureString(text, font);
            return new SizeF(raw.Width * Scale, raw.Height * Scale);
        }

        public float LineHeight(Font font)
        {
            return font.GetHeight(RulerGraphics) * Scale;
        }

        /// <summary>
        /// Each baseline sits the ascent share of a line below box.Y, plus one line height for
        /// every earlier line. With a line height of 20 and a share of 0.8, the third baseline is
        /// at box.Y + 56. Far and Centre alignment use each line's own measured width.
        /// </summary>
        public void Text(string text, Font font, Color colour, RectangleF box,
            InkAlign align, bool wrap)
        {
            if (string.IsNullOrEmpty(text)) return;
            if (Trace) { Trace = false; Console.WriteLine("pdf canvas " + _size.Width + "x" + _size.Height + " at " + _dpi + "dpi, first box y=" + box.Y.ToString("0.0") + " lineHeight=" + LineHeight(font).ToString("0.0")); }
            var lines = wrap ? Wrap(text, font, box.Width) : new List<string> { Fit(text, font, box.Width) };
            float lineHeight = LineHeight(font);
            float firstBaseline = lineHeight * AscentShare(font);
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                // An empty line is not drawn, but i still advances, so the lines after it keep
                // their rows.
                if (line.Length == 0) continue;
                SizeF size = Measure(line, font, 0);
                float x = box.X;
                if (align == InkAlign.Far) x = box.X + box.Width - size.Width;
                else if (align == InkAlign.Centre) x = box.X + (box.Width - size.Width) / 2f;
                float baseline = box.Y + firstBaseline + i * lineHeight;
                Write(line, font, colour, x, baseline);
            }
        }

        /// <summary>
        /// The size is font.SizeInPoints unchanged, since PDF text sizes are already in points.
        /// </summary>
        private void Write(string line, Font font, Color colour, float x, float baseline)
        {
            var name = PdfFont(font);
            _ops.Append("BT /").Append(name).Append(' ')
                .Append(Number(font.SizeInPoints)).Append(" Tf ")
                .Append(Rgb(colour)).Append(" rg ")
                .Append(Points(x)).Append(' ').Append(Points(ToPdfY(baseline))).Append(" Td (")
                .Append(Escape(line)).Append(") Tj ET\n");
        }

        public void Line(Color colour, float thickness, float x1, float y1, float x2, float y2)
        {
            // A thickness below 0.4 canvas pixels, including zero, is drawn at 0.4.
            _ops.Append(Rgb(colour)).Append(" RG ")
                .Append(Points(Math.Max(0.4f, thickness))).Append(" w ")
                .Append(Points(x1)).Append(' ').Append(Points(ToPdfY(y1))).Append(" m ")
                .Append(Points(x2)).Append(' ').Append(Points(ToPdfY(y2))).Append(" l S\n");
        }

        public void Fill(Color colour, float x, float y, float width, float height)
        {
            // The re operator takes the lower-left corner, so the bottom edge y + height is the
            // one flipped; width and height only change units.
            _ops.Append(Rgb(colour)).Append(" rg ")
                .Append(Points(x)).Append(' ').Append(Points(ToPdfY(y + height))).Append(' ')
                .Append(Points(width)).Append(' ').Append(Points(height)).Append(" re f\n");
        }

        public void Polygon(Color colour, PointF[] points)
        {
            // Null, or fewer than three points, draws nothing; h closes the path back to the first
            // point before f fills it.
            if (points == null || points.Length < 3) return;
            _ops.Append(Rgb(colour)).Append(" rg ");
            _ops.Append(Points(points[0].X)).Append(' ').Append(Points(ToPdfY(points[0].Y))).Append(" m ");
            for (int i = 1; i < points.Length; i++)
                _ops.Append(Points(points[i].X)).Append(' ').Append(Points(ToPdfY(points[i].Y))).Append(" l ");
            _ops.Append("h f\n");
        }

        public void Ellipse(Color colour, float x, float y, float width, float height)
        {
            // Draws the ellipse as four cubic Bézier quarters, starting at its leftmost point.
            // 0.5523 is the usual control-point factor for approximating a quarter ellipse with
            // one curve. A zero or negative size draws nothing.
            if (width <= 0 || height <= 0) return;
            float rx = width / 2f, ry = height / 2f, cx = x + rx, cy = y + ry;
            float kx = rx * 0.5523f, ky = ry * 0.5523f;
            _ops.Append(Rgb(colour)).Append(" rg ");
            _ops.Append(Points(cx - rx)).Append(' ').Append(Points(ToPdfY(cy))).Append(" m ");
            Curve(cx - rx, cy + ky, cx - kx, cy + ry, cx, cy + ry);
            Curve(cx + kx, cy + ry, cx + rx, cy + ky, cx + rx, cy);
            Curve(cx + rx, cy - ky, cx + kx, cy - ry, cx, cy - ry);
            Curve(cx - kx, cy - ry, cx - rx, cy - ky, cx - rx, cy);
            _ops.Append("h f\n");
        }

        private void Curve(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            _ops.Append(Points(x1)).Append(' ').Append(Points(ToPdfY(y1))).Append(' ')
                .Append(Points(x2)).Append(' ').Append(Points(ToPdfY(y2))).Append(' ')
                .Append(Points(x3)).Append(' ').Append(Points(ToPdfY(y3))).Append(" c ");
        }

        public void Picture(Image image, RectangleF box)
        {
            Picture(image, box, 220);
        }

        /// <summary>
        /// A bitmap larger than longest on either side is shrunk with its aspect ratio kept. For
        /// example, 880 × 440 with longest 220 gives a scale of 0.25 and a 220 × 110 result. The
        /// picture is then placed in points, added to Images and drawn by name.
        /// </summary>
        public void Picture(Image image, RectangleF box, int longest)
        {
            if (image == null) return;
            var bitmap = image as Bitmap ?? new Bitmap(image);
            if (bitmap.Width > longest || bitmap.Height > longest)
            {
                float scale = Math.Min(longest / (float)bitmap.Width, longest / (float)bitmap.Height);
                var resized = new Bitmap(Math.Max(1, (int)(bitmap.Width * scale)),
                    Math.Max(1, (int)(bitmap.Height * scale)));
                using (var g = Graphics.FromImage(resized))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(bitmap, 0, 0, resized.Width, resized.Height);
                }
                // A copy made here is let go of; the caller's own picture stays theirs.
                if (bitmap != image) bitmap.Dispose();
                bitmap = resized;
            }
            var art = new PdfImageArt
            {
                Name = "Im" + Images.Count,
                Width = bitmap.Width,
                Height = bitmap.Height,
                Data = PdfWriter.RgbZlib(bitmap),
                XPt = box.X * 72f / _dpi,
                YPt = (_size.Height - box.Bottom) * 72f / _dpi,
                WPt = box.Width * 72f / _dpi,
                HPt = box.Height * 72f / _dpi,
            };
            Images.Add(art);
            // The pixels are in Data by now, so a bitmap made here can be freed.
            if (bitmap != image) bitmap.Dispose();
            // The cm matrix maps the image's unit square onto the box, and q and Q keep that
            // transform from reaching later operators.
            _ops.Append("q ")
                .Append(art.WPt.ToString("0.###", CultureInfo.InvariantCulture)).Append(" 0 0 ")
                .Append(art.HPt.ToString("0.###", CultureInfo.InvariantCulture)).Append(' ')
                .Append(art.XPt.ToString("0.###", CultureInfo.InvariantCulture)).Append(' ')
                .Append(art.YPt.ToString("0.###", CultureInfo.InvariantCulture)).Append(" cm /")
                .Append(art.Name).Append(" Do Q\n");
        }

        public string Content()
        {
            return _ops.ToString();
        }

        /// <summary>
        /// Greedy wrap on single spaces, in which a word wider than width still gets a line of its
        /// own, uncut. Text that already fits, or a width of zero or less, stays as one line.
        /// </summary>
        private List<string> Wrap(string text, Font font, float width)
        {
            var lines = new List<string>();
            if (width <= 0 || Measure(text, font, 0).Width <= width) { lines.Add(text); return lines; }
            var words = text.Split(' ');
            var current = new StringBuilder();
            for (int i = 0; i < words.Length; i++)
            {
                var candidate = current.Length == 0 ? words[i] : current + " " + words[i];
                if (Measure(candidate, font, 0).Width <= width || current.Length == 0)
                { current.Length = 0; current.Append(candidate); }
                else { lines.Add(current.ToString()); current.Length = 0; current.Append(words[i]); }
            }
            if (current.Length > 0) lines.Add(current.ToString());
            return lines;
        }

        /// <summary>
        /// Cell ascent over line spacing, plus 0.06, capped at 1. For example, ascent 1854, em 2048
        /// and spacing 2355 give about 0.787 + 0.06 = 0.847. An em height of zero or less gives
        /// 0.9.
        /// </summary>
        private static float AscentShare(Font font)
        {
            FontFamily family = font.FontFamily;
            FontStyle style = font.Style;
            float ascent = family.GetCellAscent(style);
            float em = family.GetEmHeight(style);
            if (em <= 0) return 0.9f;
            float leading = family.GetLineSpacing(style) / em;
            return Math.Min(1f, ascent / em / leading + 0.06f);
        }

        /// <summary>
        /// Cuts characters from the end until the text plus "..." fits, but keeps at least one
        /// character, so a very narrow box can still overflow.
        /// </summary>
        private string Fit(string text, Font font, float width)
        {
            if (width <= 0 || Measure(text, font, 0).Width <= width) return text;
            var value = text;
            while (value.Length > 1 && Measure(value + "...", font, 0).Width > width)
                value = value.Substring(0, value.Length - 1);
            return value + "...";
        }

        private float ToPdfY(float y) { return _size.Height - y; }

        private static string Number(float value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts canvas pixels to points: at 300 dpi, 300 pixels become 72.
        /// </summary>
        private string Points(float px)
        {
            return (px * 72f / _dpi).ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps each channel to PDF's 0 to 1 range and drops alpha, so 255, 128, 0 gives "1 0.502
        /// 0".
        /// </summary>
        private static string Rgb(Color colour)
        {
            return (colour.R / 255f).ToString("0.###", CultureInfo.InvariantCulture) + " " +
                (colour.G / 255f).ToString("0.###", CultureInfo.InvariantCulture) + " " +
                (colour.B / 255f).ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// F1 to F4 match the Helvetica regular, bold, oblique and bold-oblique fonts that
        /// PdfWriter declares; underline and strikeout are ignored.
        /// </summary>
        private static string PdfFont(Font font)
        {
            bool bold = (font.Style & FontStyle.Bold) != 0;
            bool italic = (font.Style & FontStyle.Italic) != 0;
            if (bold && italic) return "F4";
            if (bold) return "F2";
            if (italic) return "F3";
            return "F1";
        }

        /// <summary>
        /// Builds a PDF literal string. The listed typographic marks become octal escapes of their
        /// WinAnsiEncoding codes, and the rupee sign becomes "Rs.". Parentheses and backslash are
        /// escaped, and any other character below 32 or above 255 becomes '?'.
        /// </summary>
        private static string Escape(string text)
        {
            var value = new StringBuilder(text.Length + 8);
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                switch (ch)
                {
                    case '•': value.Append("\\225"); continue;
                    case '–': value.Append("\\226"); continue;
                    case '—': value.Append("\\227"); continue;
                    case '‘': value.Append("\\221"); continue;
                    case '’': value.Append("\\222"); continue;
                    case '“': value.Append("\\223"); continue;
                    case '”': value.Append("\\224"); continue;
                    case '…': value.Append("\\205"); continue;
                    case '₹': value.Append("Rs."); continue;
                }
                if (ch == '(' || ch == ')' || ch == '\\') value.Append('\\').Append(ch);
                else if (ch < 32 || ch > 255) value.Append('?');
                else value.Append(ch);
            }
            return value.ToString();
        }
    }
}
