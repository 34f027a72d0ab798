// Stand-in for Syncfusion DocIO (not served here): the members DOCGEN calls, on DocumentFormat.OpenXml.
// OOXML Word files only. RenderAsImages is a plain page renderer: the paragraphs' text on A4-shaped white bitmaps.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO
{
    public enum FormatType { Word2007, Word2013, Docx, Docm, Dotx, Dotm }
}

namespace Syncfusion.DocIO.DLS
{
    public enum ImageType { Bitmap, Metafile }
    public enum CompatibilityMode { Word2003 = 11, Word2007 = 12, Word2010 = 14, Word2013 = 15 }

    public class WordDocument : IDisposable
    {
        internal WordprocessingDocument Package;
        internal Body Body => Package.MainDocumentPart.Document.Body;

        /// <summary>
        /// Package stays null here, so everything but Open, Close and Dispose fails until Open is
        /// called, while DocIO's constructor gives an empty document.
        /// </summary>
        public WordDocument() { }
        public WordDocument(Stream stream, FormatType type) { Open(stream, type); }

        /// <summary>
        /// The type argument is ignored and only OOXML packages load, while DocIO also reads
        /// formats such as .doc and RTF.
        /// </summary>
        public void Open(Stream stream, FormatType type)
        {
            MemoryStream data = new MemoryStream();
            if (stream.CanSeek) stream.Position = 0;
            stream.CopyTo(data);
            Package = WordprocessingDocument.Open(data, true);
            if (Package.MainDocumentPart?.Document?.Body == null) throw new InvalidDataException("kein Word-Dokument");
        }

        public FormatType ActualFormatType
        {
            get
            {
                switch (Package.DocumentType)
                {
                    case WordprocessingDocumentType.MacroEnabledDocument: return FormatType.Docm;
                    case WordprocessingDocumentType.Template: return FormatType.Dotx;
                    case WordprocessingDocumentType.MacroEnabledTemplate: return FormatType.Dotm;
                    default: return FormatType.Docx;
                }
            }
        }

        public void Save(Stream stream, FormatType type)
        {
            var doctype = type == FormatType.Docm ? WordprocessingDocumentType.MacroEnabledDocument
                : type == FormatType.Dotx ? WordprocessingDocumentType.Template
                : type == FormatType.Dotm ? WordprocessingDocumentType.MacroEnabledTemplate : WordprocessingDocumentType.Document;
            using (var copy = (WordprocessingDocument)Package.Clone(stream, true))
                if (copy.DocumentType != doctype) copy.ChangeDocumentType(doctype);
        }

        public WordDocument Clone()
        {
            MemoryStream ms = new MemoryStream();
            Save(ms, ActualFormatType);
            return new WordDocument(ms, ActualFormatType);
        }

        public void Close() { Package?.Dispose(); }
        public void Dispose() { Package?.Dispose(); }
        /// <summary>
        /// Does nothing here, while DocIO recalculates the results of the document's fields.
        /// </summary>
        public void UpdateDocumentFields() { }

        public BookmarkCollection Bookmarks => new BookmarkCollection(this);
        public WSectionCollection Sections => new WSectionCollection(this);
        public WordDocumentSettings Settings => new WordDocumentSettings(this);

        public int Replace(string given, string replace, bool caseSensitive, bool wholeWord)
        {
            string w = wholeWord ? @"\b" : "";
            Regex rx = new Regex(w + Regex.Escape(given) + w, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            string neu = replace.Replace("$", "$$");
            int count = 0;
            foreach (Paragraph p in Body.Descendants<Paragraph>().ToList())
            {
                List<Text> texts = p.Descendants<Text>().ToList();
                string all = string.Concat(texts.Select(t => t.Text));
                if (!rx.IsMatch(all)) continue;
                count += rx.Matches(all).Count;
                if (!texts.Any(t => rx.IsMatch(t.Text)))
                {
                    texts.ForEach(t => t.Text = "");
                    texts[0].Text = all;
                }
                foreach (Text t in texts)
                {
                    t.Text = rx.Replace(t.Text, neu);
                    t.Space = SpaceProcessingModeValues.Preserve;
                }
            }
            return count;
        }

        // Plain renderer: each section starts a page, the paragraphs' text flows down A4 pages (150 dpi).
        public Image[] RenderAsImages(ImageType type)
        {
            // Bitmaps come out whatever type asks for, and tables, styles and pictures are not
            // drawn, unlike DocIO, which gives metafiles for ImageType.Metafile and renders the
            // full layout.
            List<Image> pages = new List<Image>();
            System.Drawing.Font font = new System.Drawing.Font("DejaVu Sans", 11f);
            Graphics g = null;
            float y = 0;
            const int width = 1240, height = 1754, margin = 118;
            Action newpage = () =>
            {
                Bitmap page = new Bitmap(width, height);
                page.SetResolution(150, 150);
                g = Graphics.FromImage(page);
                g.Clear(System.Drawing.Color.White);
                pages.Add(page);
                y = margin;
            };
            foreach (List<OpenXmlElement> section in Sections.Groups())
            {
                newpage();
                foreach (Paragraph p in section.SelectMany(e => e is Paragraph ? new[] { (Paragraph)e } : e.Descendants<Paragraph>()))
                {
                    string text = string.Concat(p.Descendants<Text>().Select(t => t.Text));
                    float h = Math.Max(g.MeasureString(text, font, width - 2 * margin).Height, font.GetHeight(g));
                    if (y + h > height - margin) newpage();
                    g.DrawString(text, font, Brushes.Black, new RectangleF(margin, y, width - 2 * margin, h));
                    y += h;
                }
            }
            return pages.ToArray();
        }
    }

    public class Bookmark
    {
        internal BookmarkStart Start;
    }

