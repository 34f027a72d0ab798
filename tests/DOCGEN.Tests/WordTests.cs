/*
 * xUnit tests for Word processing: mail merge with barcodes and signatures, filling bookmarks and
 * field names, setting the compatibility mode of templates, building final PDFs from pdf_parameter
 * rows, printing, and writing barcodes into named Excel cells. PDF results are compared through
 * T.PdfBilder, using the image data of each page. Reference PDFs come from converting a document
 * that already contains the expected text.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DOCGEN.Generator;
using DOCGEN.Klassen;
using Model;
using Xunit;

namespace DOCGEN.Tests
{
    public class WordTests
    {
        /// <summary>
        /// Two section ends give three sections and so three pages: A, B, C.
        /// </summary>
        static readonly byte[] Drei = T.Docx(T.Abschnittsende("A"), T.Abschnittsende("B"), T.P("C"));

        /// <summary>
        /// Converts the given paragraphs to a PDF with the same converter as the code under test,
        /// to serve as a reference rendering.
        /// </summary>
        static string Pdf(params Paragraph[] inhalt) { return new DocGet(T.Conn).Convert_Word_To_PDF(Convert.ToBase64String(T.Docx(inhalt))); }

        [Fact]
        public void generate_serienbrief_Barcode_auf_jeder_Seite_nur_bei_Vertrag()
        {
            string vorlage = Convert.ToBase64String(T.Docx(T.Tm("Name", "alt"), T.Abschnittsende("Ort: &ort&"), T.Tm("UnterschriftLinks", ""), T.P("Seite 2")));
            // The cases are (vertrag, barcode_type): without a contract, and with a contract for
            // each of the three types.
            foreach (var (vertrag, typ) in new[] { (0, "0"), (1, "0"), (1, "1"), (1, "2") })
            {
                var sb = new serienbrief { vertrag = vertrag, barcode_type = typ, barcode_content = "4711", barcode_text = "Vertrag ", barcode_fontsize = 8, barcode_textposition = "Bottom",
                    barcode_left = 400, barcode_top = 20, barcode_width = 150, barcode_height = 50, barcode_horizontal = 1, img_unterschriftlinks = Convert.ToBase64String(T.Png()) };
                sb.DocValues.Add(new clsDocValue { TMBeginn = "Name", Value = "Meier" });
                sb.DocValues.Add(new clsDocValue { FieldName = "&ort&", Value = "Bern" });
                string pdf = new DocGen(T.Conn).generate_serienbrief(vorlage, sb, "OFFEDK0008202400012345", "", "");
                var bilder = T.PdfBilder(pdf);
                Assert.Equal(2, bilder.Length);
                // The section end gives two pages. Each page carries one image plus one more when
                // vertrag is 1, so a barcode appears on every page only for contracts.
                Assert.All(bilder, seite => Assert.Equal(1 + vertrag, seite.Count));
                // The first image of page one must match a reference converted from the
                // already-filled text, which shows the bookmark and &ort& were replaced.
                Assert.Equal(T.PdfBilder(Pdf(T.P("Meier"), T.Abschnittsende("Ort: Bern"), T.P("")))[0][0], bilder[0][0]);
            }
        }

        [Fact]
        public void Generate_Doc_EDOKA_Word_fuellt_Textmarken_und_Feldnamen()
        {
            string id = T.Dokument(T.Docx(DocumentFormat.OpenXml.WordprocessingDocumentType.Template, T.Tm("Name", "alt"), T.P("Ort: &ort&")), "DOTX", "dotx");
            T.Werte(id, "Name", "&name&", "Meier", "", "&ort&", "Bern");
            var docdata = new clsDocData();
            clsdok doc = new DocGenerator_from_EDOKA(T.Conn).Generate_Doc_EDOKA(id, ref docdata);
            Assert.Equal("W", doc.doktype);
            Assert.Equal("dotx", doc.extension);
            // Both the bookmark Name and the field &ort& are filled, and the template type and
            // "dotx" extension are kept.
            Assert.Equal("MeierOrt: Bern", T.Text(doc.dokument));
            using (var w = T.Word(doc.dokument)) Assert.Equal(DocumentFormat.OpenXml.WordprocessingDocumentType.Template, w.DocumentType);
        }

        [Fact]
        public void get_word_vorlage_setzt_Kompatibilitaetsmodus_nur_wenn_angegeben()
        {
            byte[] vorlage = T.Docx(DocumentFormat.OpenXml.WordprocessingDocumentType.MacroEnabledTemplate, T.P("Vorlage"));
            // "Word2010" is expected to write compatibility value 14. With no mode there is no
            // settings part at all, so the ?. chain yields null.
            foreach (var (modus, wert) in new[] { ("Word2010", "14"), (null, null) })
            {
                int nr = T.Vorlage(vorlage, "DOTM", "dotm", false, modus);
                using (var w = T.Word(new DocGet(T.Conn).get_word_vorlage(nr, nr)))
                {
                    Assert.Equal(DocumentFormat.OpenXml.WordprocessingDocumentType.MacroEnabledTemplate, w.DocumentType);
                    Assert.Equal(wert, w.MainDocumentPart.DocumentSettingsPart?.Settings.Descendants<CompatibilitySetting>().Single().Val.Value);
                }
            }
        }

        [Fact]
        public void GetDocAsFinalPDF_Kopien_nach_Teil_und_Ersetzung()
        {
            string id = T.Dokument(Drei, "DOCX", "docx", Drei, "D");
            int typ = Convert.ToInt32(T.Sql("select dokumenttypnr from dokument where dokumentid = @p0", id));
            // Part of these rows define which sections go into which copy and which text is
            // replaced.
            T.Sql("insert into pdf_parameter values (@p0, 1, 1, 4, '', 'A', 'A1', 0, 1), (@p0, 2, 2, 0, '', '', '1', 0, 1), " +
                  "(@p0, 3, 3, 4, '', 'B', 'B-Kopie', 1, 2), (@p0, 4, 0, 0, '', '', '', 2, 1)", typ);

            var seiten = T.PdfBilder(new DocGet(T.Conn).GetDocAsFinalPDF(id).dokument);

            //Kopie 0: Teil 1 mit Ersetzung aus Funktion 1, Kopie 1: Teil 2 mit Ersetzung aus Funktion 3, Kopie 2: Teil 1
            var teil1 = T.PdfBilder(Pdf(T.P("A1")));
            var teil2 = T.PdfBilder(Pdf(T.Abschnittsende("B-Kopie"), T.P("C")));
            // The result has four single-image pages: part 1 with its replacement, the two pages
            // of part 2 with theirs, and part 1 again.
            Assert.Equal(new[] { teil1[0][0], teil2[0][0], teil2[1][0], teil1[0][0] }, seiten.Select(s => s.Single()));

            string ohne = T.Dokument(Drei, "DOCX", "docx", Drei, "D");
            // This document gets a new type number without pdf_parameter rows, so the final PDF
            // keeps all three pages.
            Assert.Equal(3, T.Pdf(new DocGet(T.Conn).GetDocAsFinalPDF(ohne).dokument).PageCount);
        }

        [Fact]
        public void Print_Doc_druckt_auf_den_Standarddrucker()
        {
            // The default printer is expected to write its PDF output into the PDF folder of the
            // user's home directory.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(dir);
            DateTime start = DateTime.Now.AddSeconds(-1);
            new DocGet(T.Conn).Print_Doc(Convert.ToBase64String(Drei));
            string neu = null;
            // Polls up to 300 times at 100 ms, about 30 seconds, for a PDF written since one
            // second before the call.
            for (int i = 0; i < 300 && neu == null; i++, Thread.Sleep(100))
                neu = new DirectoryInfo(dir).GetFiles("*.pdf").Where(f => f.LastWriteTime >= start).Select(f => f.FullName).FirstOrDefault();
            // Waits a little longer so the printer can finish writing the file before it is read.
            Thread.Sleep(500);
            Assert.Equal(3, T.Pdf(Convert.ToBase64String(File.ReadAllBytes(neu))).PageCount);
        }

        [Fact]
        public void Generate_Excel_mit_Barcode_schreibt_Bar25I_in_TGEDKBC_Zellen()
        {
            string vorlage = Convert.ToBase64String(T.Xlsx(wb => wb.AddWorksheet("S").Cell("E1").AddToNamed("TGEDKBC_1")));
            // All three barcode types are expected to write the same text into the cell named
            // TGEDKBC_1.
            foreach (string typ in new[] { "0", "1", "2" })
            {
                var docdata = new clsDocData { Barcode = true, barcode_type = typ, Dokumentid = "OFFEDK0008202400012345", barcode_content = "4711", barcode_fontsize = 8, Zusatz_FontSize = 8 };
                using (var wb = T.Excel(new SyncFExcel().Generate_Excel(vorlage, docdata, "XLSX")))
                    Assert.Equal("{!)59!\"8N} ", wb.Worksheet(1).Cell("E1").GetString());
            }
        }
    }
}
