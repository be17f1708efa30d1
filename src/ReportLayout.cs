/*
 * Describes a report page as a list of simple drawing instructions, then plays them onto a canvas.
 * Op records one instruction, built through its static factory methods, and each kind fills only
 * the fields it needs. OpPainter walks the list in order and hands each Op to the matching
 * ISheetCanvas call, so later items reach the canvas after earlier ones. InfoRow and ReportRow are
 * plain holders for the label/value pairs and results-table rows that the layout is built from.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DorlaNor {
    /// <summary>
    /// A single drawing instruction.
    /// </summary>
    public class Op {
        public OpKind Kind;
        /// <summary>
        /// Only a polygon reads Path; for every other kind it stays null.
        /// </summary>
        public PointF[] Path;                 // for Polygon

        // Text
        public string Text = "";
        public Font Font;
        public Color Colour;
        public TextAlign Align;
        public RectangleF Box;

        // Rule
        public float Thickness;
        public Image Image;                   // for Picture
        /// <summary>
        /// Defaults to 220, the same value the short PictureOp overload passes.
        /// </summary>
        public int MaxPixels = 220;

        public static Op TextOp(string text, Font font, Color colour, float x, float y, float width, TextAlign align) {
            // The box is exactly one line high, taken from the font's line height, so the font
            // must not be null.
            return new Op { Kind = OpKind.Text, Text = text, Font = font, Colour = colour,
                Box = new RectangleF(x, y, width, font.GetHeight()), Align = align };
        }
        public static Op RuleOp(Color colour, float thickness, float x1, float y1, float x2, float y2) {
            Op o = new Op();
            // The box runs from (x1, y1) to (x2, y2). Setting Width and Height lets the painter
            // recover both ends through Left, Top, Right and Bottom; the stroke width is kept
            // separately in Thickness.
            o.Kind = OpKind.Rule; o.Colour = colour; o.Box = new RectangleF(x1, y1, x2 - x1, thickness);
            o.Box.Height = y2 - y1; o.Box.Width = x2 - x1;
            o.Font = null; o.Text = ""; o.Thickness = thickness;
            return o;
        }
        public static Op BandOp(Color fill, float x, float y, float width, float height) {
            return new Op { Kind = OpKind.Band, Colour = fill, Box = new RectangleF(x, y, width, height) };
        }
        public static Op PictureOp(Image image, float x, float y, float width, float height) {
            return PictureOp(image, x, y, width, height, 220);
        }
        public static Op PictureOp(Image image, float x, float y, float width, float height, int maxPixels) {
            return new Op { Kind = OpKind.Picture, Box = new RectangleF(x, y, width, height), Image = image, MaxPixels = maxPixels };
        }
        public static Op PolygonOp(Color fill, PointF[] points) {
            return new Op { Kind = OpKind.Polygon, Colour = fill, Path = points };
        }
        public static Op EllipseOp(Color fill, float x, float y, float width, float height) {
            return new Op { Kind = OpKind.Ellipse, Colour = fill, Box = new RectangleF(x, y, width, height) };
        }
    }

    /// <summary>Hands each drawing instruction in a list to a canvas.</summary>
    public class OpPainter {
        readonly ISheetCanvas _canvas;

        public OpPainter(ISheetCanvas canvas) { _canvas = canvas; }

        public void Paint(List<Op> ops) {
            // A kind with no case in the switch is skipped, and the list order is the drawing
            // order.
            for (int i = 0; i < ops.Count; i++) {
                Op op = ops[i];
                switch (op.Kind) {
                    case OpKind.Text:
                        _canvas.Text(op.Text, op.Font, op.Colour, op.Box, ToInk(op.Align), false);
                        break;
                    case OpKind.Rule:
                        _canvas.Line(op.Colour, op.Thickness, op.Box.Left, op.Box.Top, op.Box.Right, op.Box.Bottom);
                        break;
                    case OpKind.Band:
                        _canvas.Fill(op.Colour, op.Box.X, op.Box.Y, op.Box.Width, op.Box.Height);
                        break;
                    case OpKind.Picture:
                        _canvas.Picture(op.Image, op.Box, op.MaxPixels);
                        break;
                    case OpKind.Polygon:
                        _canvas.Polygon(op.Colour, op.Path);
                        break;
                    case OpKind.Ellipse:
                        _canvas.Ellipse(op.Colour, op.Box.X, op.Box.Y, op.Box.Width, op.Box.Height);
                        break;
                }
            }
        }

        static InkAlign ToInk(TextAlign align) {
            // Center maps to Centre and End to Far; every other value maps to Near.
            if (align == TextAlign.Center) return InkAlign.Centre;
            if (align == TextAlign.End) return InkAlign.Far;
            return InkAlign.Near;
        }
    }

    /// <summary>A label and its value.</summary>
    public class InfoRow {
        public string Label = "";
        public string Value = "";

        public InfoRow() { }
        public InfoRow(string label, string value) { Label = label; Value = value; }
    }

    /// <summary>One row of the results table.</summary>
    public class ReportRow {
        public bool IsPanelHeader;
        public bool IsGroupHeader;
        public ResultFlag Flag;
        /// <summary>
        /// Starts as an empty array, so code reading the cells never meets null.
        /// </summary>
        public string[] Cells = new string[0];
        public List<string> Notes = new List<string>();
        /// <summary>
        /// Holds cell indexes into Cells.
        /// </summary>
        public List<int> BoldCells = new List<int>();
    }
}
