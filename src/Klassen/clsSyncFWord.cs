/*
 * Fills and changes Word documents in memory with Syncfusion DocIO. Templates arrive as Base64,
 * values go into bookmarks or replace text, signature images go into named bookmarks, and the
 * result is saved back to Base64 in the document's own format. Helper methods split a document by
 * sections, set its compatibility mode, print it page by page and build the barcode image for a
 * document id through BarcodeLib.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Model;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace DOCGEN.Klassen
{
    public class SyncFWord
    {
        private string resturi = "";
        private string apikey = "";

        public SyncFWord(string resturi, string apikey)
        {
            this.resturi = resturi;
            this.apikey = apikey;
        }

        //--------------------------------------------------------------------------------------------------------------------------------------
        //Füllt die Vorlage: Wert in die Textmarke TMBeginn, sonst ersetzt er den Feldnamen. Gibt das Dokument in seinem Format als Base64 zurück
        //--------------------------------------------------------------------------------------------------------------------------------------
        public string Generate_Word(string vorlage, clsDocData docdata, string img_links, string img_rechts, string img_faktura, bool unterschriften, bool editdoc)
        {
            // FormatType.Word2013 is the load hint. Saving uses ActualFormatType, so the output
            // keeps the loaded document's actual format.
            WordDocument doc = new WordDocument(new MemoryStream(Convert.FromBase64String(vorlage)), FormatType.Word2013);
            foreach (clsDocValue docValue in docdata.DocValues)
            {
                // Entries whose bookmark is missing and whose FieldName is empty change nothing.
                if (docValue.TMBeginn != "" && doc.Bookmarks.FindByName(docValue.TMBeginn) != null)
                {
                    Replace_Fieldtext(ref doc, docValue.TMBeginn, docValue.Value);
                }
                else if (docValue.FieldName != "")
                {
                    Replace_Text(ref doc, docValue.FieldName, docValue.Value);
                }
            }
            // Generate_Word_in_Office calls this with unterschriften false and empty images, so
            // its pass adds no pictures.
            if (unterschriften)
            {
                Insert_Picture(doc, "UnterschriftLinks", img_links);
                Insert_Picture(doc, "UnterschriftRechts", img_rechts);
                Insert_Picture(doc, "Faktura", img_faktura);
            }
            MemoryStream ms = new MemoryStream();
            doc.Save(ms, doc.ActualFormatType);
            doc.Close();
            return Convert.ToBase64String(ms.ToArray());
        }

        //Bild (Base64) in die Textmarke, wenn beide vorhanden sind
        internal void Insert_Picture(WordDocument doc, string bookmark, string image)
        {
            if (string.IsNullOrEmpty(image) || doc.Bookmarks.FindByName(bookmark) == null) return;
            BookmarksNavigator nav = new BookmarksNavigator(doc);
            nav.MoveToBookmark(bookmark);
            nav.InsertPicture(Convert.FromBase64String(image));
        }

        //Barcode wie SyncFExcel.Insert_Barcode
        public Image Get_Barcodeimage(clsDocData docData)
        {
            BarcodeLib.Barcode barcode = new BarcodeLib.Barcode();
            // barcode_type 0 is Code 128, 1 is Data Matrix, and any other value is Code 39.
            switch (docData.barcode_type)
            {
                case "0":
                    int rotation = docData.barcode_horizontal == 0 ? 270 : 0;
                    // Dokumentid has the form OFFEDK plus 16 digits, so Substring(6, 16) is the
                    // digit part. barcode_horizontal 0 turns the image by 270 degrees. An id
                    // shorter than 22 characters makes Substring throw.
                    return barcode.Get_LinerBarcode(Barcoded.Symbology.Code128, docData.Dokumentid.Substring(6, 16), docData.Dokumentid.Substring(6, 16) + docData.barcode_zusatz, docData.barcode_textposition, docData.Zusatz_Font, Convert.ToInt32(docData.Zusatz_FontSize), rotation);
                case "1":
                    // Uses barcode_content, 6-pixel modules with a 6-pixel margin, the caption on
                    // the right, and a font 5 points larger than barcode_fontsize.
                    return barcode.Get_Datamatrix(DataMatrix.net.DmtxScheme.DmtxSchemeAscii, docData.barcode_content, 6, 6, 0, "Right", docData.barcode_text + docData.barcode_zusatz, docData.barcode_font, docData.barcode_fontsize + 5);
                default:
                    // Encodes only the last 13 digits but captions with all 16 plus
                    // barcode_zusatz, with no rotation.
                    return barcode.Get_LinerBarcode(Barcoded.Symbology.Code39, docData.Dokumentid.Substring(9, 13), docData.Dokumentid.Substring(6, 16) + docData.barcode_zusatz, docData.barcode_textposition, docData.barcode_font, Convert.ToInt32(docData.barcode_fontsize), 0);
            }
        }

        //"" lässt den Modus, sonst der genannte (Word2003, Word2007, Word2010, Word2013)
        public void set_compatibilitymode(ref WordDocument doc, string mode)
        {
            if (mode != "")
            {
                // Parsing is case-insensitive, and a name that is not a CompatibilityMode value
                // throws ArgumentException.
                doc.Settings.CompatibilityMode = (CompatibilityMode)Enum.Parse(typeof(CompatibilityMode), mode, true);
            }
        }

        //Inhalt der Textmarke / des Formularfelds
        public void Replace_Fieldtext(ref WordDocument doc, string fieldname, string text)
        {
            if (doc.Bookmarks.FindByName(fieldname) == null) return;
            BookmarksNavigator nav = new BookmarksNavigator(doc);
            nav.MoveToBookmark(fieldname);
            // true keeps the existing formatting of the bookmark content.
            nav.ReplaceBookmarkContent(text, true);
        }

        public void Replace_Text(ref WordDocument doc, string oldtext, string newtext)
        {
            // Case-sensitive and not limited to whole words, so every occurrence is replaced,
            // including ones inside longer words.
            doc.Replace(oldtext, newtext, true, false);
        }

        //Teil 1: Kopie der ersten n Abschnitte
        public void SplitDocument(ref WordDocument doc, ref WordDocument part, int sections)
        {
            // Removing at index n until n sections remain keeps sections 0 to n-1; 5 sections with
            // n 2 keep the first two. With n at or above the count, the copy stays whole.
            part = doc.Clone();
            while (part.Sections.Count > sections) part.Sections.RemoveAt(sections);
        }

        //Teil 2: Kopie der Abschnitte nach den ersten n
        public void SplitDocument_Part2(ref WordDocument doc, ref WordDocument part, int sections)
        {
            part = doc.Clone();
            // Removes index 0 n times, so 5 sections with n 2 leave the last three. An n larger
            // than the section count throws.
            for (int i = 0; i < sections; i++) part.Sections.RemoveAt(0);
        }

        //Druckt das Dokument Seite für Seite auf dem Standarddrucker
        public void Print_Word(string document)
        {
            WordDocument doc = new WordDocument(new MemoryStream(Convert.FromBase64String(document)), FormatType.Word2013);
            // All pages are rendered before the document is closed; the print handler only reads
            // this array.
            Image[] pages = doc.RenderAsImages(ImageType.Bitmap);
            doc.Close();
            int page = 0;
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += (sender, e) =>
            {
                // Each PrintPage call draws the next image stretched to the page bounds and asks
                // for more pages until the last image is printed.
                e.Graphics.DrawImage(pages[page], e.PageBounds);
                page++;
                e.HasMorePages = page < pages.Length;
            };
            pd.Print();
        }
    }
}
