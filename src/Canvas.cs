/*
 * Holds plain data for PDF pages and images placed on them, and implements the sheet canvas on top
 * of a GDI+ Graphics. BmpCanvas turns every incoming font from points into pixels at 96 per inch
 * before measuring or drawing, so layout given in points maps to a fixed pixel scale whatever the
 * surface's own resolution. Each drawing call creates and disposes its own font, brush or pen.
 */
using System.Drawing;
namespace DorlaNor
{
    // One PDF page: its size in points, its content stream and the images it names.
    public class PdfPageArt
    {
        /// <summary>
        /// Page size in points; the content stream starts as an empty string and the image list as
        /// empty.
        /// </summary>
        public float WidthPt, HeightPt;
        public string Content = "";
        public System.Collections.Generic.List<PdfImageArt> Images = new System.Collections.Generic.List<PdfImageArt>();
    }

    // An image placed on a PDF page: its pixel size, its data, and its position and size in points.
    public class PdfImageArt
    {
        /// <summary>
        /// Default resource name of an image on the page.
        /// </summary>
        public string Name = "Im0";
        public int Width, Height;           // pixels
        public byte[] Data;
        public float XPt, YPt, WPt, HPt;    // points
    }

    // Draws the sheet renderers' commands onto a GDI+ surface.
    public class BmpCanvas : ISheetCanvas
    {
        readonly Graphics _g;
        public BmpCanvas(Graphics graphics) { _g = graphics; }
        /// <summary>
        /// 12 pt becomes 16 px (12 × 96 / 72); family and style are kept.
        /// </summary>
        static Font PixelFont(Font font) { return new Font(font.FontFamily, font.SizeInPoints * 96f / 72f, font.Style, GraphicsUnit.Pixel); }
        public SizeF Measure(string text, Font font, float layoutWidth)
        {
            using (Font pixel = PixelFont(font))
            {
                // Empty text measures zero wide but one line high, so blank cells still take up a
                // line.
                if (string.IsNullOrEmpty(text)) return new SizeF(0, pixel.GetHeight(_g));
                // A positive layoutWidth wraps at that width, truncated to whole pixels (100.7
                // becomes 100); zero or less measures the text on one line.
                return layoutWidth > 0 ? _g.MeasureString(text, pixel, (int)layoutWidth) : _g.MeasureString(text, pixel);
            }
        }
        public float LineHeight(Font font) { using (Font pixel = PixelFont(font)) return pixel.GetHeight(_g); }
        public void Text(string text, Font font, Color colour, RectangleF box, InkAlign align, bool wrap)
        {
            if (string.IsNullOrEmpty(text)) return;
            StringFormat format = new StringFormat();
            // Anything other than Far or Near is centred.
            format.Alignment = align == InkAlign.Far ? StringAlignment.Far : align == InkAlign.Near ? StringAlignment.Near : StringAlignment.Center;
            // Without wrap the text stays on a single line, with no trimming characters added.
            if (!wrap) { format.FormatFlags = StringFormatFlags.NoWrap; format.Trimming = StringTrimming.None; }
            using (Font pixel = PixelFont(font)) using (SolidBrush brush = new SolidBrush(colour)) _g.DrawString(text, pixel, brush, box, format);
            format.Dispose();
        }
        public void Line(Color colour, float thickness, float x1, float y1, float x2, float y2)
        {
            using (Pen pen = new Pen(colour, thickness)) _g.DrawLine(pen, x1, y1, x2, y2);
        }
        public void Fill(Color colour, float x, float y, float width, float height)
        {
            using (SolidBrush brush = new SolidBrush(colour)) _g.FillRectangle(brush, x, y, width, height);
        }
        public void Polygon(Color colour, PointF[] points)
        {
            // Fewer than three points enclose no area, so nothing is drawn.
            if (points == null || points.Length < 3) return;
            using (SolidBrush brush = new SolidBrush(colour)) _g.FillPolygon(brush, points);
        }
        public void Ellipse(Color colour, float x, float y, float width, float height)
        {
            // Zero or negative sizes are skipped rather than passed to GDI+.
            if (width <= 0 || height <= 0) return;
            using (SolidBrush brush = new SolidBrush(colour)) _g.FillEllipse(brush, x, y, width, height);
        }

        /// <summary>
        /// Stretches the image to fill the box, whatever its own aspect ratio.
        /// </summary>
        public void Picture(Image image, RectangleF box) { Picture(image, box, 220); }
        public void Picture(Image image, RectangleF box, int longest)
        {
            if (image == null) return;
            _g.DrawImage(image, box);
        }
    }
}