    public class BookmarkCollection
    {
        WordDocument doc;
        internal BookmarkCollection(WordDocument doc) { this.doc = doc; }

        public Bookmark FindByName(string name)
        {
            BookmarkStart start = doc.Body.Descendants<BookmarkStart>().FirstOrDefault(b => string.Equals(b.Name?.Value, name, StringComparison.OrdinalIgnoreCase));
            return start == null ? null : new Bookmark { Start = start };
        }
    }

    // A section: the body's elements up to and with the paragraph that carries its sectPr; the last one ends with the body's sectPr.
    public class WSectionCollection
    {
        WordDocument doc;
        internal WSectionCollection(WordDocument doc) { this.doc = doc; }

        internal List<List<OpenXmlElement>> Groups()
        {
            var groups = new List<List<OpenXmlElement>> { new List<OpenXmlElement>() };
            foreach (OpenXmlElement e in doc.Body.ChildElements.Where(e => !(e is SectionProperties)))
            {
                groups.Last().Add(e);
                if (e is Paragraph p && p.ParagraphProperties?.SectionProperties != null) groups.Add(new List<OpenXmlElement>());
            }
            if (groups.Count > 1 && groups.Last().Count == 0) groups.RemoveAt(groups.Count - 1);
            return groups;
        }

        public int Count => Groups().Count;

        public void RemoveAt(int index)
        {
            var groups = Groups();
            if (index == groups.Count - 1 && index > 0)
            {
                // the section before becomes the last one: its sectPr moves to the body
                SectionProperties sect = ((Paragraph)groups[index - 1].Last()).ParagraphProperties.SectionProperties;
                sect.Remove();
                doc.Body.RemoveAllChildren<SectionProperties>();
                doc.Body.AppendChild(sect);
            }
            groups[index].ForEach(e => e.Remove());
        }
    }

    public class WordDocumentSettings
    {
        WordDocument doc;
        internal WordDocumentSettings(WordDocument doc) { this.doc = doc; }

        public CompatibilityMode CompatibilityMode
        {
            // Set-only here, while in DocIO the compatibility mode can also be read.
            set
            {
                MainDocumentPart main = doc.Package.MainDocumentPart;
                DocumentSettingsPart part = main.DocumentSettingsPart ?? main.AddNewPart<DocumentSettingsPart>();
                if (part.Settings == null) part.Settings = new Settings();
                Compatibility compat = part.Settings.GetFirstChild<Compatibility>() ?? part.Settings.AppendChild(new Compatibility());
                compat.Elements<CompatibilitySetting>().Where(c => c.Name == CompatSettingNameValues.CompatibilityMode).ToList().ForEach(c => c.Remove());
                compat.AppendChild(new CompatibilitySetting { Name = CompatSettingNameValues.CompatibilityMode, Uri = "http://schemas.microsoft.com/office/word", Val = ((int)value).ToString() });
            }
        }
    }

    public class BookmarksNavigator
    {
        WordDocument doc;
        BookmarkStart start;
        public BookmarksNavigator(WordDocument doc) { this.doc = doc; }

        public void MoveToBookmark(string name)
        {
            start = doc.Bookmarks.FindByName(name)?.Start ?? throw new ArgumentException("Textmarke fehlt: " + name);
        }

        public void ReplaceBookmarkContent(string text, bool saveFormatting)
        {
            Replace(new Run(new Text(text ?? "") { Space = SpaceProcessingModeValues.Preserve }), saveFormatting);
        }

        // Replaces the bookmark's content with a picture (any format System.Drawing reads), at its own size.
        public void InsertPicture(byte[] picture)
        {
            MemoryStream png = new MemoryStream();
            long cx, cy;
            using (Image img = Image.FromStream(new MemoryStream(picture)))
            {
                img.Save(png, ImageFormat.Png);
                cx = (long)(img.Width * 914400L / img.HorizontalResolution);
                cy = (long)(img.Height * 914400L / img.VerticalResolution);
            }
            ImagePart part = doc.Package.MainDocumentPart.AddImagePart(ImagePartType.Png);
            png.Position = 0;
            part.FeedData(png);
            int id = doc.Body.Descendants<Drawing>().Count() + 1;
            string xml = string.Format(
                "<w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><wp:inline xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\">" +
                "<wp:extent cx=\"{0}\" cy=\"{1}\"/><wp:docPr id=\"{3}\" name=\"Bild{3}\"/><a:graphic xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\">" +
                "<a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">" +
                "<pic:nvPicPr><pic:cNvPr id=\"{3}\" name=\"Bild{3}\"/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed=\"{2}\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"/>" +
                "<a:stretch><a:fillRect/></a:stretch></pic:blipFill><pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{0}\" cy=\"{1}\"/></a:xfrm><a:prstGeom prst=\"rect\"/></pic:spPr>" +
                "</pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>", cx, cy, doc.Package.MainDocumentPart.GetIdOfPart(part), id);
            Replace(new Run(new Drawing(xml)), false);
        }

        void Replace(Run run, bool saveFormatting)
        {
            BookmarkEnd end = doc.Body.Descendants<BookmarkEnd>().FirstOrDefault(e => e.Id?.Value == start.Id?.Value);
            bool siblings = end != null && end.Parent == start.Parent;
            List<OpenXmlElement> content = start.ElementsAfter().TakeWhile(e => e != end).Where(e => siblings || e is Run).ToList();
            RunProperties format = content.OfType<Run>().FirstOrDefault()?.RunProperties;
            if (saveFormatting && format != null) run.PrependChild(format.CloneNode(true));
            content.ForEach(e => e.Remove());
            start.InsertAfterSelf(start.Parent is Body ? (OpenXmlElement)new Paragraph(run) : run);
        }
    }
}
