// Stand-in for Microsoft Word automation (Microsoft.Office.Interop.Word; Office cannot run here): only what OnDocOffice calls,
// on the Syncfusion replacement. Macros are not run (VBA needs Office).
using System.IO;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatDocumentDefault = 16, wdFormatPDF = 17 }

    public class Application
    {
        public Documents Documents { get; } = new Documents();
        /// <summary>
        /// Runs no macro and gives null, unlike Word, which runs the named macro.
        /// </summary>
        public object Run(string macroName) { return null; }
        /// <summary>
        /// Empty here, while Word's Quit closes the application.
        /// </summary>
        public void Quit() { }
    }

    public class Documents
    {
        public Document Open(string fileName) { return new Document(fileName); }
    }

    public class Document
    {
        string file;
        WordDocument doc;

        internal Document(string file)
        {
            this.file = file;
            using (FileStream fs = File.OpenRead(file)) doc = new WordDocument(fs, FormatType.Word2013);
        }

        public Bookmarks Bookmarks => new Bookmarks(doc);

        public void Save() { SaveAs2(file, WdSaveFormat.wdFormatDocumentDefault); }

        public void SaveAs2(string fileName, WdSaveFormat fileFormat)
        {
            using (FileStream fs = File.Create(fileName))
            {
                if (fileFormat == WdSaveFormat.wdFormatPDF) new DocToPDFConverter().ConvertToPDF(doc).Save(fs);
                else doc.Save(fs, doc.ActualFormatType);
            }
        }

        public void Close() { doc.Close(); }
    }

    public class Bookmarks
    {
        WordDocument doc;
        internal Bookmarks(WordDocument doc) { this.doc = doc; }
        public bool Exists(string name) { return doc.Bookmarks.FindByName(name) != null; }

        public Bookmark this[string name]
        {
            get
            {
                BookmarksNavigator nav = new BookmarksNavigator(doc);
                nav.MoveToBookmark(name);
                return new Bookmark { Range = new Range { Navigator = nav } };
            }
        }
    }

    public class Bookmark
    {
        public Range Range { get; internal set; }
    }

    public class Range
    {
        internal BookmarksNavigator Navigator;
        public string Text { set { Navigator.ReplaceBookmarkContent(value, true); } }
        public InlineShapes InlineShapes => new InlineShapes { Navigator = Navigator };
    }

    public class InlineShapes
    {
        internal BookmarksNavigator Navigator;
        /// <summary>
        /// Gives null, whereas Word returns the InlineShape it added.
        /// </summary>
        public object AddPicture(string fileName) { Navigator.InsertPicture(File.ReadAllBytes(fileName)); return null; }
    }
}
