/*
 * Shared test helpers: database access through Npgsql, and builders and readers for Word, Excel,
 * PNG and PDF data. Template, document type and document rows are numbered from one static
 * counter, and bookmark ids from another. Together with the one-time truncate in the static
 * constructor, each run starts from empty tables and gets unique keys. Parallel test runs are
 * turned off because all tests share these counters and one database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Npgsql;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DOCGEN.Tests
{
    //Testdaten: Datenbank (DOCGEN_DB), Word-, Excel- und PDF-Dateien
    static class T
    {
        /// <summary>
        /// Uses the DOCGEN_DB environment variable when set, otherwise a local default connection.
        /// </summary>
        public static readonly string Conn = Environment.GetEnvironmentVariable("DOCGEN_DB") ?? "Host=127.0.0.1;Username=docgen;Password=docgen;Database=docgen;Search Path=dbo";
        /// <summary>
        /// nr numbers templates, document types and documents. tm gives bookmark ids that are
        /// unique within the process.
        /// </summary>
        static int nr = 0, tm = 0;

        static T()
        {
            new Database.DB(); //setzt wie im Programm den Npgsql-Schalter, bevor Npgsql ihn liest
            Sql("truncate dokument, dokumenttyp, office_vorlage_datei, dokumentwert, makro, unterschrift, pdf_parameter, ondoc_qdf_parameter, ondoc_update_pdf_document_fields");
        }

        public static object Sql(string sql, params object[] werte)
        {
            using (var conn = new NpgsqlConnection(Conn))
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                for (int i = 0; i < werte.Length; i++) cmd.Parameters.AddWithValue("p" + i, werte[i] ?? DBNull.Value);
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        //Vorlage mit Dokumenttyp derselben Nummer
        public static int Vorlage(byte[] vorlage, string typ, string ext, bool office = false, string compat = null)
        {
            // The dokumenttyp row points to the template with the same number, so one number
            // identifies both, e.g. n = 3 gives template 3 and type 3.
            int n = ++nr;
            Sql("insert into office_vorlage_datei values (@p0, @p1, @p2, @p3, '')", n, vorlage, typ, ext);
            Sql("insert into dokumenttyp values (@p0, 'Test', @p0, @p1, @p2)", n, compat, office);
            return n;
        }

        //Dokument mit eigener Vorlage; Unterschriften der Mitarbeiter 1 (links) und 2 (rechts)
        public static string Dokument(byte[] vorlage, string typ, string ext, byte[] dokument = null, string doktype = "", bool office = false)
        {
            int n = Vorlage(vorlage, typ, ext, office);
            // Zero-padding to 16 digits gives 22-character ids, e.g. n = 7 gives
            // "TESTDK0000000000000007".
            string id = "TESTDK" + n.ToString("D16");
            Sql("insert into dokument (dokumentid, dokumenttypnr, dokument, doktype, extension, unterschriftlinks, unterschriftrechts) values (@p0, @p1, @p2, @p3, @p4, '1', '2')", id, n, dokument, doktype, ext);
            // The signature images are inserted only by the first call. Later calls hit the
            // conflict and keep the existing rows.
            Sql("insert into unterschrift values ('1', @p0), ('2', @p0) on conflict do nothing", Png());
            return id;
        }

        public static void Werte(string id, params string[] tm_feld_wert)
        {
            // The arguments come in triples of bookmark, field name and value. A count that is not
            // a multiple of 3 ends in an index error.
            for (int i = 0; i < tm_feld_wert.Length; i += 3)
                Sql("insert into dokumentwert values (@p0, @p1, '', @p2, @p3)", id, tm_feld_wert[i], tm_feld_wert[i + 1], tm_feld_wert[i + 2]);
        }

        public static byte[] Docx(params OpenXmlElement[] inhalt) { return Docx(WordprocessingDocumentType.Document, inhalt); }

        public static byte[] Docx(WordprocessingDocumentType typ, params OpenXmlElement[] inhalt)
        {
            MemoryStream ms = new MemoryStream();
            // The package is flushed when the document is disposed. That is why the stream is read
            // only after the using block.
            using (var doc = WordprocessingDocument.Create(ms, typ))
                doc.AddMainDocumentPart().Document = new Document(new Body(inhalt.Concat(new[] { new SectionProperties() })));
            return ms.ToArray();
        }

        public static Paragraph P(string text) { return new Paragraph(new Run(new Text(text))); }

        //Absatz, der einen Abschnitt beendet
        public static Paragraph Abschnittsende(string text) { return new Paragraph(new ParagraphProperties(new SectionProperties()), new Run(new Text(text))); }

        public static Paragraph Tm(string name, string text)
        {
            // Ids count up across all bookmarks in the process, so several Tm calls in one
            // document never share an id.
            string id = (++tm).ToString();
            return new Paragraph(new BookmarkStart { Name = name, Id = id }, new Run(new Text(text)), new BookmarkEnd { Id = id });
        }

        /// <summary>
        /// Opens read-only. The caller must dispose the returned document.
        /// </summary>
        public static WordprocessingDocument Word(string b64) { return WordprocessingDocument.Open(new MemoryStream(Convert.FromBase64String(b64)), false); }
        public static string Text(string b64) { using (var doc = Word(b64)) return doc.MainDocumentPart.Document.Body.InnerText; }
        /// <summary>
        /// Counts the image parts of the main document, which is how the signature tests check that
        /// images were inserted.
        /// </summary>
        public static int Bilder(string b64) { using (var doc = Word(b64)) return doc.MainDocumentPart.ImageParts.Count(); }

        public static byte[] Xlsx(Action<XLWorkbook> fuellen)
        {
            using (var wb = new XLWorkbook())
            {
                fuellen(wb);
                MemoryStream ms = new MemoryStream();
                wb.SaveAs(ms);
                return ms.ToArray();
            }
        }

        public static XLWorkbook Excel(string b64) { return new XLWorkbook(new MemoryStream(Convert.FromBase64String(b64))); }

        public static byte[] Png()
        {
            MemoryStream ms = new MemoryStream();
            // A blank 40 × 20 PNG, used as the signature image.
            using (Bitmap bmp = new Bitmap(40, 20)) bmp.Save(ms, ImageFormat.Png);
            return ms.ToArray();
        }

        public static PdfDocument Pdf(string b64) { return PdfReader.Open(new MemoryStream(Convert.FromBase64String(b64)), PdfDocumentOpenMode.ReadOnly); }

        //Die Bilder (XObjects) jeder Seite
        public static List<byte[]>[] PdfBilder(string b64)
        {
            // For each page, takes every entry of its /XObject resources and returns the raw
            // stream bytes. This lets tests compare rendered pages by their image data.
            return Pdf(b64).Pages.Cast<PdfPage>().Select(p => p.Resources.Elements.GetDictionary("/XObject").Elements.Values
                .Select(v => ((PdfDictionary)((PdfSharpCore.Pdf.Advanced.PdfReference)v).Value).Stream.Value).ToList()).ToArray();
        }

        public static string PdfText(string b64)
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, Convert.FromBase64String(b64));
            // Runs the pdftotext tool with "-" as output, so the text comes back on standard
            // output.
            Process p = Process.Start(new ProcessStartInfo("pdftotext", file + " -") { RedirectStandardOutput = true, UseShellExecute = false });
            string text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
        }

        public static string TempDir()
        {
            // The returned path ends with "/", so callers append file names directly.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
