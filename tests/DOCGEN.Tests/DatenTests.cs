/*
 * xUnit tests that check document creation and data loading against a PostgreSQL database filled
 * by the helper class T. GenDocID writes a dokument row. generate_docdata merges stored values
 * with CLMDocItems overrides. Generate_Doc_EDOKA on a QDF type fills a file template, starts an
 * external editor and removes the row. Each test builds its own template and document numbers, so
 * tests do not depend on each other's rows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DOCGEN.Generator;
using Model;
using Xunit;

namespace DOCGEN.Tests
{
    public class DatenTests
    {
        [Fact]
        public void GenDocID_erstellt_Dokument_nur_mit_EDOKA_Werten()
        {
            // The template and its document type share one number, so the inserted dokument row is
            // checked against that same value. The returned id is expected to be 22 characters.
            int vorlage = T.Vorlage(T.Docx(T.P("x")), "DOCX", "docx");
            var docdata = new clsDocData { VorlageNr = vorlage.ToString(), PartnerNr = "4711", Ersteller = "12", UseEDOKA_Values = "True" };
            string id = new DocGen(T.Conn).GenDocID(docdata, false, "");
            Assert.Equal(22, id.Length);
            Assert.Equal(vorlage, T.Sql("select dokumenttypnr from dokument where dokumentid = @p0 and partnernr = '4711'", id));
            // With UseEDOKA_Values cleared, GenDocID is expected to return an empty string instead
            // of creating a document.
            docdata.UseEDOKA_Values = "";
            Assert.Equal("", new DocGen(T.Conn).GenDocID(docdata, false, ""));
        }

        [Fact]
        public void generate_docdata_liest_Werte_und_Makros_CLM_uebersteuert()
        {
            string id = T.Dokument(T.Docx(T.P("x")), "DOCX", "docx");
            T.Werte(id, "TM1", "&name&", "Meier", "TM2", "&ort&", "Bern", "TM3", "&plz&", "3000");
            // Macros are inserted in reverse of their last column (2 before 1), so the expected
            // order Erstes, Zweites shows that generate_docdata sorts by that column rather than
            // by insert order.
            T.Sql("insert into makro values (@p0, 'Zweites', 'B', 2), (@p0, 'Erstes', 'A', 1)", id);
            var docdata = new clsDocData();
            docdata.CLMDocItems.Add(new CLMDocItem { field = "&name&", itemvalue = "Muster" });
            docdata.CLMDocItems.Add(new CLMDocItem { bmstart = "TM2", itemvalue = "Basel" });
            // Overrides match either by field name or by bookmark start: &name& becomes Muster and
            // TM2 becomes Basel. The empty itemvalue for &plz& leaves the stored 3000 in place, so
            // empty overrides are skipped.
            docdata.CLMDocItems.Add(new CLMDocItem { field = "&plz&", itemvalue = "" });
            new DocGenerator_from_EDOKA(T.Conn).generate_docdata(id, ref docdata);
            Assert.Equal(new[] { "Muster", "Basel", "3000" }, docdata.DocValues.Select(v => v.Value));
            Assert.Equal(new[] { "Erstes", "Zweites" }, docdata.DocMacros.Select(m => m.Name));
        }

        [Fact]
        public void Generate_Doc_EDOKA_QDF_fuellt_Vorlage_startet_Editor_und_loescht_Einzeldokument()
        {
            string dir = T.TempDir();
            File.WriteAllText(dir + "vorlage.qdf", "Name=&name& Meldung=&meldungs_nr&");
            // The editor script copies the file it receives to a .offen file, which lets the test
            // see that the editor was started with the generated file.
            File.WriteAllText(dir + "editor.sh", "#!/bin/sh\ncp \"$1\" \"$1.offen\"\n");
            Process.Start("chmod", "+x " + dir + "editor.sh").WaitForExit();
            // Deletes all rows first, so the single parameter row is the one Generate_Doc_EDOKA
            // reads.
            T.Sql("delete from ondoc_qdf_parameter; insert into ondoc_qdf_parameter values (1, @p0, @p1, 1)", dir + "vorlage.qdf", dir + "editor.sh");
            string id = T.Dokument(null, "QDF", "qdf");
            T.Werte(id, "", "&name&", "Meier");
            var docdata = new clsDocData { Bezeichnung = "QDF Schadenmeldung" };

            clsdok doc = new DocGenerator_from_EDOKA(T.Conn, dir, "", "", 0).Generate_Doc_EDOKA(id, ref docdata);

            Assert.Equal("QDF", doc.extension);
            Assert.Matches(@"^Name=Meier Meldung=\d+$", File.ReadAllText(dir + id + ".qdf"));
            // The editor runs asynchronously. This polls up to 100 times at 100 ms, about 10
            // seconds, before asserting.
            for (int i = 0; i < 100 && !File.Exists(dir + id + ".qdf.offen"); i++) Thread.Sleep(100);
            Assert.True(File.Exists(dir + id + ".qdf.offen"));
            // After the QDF file is handed to the editor, the document row is expected to be gone.
            Assert.Equal(0L, T.Sql("select count(*) from dokument where dokumentid = @p0", id));
        }

        [Fact]
        public void ConvertFileToBase64_liest_die_Datei()
        {
            string file = T.TempDir() + "daten.bin";
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 250 });
            // Expects the standard Base64 encoding of the four raw bytes written to the file.
            Assert.Equal("AQID+g==", new DocGet(T.Conn).ConvertFileToBase64(file));
        }
    }
}
