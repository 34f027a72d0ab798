// Stand-in for Syncfusion.DocToPDFConverter (not served here): one page image of WordDocument.RenderAsImages on each A4 PDF page.
using System;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.DocToPDFConverter
{
    public class DocToPDFConverterSettings
    {
        public bool EmbedFonts, UpdateDocumentFields, EnableAlternateChunks, AutoDetectComplexScript, PreserveFormFields;
        public int ImageResolution, ImageQuality;
    }

    public class DocToPDFConverter : IDisposable
    {
        public DocToPDFConverterSettings Settings { get; } = new DocToPDFConverterSettings();

        public PdfDocument ConvertToPDF(WordDocument document)
        {
            PdfDocument pdf = new PdfDocument();
            // Settings are never read and each page becomes an image, so the PDF has no selectable
            // text, unlike Syncfusion's converter.
            foreach (var image in document.RenderAsImages(ImageType.Bitmap))
            {
                PdfGraphics g = pdf.Pages.Add().Graphics;
                g.DrawImage(new PdfBitmap(image), 0, 0, g.ClientSize.Width, g.ClientSize.Height);
            }
            return pdf;
        }

        public void Dispose() { }
    }
}
