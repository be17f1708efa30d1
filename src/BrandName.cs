/*
 * Renders a text string as a gradient-filled bitmap and measures its width, using a font family
 * loaded lazily from embedded resources, with a system face as fallback. Family loads the face
 * once through Load and Embed, and CreateFont, Width and Wordmark all go through it, so measuring
 * and drawing use the same face. Wordmark adds each character to a path at three times the
 * requested size and advances by the same per-glyph measure plus tracking that Width sums. It then
 * fills the whole path with one horizontal gradient. Finished bitmaps go into a shared cache keyed
 * by text and size, read and written under a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
namespace DorlaNor
{
    // Paints the program's name as a wordmark filled with a horizontal blue gradient, letter by letter with a slight
    // negative tracking. The face is the embedded Montserrat; Tahoma is used when it cannot be loaded.
    public static class BrandName
    {
        /// <summary>
        /// Gradient ends: From colours the left edge of the fill rectangle and To its right edge.
        /// </summary>
        public static readonly Color From = Color.FromArgb(6, 43, 112);
        public static readonly Color To = Color.FromArgb(7, 95, 232);
        /// <summary>
        /// Multiplied by the em in pixels, so at a 54 px em each gap between glyphs shrinks by 0.81
        /// px.
        /// </summary>
        public const float Tracking = -0.015f;      // letter-spacing of -1.5% of the em
        public const float Smallest = 7f;

        /// <summary>
        /// Keyed by text plus rounded size; a hit returns the stored bitmap itself, so every caller
        /// asking for the same key shares one instance.
        /// </summary>
        static readonly Dictionary<string, Bitmap> Cache = new Dictionary<string, Bitmap>();

        // The wordmark's own face, loaded once from the embedded resources; null when none could be loaded.
        static FontFamily _family;
        /// <summary>
        /// Set before Load runs, so a failed load is never retried; once read, Family stays null
        /// for the rest of the process.
        /// </summary>
        static bool _tried;
        public static FontFamily Family
        {
            get
            {
                if (!_tried) { _tried = true; _family = Load(); }
                return _family;
            }
        }
        static FontFamily Load()
        {
            try
            {
                PrivateFontCollection fonts = new PrivateFontCollection();
                Assembly self = Assembly.GetExecutingAssembly();
                Embed(fonts, self, "DorlaNor.font.montserrat.semibold");
                Embed(fonts, self, "DorlaNor.font.montserrat.bold");
                // No families means neither resource was found or added; the caller then falls
                // back to the system face.
                if (fonts.Families.Length == 0) return null;
                // Prefers a family whose name contains the searched name, case-insensitively;
                // otherwise the first loaded family is used.
                for (int i = 0; i < fonts.Families.Length; i++)
                    if (fonts.Families[i].Name.IndexOf("Montserrat", StringComparison.OrdinalIgnoreCase) >= 0) return fonts.Families[i];
                return fonts.Families[0];
            }
            catch (Exception) { return null; }
        }
        static void Embed(PrivateFontCollection fonts, Assembly self, string name)
        {
            using (Stream s = self.GetManifestResourceStream(name))
            {
                // A missing resource is skipped without error, so Load can end up with one, both
                // or neither face.
                if (s == null) return;
                byte[] raw = new byte[s.Length];
                s.Read(raw, 0, raw.Length);
                IntPtr pointer = Marshal.AllocCoTaskMem(raw.Length);
                Marshal.Copy(raw, 0, pointer, raw.Length);      // GDI+ keeps the memory it is handed, for ever
                fonts.AddMemoryFont(pointer, raw.Length);
            }
        }
        /// <summary>
        /// True only when the embedded face loaded; false means text is drawn in the fallback face.
        /// </summary>
        public static bool Available { get { return Family != null; } }
        public static float PointSize { get { return 18; } }
        /// <summary>
        /// Returns the advance of the whole string: each glyph measured on its own plus one
        /// tracking gap between neighbours, at emPixels pixel size; empty or null text is 0 wide.
        /// </summary>
        public static float Width(string text, float emPixels)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = CreateFont(emPixels))
            {
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                float width = 0;
                for (int i = 0; i < text.Length; i++)
                    width += Measure(graphics, text[i].ToString(), font) + emPixels * Tracking;
                // Each loop pass adds one gap, so the last is taken back off: three glyphs at 54
                // px give the glyph sum minus 1.62 px.
                return width - emPixels * Tracking;
            }
        }
        public static Font FontOf(float emPixels) { return CreateFont(emPixels); }

        /// <summary>
        /// Pixel units make emPixels a pixel height whatever the device resolution; both branches
        /// are bold.
        /// </summary>
        static Font CreateFont(float emPixels)
        {
            if (Family != null) return new Font(Family, emPixels, FontStyle.Bold, GraphicsUnit.Pixel);
            return new Font("Tahoma", emPixels, FontStyle.Bold, GraphicsUnit.Pixel);
        }

        // One glyph with trailing blanks measured: GenericTypographic drops trailing spaces by default.
        static float Measure(Graphics g, string text, Font font)
        {
            using (StringFormat format = StringFormat.GenericTypographic)
            {
                // Keeps a space glyph's advance, so spaces in the name still push later letters
                // right.
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                return g.MeasureString(text, font, PointF.Empty, format).Width;
            }
        }
        public static Bitmap Wordmark(string text, float emPixels)
        {
            // Empty text becomes one space, so the bitmap, path and gradient still get a size.
            if (string.IsNullOrEmpty(text)) text = " ";
            // Size is rounded to three decimals in the key, so 12.5 and 12.5001 share one cached
            // bitmap.
            string key = text + "|" + emPixels.ToString("0.###");
            lock (Cache) { Bitmap made; if (Cache.TryGetValue(key, out made)) return made; }
            // A 12 px request draws with a 36 px font; the returned bitmap is at that larger size.
            float drawn = emPixels * 3;                 // drawn at three times the requested size
            Font font = CreateFont(drawn);
            try
            {
                float width = Width(text, drawn);
                // Line height of the drawing font plus 6% headroom, rounded up.
                int height = (int)Math.Ceiling(font.GetHeight() * 1.06f);
                // A one-pixel margin on each side: glyphs start at x = 1, and the +2 also covers
                // the right edge.
                int cx = Math.Max(1, (int)Math.Ceiling(width) + 2);
                Bitmap bitmap = new Bitmap(cx, height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    const float top = 0;
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        float left = 1, y = top;
                        for (int i = 0; i < text.Length; i++)
                        {
                            char glyph = text[i];
                            string one = glyph.ToString();
                            using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
                            {
                                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                                format.Alignment = StringAlignment.Near;
                                format.LineAlignment = StringAlignment.Near;
                                // Uses the same family, style and pixel size as the measuring
                                // font, so each glyph lands where the advance below expects it.
                                path.AddString(one, font.FontFamily, (int)FontStyle.Bold, drawn, new PointF(left, y), format);
                            }
                            // Same advance rule as Width, so the path's extent matches the
                            // measured width used for the bitmap.
                            left += Measure(g, one, font) + drawn * Tracking;
                        }
                        RectangleF bounds = path.GetBounds();
                        // One rectangle for the whole path, starting at the leftmost path point or
                        // 0 and spanning the width plus 4, at least 1 px each way, so the colour
                        // runs once across the word instead of restarting per glyph.
                        using (LinearGradientBrush brush = new LinearGradientBrush(
                            new RectangleF(Math.Min(bounds.Left, 0), 0, Math.Max(1, width + 4), Math.Max(1, height)), From, To, LinearGradientMode.Horizontal))
                            g.FillPath(brush, path);
                    }
                }
                // Stored only after drawing succeeds; two callers missing at once each draw, and
                // the later write replaces the earlier entry.
                lock (Cache) Cache[key] = bitmap;
                return bitmap;
            }
            finally { font.Dispose(); }
        }
    }
}
