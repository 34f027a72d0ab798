/*
 * xUnit tests for type detection, Office-to-PDF conversion, and filling Excel and PowerPoint
 * templates. Word and Excel inputs are built in memory through T and passed mostly as Base64
 * strings, as the code under test expects. PDF page sizes and counts are read with PdfSharpCore.
 * Text is extracted through T.PdfText, so the conversions are checked by content rather than by
 * bytes.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using DOCGEN.Klassen;
using Model;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace DOCGEN.Tests
{
    public class DokumentTests
    {
        /// <summary>
        /// Two sections give a two-page document, so a PDF conversion can be checked by page count.
        /// </summary>
        static readonly byte[] Word2Abschnitte = T.Docx(T.Abschnittsende("Seite eins"), T.P("Seite zwei"));
        /// <summary>
        /// One sheet "Daten" with A1 = "Kunde" and B1 = 42, which the PDF and reader tests look for
        /// as text.
        /// </summary>
        static readonly byte[] Mappe = T.Xlsx(wb => { var ws = wb.AddWorksheet("Daten"); ws.Cell("A1").Value = "Kunde"; ws.Cell("B1").Value = 42; });

        [Fact]
        public void geneate_dummy_pdf_eine_A4_Seite_mit_Text()
        {
            string pdf = new DocGen(T.Conn).geneate_dummy_pdf("Hallo EDOKA");
            var doc = T.Pdf(pdf);
            Assert.Equal(1, doc.PageCount);
            // 595 × 842 points is A4 portrait, truncated to whole points.
            Assert.Equal(595, (int)doc.Pages[0].Width.Point);
            Assert.Equal(842, (int)doc.Pages[0].Height.Point);
            Assert.Contains("Hallo EDOKA", T.PdfText(pdf));
        }

        [Fact]
        public void Dateityp_Word_Excel_PDF_und_anderes()
        {
            DocGet dg = new DocGet(T.Conn);
            string pdf = new DocGen(T.Conn).geneate_dummy_pdf("x");
            string dir = T.TempDir();
            var dateien = new[] { Convert.ToBase64String(Word2Abschnitte), Convert.ToBase64String(Mappe), pdf, Convert.ToBase64String(new byte[] { 65, 66, 67 }) };
            // test_filetype gets file paths. Get_FileType and check_office_application get the
            // Base64 strings. The three bytes "ABC" match no known type and yield "" everywhere.
            // check_office_application also returns "" for PDF.
            for (int i = 0; i < 4; i++) File.WriteAllBytes(dir + i, Convert.FromBase64String(dateien[i]));
            Assert.Equal(new[] { "Word", "Excel", "PDF", "" }, Enumerable.Range(0, 4).Select(i => dg.test_filetype(dir + i)));
            Assert.Equal(new[] { "W", "X", "P", "" }, dateien.Select(dg.Get_FileType));
            Assert.Equal(new[] { "Word", "Excel", "", "" }, dateien.Select(dg.check_office_application));
        }

        [Fact]
        public void Word_und_Excel_zu_PDF()
        {
            DocGet dg = new DocGet(T.Conn);
            Assert.Equal(2, T.Pdf(dg.Convert_Word_To_PDF(Convert.ToBase64String(Word2Abschnitte))).PageCount);
            // The regex allows any whitespace between the two cells, because pdftotext lays out
            // columns with varying spacing.
            Assert.Matches(@"Kunde\s+42", T.PdfText(dg.Convert_Excel_To_PDF(Convert.ToBase64String(Mappe))));
        }

        [Fact]
        public void GetDoc_und_GetDocAsPDF_nach_Dokumenttyp()
        {
            DocGet dg = new DocGet(T.Conn);
            string pdf = new DocGen(T.Conn).geneate_dummy_pdf("x");
            string wordD = T.Dokument(Word2Abschnitte, "DOCX", "docx", Word2Abschnitte, "D");
            // Same Word content stored with an empty doktype. GetDoc is still expected to report
            // "W", so the type comes from the content and not from the column.
            string wordOhne = T.Dokument(Word2Abschnitte, "DOCX", "docx", Word2Abschnitte, "");
            string excel = T.Dokument(Mappe, "XLSX", "xlsx", Mappe, "X");
            string pdfdok = T.Dokument(null, "PDF", "pdf", Convert.FromBase64String(pdf), "P");

            Assert.Equal("W", dg.GetDoc(wordOhne).doktype);
            Assert.Equal(Convert.ToBase64String(Word2Abschnitte), dg.GetDoc(wordD).dokument);
            foreach (string id in new[] { wordD, wordOhne })
            {
                clsdok doc = dg.GetDocAsPDF(id);
                Assert.Equal("pdf", doc.extension);
                Assert.Equal(2, T.Pdf(doc.dokument).PageCount);
            }
            Assert.Contains("Kunde", T.PdfText(dg.GetDocAsPDF(excel).dokument));
            // A stored PDF is returned unchanged, byte for byte, as the same Base64 string.
            Assert.Equal(pdf, dg.GetDocAsPDF(pdfdok).dokument);
        }

        [Fact]
        public void create_nativ_setzt_Eigenschaft_und_Platzhalter_Excel_und_PowerPoint()
        {
            string dir = T.TempDir();
            File.WriteAllBytes(dir + "a.xlsx", T.Xlsx(wb => { wb.AddWorksheet("S").Cell("A1").Value = "Nr {DokNr}"; wb.CustomProperties.Add("DokNr", "alt"); }));
            // Writes to a separate file b.xlsx: it sets the existing custom property to 123 and
            // replaces the {DokNr} placeholder in the cell.
            Assert.True(new SyncFExcel().create_nativ("DokNr", "123", "", dir + "a.xlsx", dir + "b.xlsx"));
            using (var wb = new XLWorkbook(dir + "b.xlsx"))
            {
                Assert.Equal("123", wb.CustomProperty("DokNr").Value.ToString());
                Assert.Equal("Nr 123", wb.Worksheet(1).Cell("A1").GetString());
            }

            using (var ppt = PresentationDocument.Create(dir + "a.pptx", DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                ppt.AddPresentationPart().Presentation = new P.Presentation();
                ppt.PresentationPart.AddNewPart<SlidePart>().Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(new P.TextBody(new A.Paragraph(new A.Run(new A.Text("Nr {DokNr}"))))))));
            }
            // Source and target are the same file. On the first pass the placeholder becomes "Nr
            // 120". On the second pass there is no placeholder left, so the slide text stays "Nr
            // 120" while the property changes to 121.
            for (int i = 0; i < 2; i++) //zweimal: die Eigenschaft besteht dann schon
            {
                Assert.True(new SyncFPowerPoint().create_nativ("DokNr", "12" + i, "", dir + "a.pptx", dir + "a.pptx"));
                using (var ppt = PresentationDocument.Open(dir + "a.pptx", false))
                {
                    Assert.Equal("12" + i, ppt.CustomFilePropertiesPart.Properties.Single().InnerText);
                    Assert.Equal("Nr 120", ppt.PresentationPart.SlideParts.Single().Slide.InnerText);
                }
            }
        }

        [Fact]
        public void Generate_Excel_fuellt_Zellen_und_Namen_auf_jedem_Blatt()
        {
            byte[] vorlage = T.Xlsx(wb =>
            {
                // The same name "Kunde" is scoped to each worksheet separately, C3 on "Eins" and
                // D4 on "Zwei", so both must be filled.
                wb.AddWorksheet("Eins").Cell("C3").AddToNamed("Kunde", XLScope.Worksheet);
                wb.AddWorksheet("Zwei").Cell("D4").AddToNamed("Kunde", XLScope.Worksheet);
            });
            var docdata = new clsDocData();
            docdata.DocValues.Add(new clsDocValue { FieldName = "B2", Value = "Wert B2" });
            docdata.DocValues.Add(new clsDocValue { FieldName = "Kunde", Value = "Meier" });
            // A field name that is neither a cell address nor a defined name is expected to be
            // skipped without failing the call.
            docdata.DocValues.Add(new clsDocValue { FieldName = "&kein Bereich&", Value = "x" });
            string b64 = Convert.ToBase64String(vorlage);

            using (var wb = T.Excel(new SyncFExcel().Generate_Excel(b64, docdata, "XLSX")))
            {
                // A plain cell address like B2 is written on every sheet, not just the first.
                Assert.Equal(new[] { "Wert B2", "Wert B2" }, wb.Worksheets.Select(s => s.Cell("B2").GetString()));
                Assert.Equal("Meier", wb.Worksheet("Eins").Cell("C3").GetString());
                Assert.Equal("Meier", wb.Worksheet("Zwei").Cell("D4").GetString());
            }
            // Asking for XLTM must produce a macro-enabled workbook package.
            using (var doc = SpreadsheetDocument.Open(new MemoryStream(Convert.FromBase64String(new SyncFExcel().Generate_Excel(b64, docdata, "XLTM"))), false))
                Assert.Equal(DocumentFormat.OpenXml.SpreadsheetDocumentType.MacroEnabledWorkbook, doc.DocumentType);
            docdata.Result_as_PDF = "True";
            // With Result_as_PDF set, Generate_Excel returns a PDF whose text contains the filled
            // value.
            Assert.Contains("Meier", T.PdfText(new SyncFExcel().Generate_Excel(b64, docdata, "XLSX")));
        }

        [Fact]
        public void get_valus_from_excel_liest_Anzeigetext()
        {
            DataTable dt = new DataTable();
            // Columns are untyped, so row, column and sheet are 1-based numbers stored as strings,
            // and the value column is filled in place through the ref parameter.
            foreach (string c in new[] { "sheet", "rowindex", "columnindex", "value" }) dt.Columns.Add(c);
            dt.Rows.Add(1, 1, 1, "");
            dt.Rows.Add(1, 1, 2, "");
            new Excel_Reader().get_valus_from_excel(ref dt, Convert.ToBase64String(Mappe));
            // The numeric cell comes back as its displayed text "42".
            Assert.Equal(new[] { "Kunde", "42" }, dt.Rows.Cast<DataRow>().Select(r => r["value"].ToString()));
        }
    }
}
