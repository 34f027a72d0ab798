// Stand-in for Syncfusion.Pdf (not served here): the members DOCGEN calls, on PdfSharpCore. Fonts: DejaVu Sans.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf.IO;
using Syncfusion.Pdf.Graphics;
using Sharp = PdfSharpCore.Pdf;

namespace Syncfusion.Pdf
{
    public enum PdfConformanceLevel { Pdf_A1B }

    public static class PdfPageSize
    {
        public static readonly SizeF A4 = new SizeF(595, 842);
    }

    public class PdfPageSettings
    {
        public SizeF Size = PdfPageSize.A4;
    }

    public class PdfDocumentBase : IDisposable
    {
        internal Sharp.PdfDocument Document;
        internal List<PdfPageBase> OpenPages = new List<PdfPageBase>();

        public void Save(Stream stream)
        {
            OpenPages.ForEach(p => p.CloseGraphics());
            Document.Save(stream, false);
        }

        public void Close() { Document.Dispose(); }
        public void Dispose() { Document.Dispose(); }

        // Appends every page of each source PDF (read from its start) to dest.
        public static void Merge(PdfDocumentBase dest, Stream[] sources)
        {
            foreach (Stream source in sources)
            {
                source.Position = 0;
                using (Sharp.PdfDocument doc = PdfReader.Open(source, PdfDocumentOpenMode.Import))
                    foreach (Sharp.PdfPage page in doc.Pages) dest.Document.AddPage(page);
            }
        }
    }

    public class PdfDocument : PdfDocumentBase
    {
        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();
        public PdfPageCollection Pages { get; }

        public PdfDocument()
        {
            Document = new Sharp.PdfDocument();
            Pages = new PdfPageCollection(this);
        }
    }

    public class PdfPageCollection
    {
        PdfDocument doc;
        internal PdfPageCollection(PdfDocument doc) { this.doc = doc; }

        public PdfPage Add()
        {
            Sharp.PdfPage page = doc.Document.AddPage();
            page.Width = doc.PageSettings.Size.Width;
            page.Height = doc.PageSettings.Size.Height;
            PdfPage p = new PdfPage(page);
            doc.OpenPages.Add(p);
            return p;
        }
    }

    public class PdfPageBase
    {
        internal Sharp.PdfPage Page;
        PdfGraphics graphics;
        internal PdfPageBase(Sharp.PdfPage page) { Page = page; }

        public PdfGraphics Graphics => graphics ?? (graphics = new PdfGraphics(XGraphics.FromPdfPage(Page, XGraphicsPdfPageOptions.Append)));

        internal void CloseGraphics()
        {
            graphics?.Canvas.Dispose();
            graphics = null;
        }
    }

    public class PdfPage : PdfPageBase
    {
        internal PdfPage(Sharp.PdfPage page) : base(page) { }
    }
}

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument : PdfDocumentBase
    {
        public List<PdfPageBase> Pages { get; } = new List<PdfPageBase>();

        public PdfLoadedDocument(byte[] file) : this(new MemoryStream(file)) { }

        public PdfLoadedDocument(Stream file)
        {
            Document = PdfReader.Open(file, PdfDocumentOpenMode.Modify);
            foreach (Sharp.PdfPage page in Document.Pages) Pages.Add(new PdfLoadedPage(page));
            OpenPages.AddRange(Pages);
        }

        /// <summary>
        /// Empty here, so the file is left as it is, where Syncfusion converts it to the given
        /// PDF/A level.
        /// </summary>
        public void ConvertToPDFA(PdfConformanceLevel level) { }
    }

    public class PdfLoadedPage : PdfPageBase
    {
        internal PdfLoadedPage(Sharp.PdfPage page) : base(page) { }
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily { Helvetica }

    public class PdfFont
    {
        internal XFont Font;
    }

    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily family, float size)
        {
            // The family argument is ignored, while Syncfusion draws the named standard font.
            Font = new XFont("DejaVu Sans", size);
        }
    }

    public class PdfBrush
    {
        internal XBrush Brush;
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black => new PdfBrush { Brush = XBrushes.Black };
    }

    public class PdfImage
    {
        internal byte[] Png;
    }

    public class PdfBitmap : PdfImage
    {
        public PdfBitmap(Image image)
        {
            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Png);
            Png = ms.ToArray();
        }
    }

    public class PdfGraphics
    {
        internal XGraphics Canvas;
        internal PdfGraphics(XGraphics canvas) { Canvas = canvas; }

        /// <summary>
        /// Full page size here, since this stub keeps no page margins, while Syncfusion subtracts
        /// the margins and offsets drawing by them.
        /// </summary>
        internal SizeF ClientSize => new SizeF((float)Canvas.PageSize.Width, (float)Canvas.PageSize.Height);

        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point)
        {
            Canvas.DrawString(s, font.Font, brush.Brush, point.X, point.Y, XStringFormats.TopLeft);
        }

        public void DrawImage(PdfImage image, float x, float y, float width, float height)
        {
            using (XImage img = XImage.FromStream(() => new MemoryStream(image.Png)))
                Canvas.DrawImage(img, x, y, width, height);
        }
    }
}
