/*
 * xUnit tests for the paths that go through Office-style processing: signing documents, generating
 * with Erstellung_in_Office and FillOffice, removing signatures, converting to PDF and printing
 * Word files. Each case creates its document through T with its own template and signature rows.
 * Results are checked by counting images or reading the document's body text.
 */
using System;
using System.IO;
using DOCGEN.Generator;
using Model;
using Xunit;

namespace DOCGEN.Tests
{
    public class OfficeTests
    {
        [Fact]
        public void signdocsf_und_signdoc_fuegen_die_Unterschriften_ein()
        {
            // Two empty bookmarks named for the left and right signatures. T.Dokument links
            // employees 1 and 2, whose signature images are stored.
            byte[] brief = T.Docx(T.P("Brief"), T.Tm("UnterschriftLinks", ""), T.Tm("UnterschriftRechts", ""));
            foreach (bool office in new[] { false, true })
            {
                string id = T.Dokument(brief, "DOCX", "docx", brief, "D");
                DocGen dg = new DocGen(T.Conn);
                // signdoc takes the Office route and signdocsf the other. Each must embed exactly
                // two images, one per signature bookmark.
                Assert.True(office ? dg.signdoc(id, T.TempDir()) : dg.signdocsf(id, T.TempDir()));
                Assert.Equal(2, T.Bilder(new DocGet(T.Conn).GetDoc(id).dokument));
            }
        }

        [Fact]
        public void Generate_Doc_EDOKA_in_Office_Word_Excel_und_PDF()
        {
            string dir = T.TempDir();
            foreach (bool fillOffice in new[] { true, false })
            {
                var docdata = new clsDocData { Erstellung_in_Office = true, FillOffice = fillOffice };
                // The trailing true marks the document type for creation in Office. No stored
                // document is given, so generation starts from the template.
                string id = T.Dokument(T.Docx(T.Tm("Name", "alt"), T.P("Ort: &ort&")), "DOCX", "docx", null, "", true);
                T.Werte(id, "Name", "&name&", "Meier", "", "&ort&", "Bern");
                T.Sql("insert into makro values (@p0, 'Makro1', '', 1)", id);
                clsdok doc = new DocGenerator_from_EDOKA(T.Conn, dir, "", "", 0).Generate_Doc_EDOKA(id, ref docdata);
                Assert.Equal("W", doc.doktype);
                //Word füllt nur die Textmarken, SyncFWord auch die Feldnamen
                Assert.Equal(fillOffice ? "MeierOrt: &ort&" : "MeierOrt: Bern", T.Text(doc.dokument));

                string xid = T.Dokument(T.Xlsx(wb => wb.AddWorksheet("S")), "XLSX", "xlsx", null, "", true);
                // For Excel a stored value with no bookmark uses the field name B2 as the cell
                // address.
                T.Werte(xid, "", "B2", "Meier");
                doc = new DocGenerator_from_EDOKA(T.Conn, dir, "", "", 0).Generate_Doc_EDOKA(xid, ref docdata);
                Assert.Equal("X", doc.doktype);
                using (var wb = T.Excel(doc.dokument)) Assert.Equal("Meier", wb.Worksheet(1).Cell("B2").GetString());
            }
            string pdf = new DocGen(T.Conn).geneate_dummy_pdf("x");
            string pid = T.Dokument(Convert.FromBase64String(pdf), "PDF", "pdf", null, "", true);
            var pdata = new clsDocData { Erstellung_in_Office = true };
            clsdok p = new DocGenerator_from_EDOKA(T.Conn, dir, "", "", 0).Generate_Doc_EDOKA(pid, ref pdata);
            // A PDF passes through unchanged, typed "P".
            Assert.Equal(new[] { "P", pdf }, new[] { p.doktype, p.dokument });
        }

        [Fact]
        public void Generate_Doc_EDOKA_remove_signature_leert_die_Unterschriften_der_Vorlage()
        {
            string id = T.Dokument(T.Docx(T.Tm("UnterschriftLinks", "Sig L"), T.Tm("UnterschriftRechts", "Sig R"), T.Tm("Name", "")), "DOCX", "docx");
            T.Werte(id, "Name", "", "Meier");
            var docdata = new clsDocData { remove_signature = true };
            // With remove_signature, the two signature bookmarks lose their text, so only the
            // filled Name value is left in the body.
            Assert.Equal("Meier", T.Text(new DocGenerator_from_EDOKA(T.Conn, T.TempDir(), "", "", 0).Generate_Doc_EDOKA(id, ref docdata).dokument));
        }

        [Fact]
        public void GetDocAsPDF_ErstellungInOffice_ueber_OfficeToPDF()
        {
            byte[] word = T.Docx(T.Abschnittsende("A"), T.P("B"));
            // The final true selects the Office route for GetDocAsPDF. The two-section Word file
            // must still give two pages.
            string id = T.Dokument(word, "DOCX", "docx", word, "D", true);
            clsdok doc = new DocGet(T.Conn).GetDocAsPDF(id, null, T.TempDir());
            Assert.Equal(2, T.Pdf(doc.dokument).PageCount);
            Assert.Equal("docx", doc.extension); //der Office-Weg lässt die Extension
        }

        [Fact]
        public void printWord_speichert_die_Datei_als_PDF_daneben()
        {
            string file = @"X:\docdemo\0FNH8OFO.docx"; //unter Linux ein Dateiname im aktuellen Verzeichnis
            File.WriteAllBytes(file, T.Docx(T.P("Druck")));
            // printWord takes no path, so the file must already exist under this fixed name. It is
            // expected to write the PDF next to it, with ".pdf" added to the name.
            Assert.True(new print().printWord());
            Assert.Equal(1, T.Pdf(Convert.ToBase64String(File.ReadAllBytes(file + ".pdf"))).PageCount);
            File.Delete(file);
            File.Delete(file + ".pdf");
        }
    }
}
