/*
 * Drawing surface for sheet layout. Callers measure text and line height to place content, then
 * draw aligned, optionally wrapped text, lines, filled rectangles, polygons, ellipses and
 * pictures, all positioned with float coordinates.
 */
using System.Drawing;

namespace DorlaNor
{
    public interface ISheetCanvas
    {
        SizeF Measure(string text, Font font, float layoutWidth);
        float LineHeight(Font font);
        void Text(string text, Font font, Color colour, RectangleF box, InkAlign align, bool wrap);
        void Line(Color colour, float thickness, float x1, float y1, float x2, float y2);
        void Fill(Color colour, float x, float y, float width, float height);
        void Polygon(Color colour, PointF[] points);
        void Ellipse(Color colour, float x, float y, float width, float height);
        void Picture(Image image, RectangleF box);
        void Picture(Image image, RectangleF box, int longest);
    }
}
