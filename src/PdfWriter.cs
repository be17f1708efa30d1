/*
 * Writes PDF 1.4 files by hand: catalog, page tree, per-page objects, a cross-reference table of
 * byte offsets and a trailer. Everything is built in memory and written to path in one call. The
 * first Write takes vector pages with their pictures and the four Helvetica faces, and the second
 * stretches each bitmap over an A4 page. Each offset is taken just before its object is written,
 * because the xref table must point at that object's start. Streams are compressed by Zlib, which
 * wraps raw DeflateStream output in the zlib header and Adler-32 trailer that FlateDecode expects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace DorlaNor
{
    public static class PdfWriter
    {
        // An A4 page, in points.
        private const float PageWidthPt = 595.276f;
        private const float PageHeightPt = 841.890f;

        /// <summary>
        /// Object numbers are fixed first: 1 for the catalog, 2 for the page tree and 3 to 6 for
        /// the fonts. Then each page gets its page object, its content stream and one object per
        /// picture. Example: two pages, the first with one picture, give 7, 8, 9 and then 10, 11,
        /// so last is 11. Null or empty input throws.
        /// </summary>
        public static void Write(List<PdfPageArt> pages, string path)
        {
            if (pages == null || pages.Count == 0)
                throw new InvalidOperationException("There is nothing to put in the file.");
            int last = 6;
            for (int i = 0; i < pages.Count; i++) last += 2 + pages[i].Images.Count;
            // Indexed by object number; slot 0 stays unused because object 0 is the free-list head
            // in the xref.
            var offsets = new long[last + 1];
            var pagePos = new int[pages.Count];
            var contentPos = new int[pages.Count];
            var imagePos = new int[pages.Count][];
            int next = 7;
            for (int p = 0; p < pages.Count; p++)
            {
                pagePos[p] = next++;
                contentPos[p] = next++;
                imagePos[p] = new int[pages[p].Images.Count];
                for (int i = 0; i < pages[p].Images.Count; i++) imagePos[p][i] = next++;
            }

            using (var output = new MemoryStream())
            {
                WriteAscii(output, "%PDF-1.4\n");
                // A comment of bytes above 127, kept as single bytes by code page 1252, marks the
                // file as binary.
                WriteAscii(output, "%âãÏÓ\n");
                offsets[1] = output.Position;
                WriteAscii(output, "1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
                var kids = new StringBuilder();
                for (int p = 0; p < pages.Count; p++)
                    kids.Append(pagePos[p].ToString(CultureInfo.InvariantCulture)).Append(" 0 R ");
                offsets[2] = output.Position;
                WriteAscii(output, "2 0 obj\n<< /Type /Pages /Kids [" + kids.ToString().Trim() +
                    "] /Count " + pages.Count.ToString(CultureInfo.InvariantCulture) + " >>\nendobj\n");
                // Objects 3 to 6 become F1 to F4 on every page, in the same order
                // PdfCanvas.PdfFont uses.
                var faceNames = new[] { "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique" };
                for (int i = 0; i < faceNames.Length; i++)
                {
                    offsets[3 + i] = output.Position;
                    WriteAscii(output, (3 + i).ToString(CultureInfo.InvariantCulture) +
                        " 0 obj\n<< /Type /Font /Subtype /Type1 /BaseFont /" + faceNames[i] +
                        " /Encoding /WinAnsiEncoding >>\nendobj\n");
                }

                for (int p = 0; p < pages.Count; p++)
                {
                    var page = pages[p];
                    var resources = new StringBuilder();
                    // A page without pictures gets no XObject entry; otherwise each name maps to
                    // its object number.
                    if (page.Images.Count > 0)
                    {
                        resources.Append(" /XObject << ");
                        for (int i = 0; i < page.Images.Count; i++)
                            resources.Append('/').Append(page.Images[i].Name).Append(' ')
                                .Append(imagePos[p][i].ToString(CultureInfo.InvariantCulture)).Append(" 0 R ");
                        resources.Append(">>");
                    }
                    offsets[pagePos[p]] = output.Position;
                    WriteAscii(output, pagePos[p].ToString(CultureInfo.InvariantCulture) +
                        " 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Number(page.WidthPt) + " " +
                        Number(page.HeightPt) + "] /Resources << /Font << /F1 3 0 R /F2 4 0 R /F3 5 0 R /F4 6 0 R >>" +
                        resources.ToString() + " >> /Contents " + contentPos[p].ToString(CultureInfo.InvariantCulture) +
                        " 0 R >>\nendobj\n");

                    // Code page 1252 matches the fonts' WinAnsiEncoding, which PdfCanvas.Escape
                    // targets, and /Length is the compressed size.
                    var text = Zlib(Encoding.GetEncoding(1252).GetBytes(page.Content));
                    offsets[contentPos[p]] = output.Position;
                    WriteAscii(output, contentPos[p].ToString(CultureInfo.InvariantCulture) + " 0 obj\n<< /Length " +
                        text.Length.ToString(CultureInfo.InvariantCulture) + " /Filter /FlateDecode >>\nstream\n");
                    output.Write(text, 0, text.Length);
                    WriteAscii(output, "\nendstream\nendobj\n");

                    for (int i = 0; i < page.Images.Count; i++)
                    {
                        var image = page.Images[i];
                        offsets[imagePos[p][i]] = output.Position;
                        // Data already holds zlib RGB from RgbZlib with no row filter bytes, so no
                        // DecodeParms are given.
                        WriteAscii(output, imagePos[p][i].ToString(CultureInfo.InvariantCulture) +
                            " 0 obj\n<< /Type /XObject /Subtype /Image /Width " +
                            image.Width.ToString(CultureInfo.InvariantCulture) + " /Height " +
                            image.Height.ToString(CultureInfo.InvariantCulture) +
                            " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length " +
                            image.Data.Length.ToString(CultureInfo.InvariantCulture) +
                            " /Filter /FlateDecode >>\nstream\n");
                        output.Write(image.Data, 0, image.Data.Length);
                        WriteAscii(output, "\nendstream\nendobj\n");
                    }
                }

                long startXref = output.Position;
                // One subsection from 0 covers all objects. Each entry is exactly 20 bytes: a
                // ten-digit offset, a five-digit generation, a type letter, a space and a newline.
                // Entry 0 heads the free list.
                WriteAscii(output, "xref\n0 " + (last + 1).ToString(CultureInfo.InvariantCulture) + "\n");
                WriteAscii(output, "0000000000 65535 f \n");
                for (int i = 1; i <= last; i++)
                    WriteAscii(output, offsets[i].ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
                WriteAscii(output, "trailer\n<< /Size " + (last + 1).ToString(CultureInfo.InvariantCulture) +
                    " /Root 1 0 R >>\nstartxref\n" + startXref.ToString(CultureInfo.InvariantCulture) + "\n%%EOF\n");
                // Nothing reaches path until the file is complete, so an earlier failure leaves it
                // untouched.
                File.WriteAllBytes(path, output.ToArray());
            }
        }

        /// <summary>
        /// Each bitmap uses three objects after the catalog and page tree: the page at 3 + 3p, its
        /// image next and its content after that. Two bitmaps give 3, 4, 5 and 6, 7, 8, so last is
        /// 8. Null or empty input throws.
        /// </summary>
        public static void Write(List<Bitmap> pages, string path)
        {
            if (pages == null || pages.Count == 0) throw new InvalidOperationException("There is nothing to put in the file.");
            int last = 2 + pages.Count * 3;
            var offsets = new long[last + 1];
            var pixels = new List<byte[]>();
            // All pages are compressed before writing starts, so each stream's /Length is known
            // when its dictionary is written.
            for (int p = 0; p < pages.Count; p++) pixels.Add(Lossless(pages[p]));
            using (var output = new MemoryStream())
            {
                WriteAscii(output, "%PDF-1.4\n");
                WriteAscii(output, "%âãÏÓ\n");
                offsets[1] = output.Position;
                WriteAscii(output, "1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
                var kids = new StringBuilder();
                for (int p = 0; p < pages.Count; p++)
                    kids.Append(3 + p * 3).Append(" 0 R ");
                offsets[2] = output.Position;
                WriteAscii(output, "2 0 obj\n<< /Type /Pages /Kids [" + kids.ToString().Trim() +
                    "] /Count " + pages.Count.ToString(CultureInfo.InvariantCulture) + " >>\nendobj\n");
                for (int p = 0; p < pages.Count; p++)
                {
                    int pageNumber = 3 + p * 3;
                    int imageNumber = pageNumber + 1;
                    int contentNumber = pageNumber + 2;
                    offsets[pageNumber] = output.Position;
                    // Every page is A4 whatever the bitmap's size.
                    WriteAscii(output, pageNumber.ToString(CultureInfo.InvariantCulture) + " 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " +
                        Number(PageWidthPt) + " " + Number(PageHeightPt) + "] /Resources << /XObject << /Im0 " +
                        imageNumber.ToString(CultureInfo.InvariantCulture) + " 0 R >> >> /Contents " +
                        contentNumber.ToString(CultureInfo.InvariantCulture) + " 0 R >>\nendobj\n");
                    var pixel = pixels[p];
                    var page = pages[p];
                    offsets[imageNumber] = output.Position;
                    WriteAscii(output, imageNumber.ToString(CultureInfo.InvariantCulture) + " 0 obj\n<< /Type /XObject /Subtype /Image /Width " +
                        page.Width.ToString(CultureInfo.InvariantCulture) + " /Height " + page.Height.ToString(CultureInfo.InvariantCulture) +
                        " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /DecodeParms << /Predictor 15 /Colors 3 /BitsPerComponent 8 /Columns " +
                        page.Width.ToString(CultureInfo.InvariantCulture) + " >> /Length " +
                        pixel.Length.ToString(CultureInfo.InvariantCulture) + " >>\nstream\n");
                    output.Write(pixel, 0, pixel.Length);
                    WriteAscii(output, "\nendstream\nendobj\n");
                    // The cm matrix stretches the image over the full page whatever its
                    // proportions. This stream stays uncompressed and ends in a newline, so
                    // endstream follows it directly.
                    string contentStream = "q " + Number(PageWidthPt) + " 0 0 " + Number(PageHeightPt) + " 0 0 cm /Im0 Do Q\n";
                    var contentBytes = Encoding.ASCII.GetBytes(contentStream);
                    offsets[contentNumber] = output.Position;
                    WriteAscii(output, contentNumber.ToString(CultureInfo.InvariantCulture) + " 0 obj\n<< /Length " +
                        contentBytes.Length.ToString(CultureInfo.InvariantCulture) + " >>\nstream\n");
                    output.Write(contentBytes, 0, contentBytes.Length);
                    WriteAscii(output, "endstream\nendobj\n");
                }
                long start = output.Position;
                WriteAscii(output, "xref\n0 " + (last + 1).ToString(CultureInfo.InvariantCulture) + "\n");
                WriteAscii(output, "0000000000 65535 f \n");
                for (int i = 1; i <= last; i++) WriteAscii(output, offsets[i].ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
                WriteAscii(output, "trailer\n<< /Size " + (last + 1).ToString(CultureInfo.InvariantCulture) +
                    " /Root 1 0 R >>\nstartxref\n" + start.ToString(CultureInfo.InvariantCulture) + "\n%%EOF\n");
                File.WriteAllBytes(path, output.ToArray());
            }
        }

        /// <summary>
        /// Invariant culture with at most three decimals, so numbers always use '.'.
        /// </summary>
        private static string Number(float value) { return value.ToString("0.###", CultureInfo.InvariantCulture); }

        private static void WriteAscii(Stream target, string text)
        {
            // Code page 1252 writes each character as one byte, so the header marker keeps its
            // high bytes.
            var bytes = Encoding.GetEncoding(1252).GetBytes(text);
            target.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Copies pixels through LockBits as 24-bit data into rows of width × 3 + 1 bytes, a filter
        /// byte followed by the pixels, then compresses them. A page 5 pixels wide gives 16-byte
        /// rows, and any source padding past width × 3 is not copied.
        /// </summary>
        private static byte[] Lossless(Bitmap page)
        {
            int width = page.Width, height = page.Height, stride = width * 3 + 1;
            var raw = new byte[stride * height];
            var data = page.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                int sourceStride = Math.Abs(data.Stride); bool bottomUp = data.Stride < 0;
                var row = new byte[sourceStride]; int offset = 0;
                for (int y = 0; y < height; y++)
                {
                    int sourceRow = bottomUp ? height - 1 - y : y;
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)sourceRow * sourceStride), row, 0, sourceStride);
                    // Each row starts with its filter byte, 0 for none, as /Predictor 15 tells the reader.
                    raw[offset++] = 0;
                    // GDI+ keeps 24-bit pixels in blue, green, red order, so each triple is
                    // reversed.
                    for (int x = 0; x < width * 3; x += 3) { raw[offset++] = row[x + 2]; raw[offset++] = row[x + 1]; raw[offset++] = row[x]; }
                }
            }
            finally { page.UnlockBits(data); }
            return Zlib(raw);
        }

        // Every pixel, in the flate-compressed RGB a PDF image stream carries.
        public static byte[] RgbZlib(Bitmap picture)
        {
            // GetPixel reads one pixel at a time, top row first, keeping red, green and blue and
            // dropping alpha; a 2 × 2 picture gives 12 bytes before compression.
            int width = picture.Width, height = picture.Height;
            var raw = new byte[width * height * 3];
            int offset = 0;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color px = picture.GetPixel(x, y);
                    raw[offset++] = px.R;
                    raw[offset++] = px.G;
                    raw[offset++] = px.B;
                }
            return Zlib(raw);
        }

        /// <summary>
        /// 0x78 0x9C is a zlib header for deflate with a 32 KB window. The DeflateStream is left
        /// open, so disposing it flushes its last block into output. Then the Adler-32 of the
        /// uncompressed data follows, high byte first.
        /// </summary>
        private static byte[] Zlib(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                output.WriteByte(0x78); output.WriteByte(0x9C);
                using (var deflate = new DeflateStream(output, CompressionMode.Compress, true)) deflate.Write(data, 0, data.Length);
                uint adler = Adler(data);
                output.WriteByte((byte)(adler >> 24)); output.WriteByte((byte)(adler >> 16)); output.WriteByte((byte)(adler >> 8)); output.WriteByte((byte)adler);
                return output.ToArray();
            }
        }

        private static uint Adler(byte[] data)
        {
            uint a = 1, b = 0;
            // a starts at 1 and adds each byte, and b adds each new a, both modulo 65521; b goes
            // in the high 16 bits. Empty input gives 1, and the single byte 1 gives 0x00020002.
            for (int i = 0; i < data.Length; i++) { a = (a + data[i]) % 65521; b = (b + a) % 65521; }
            return (b << 16) | a;
        }
    }
}
