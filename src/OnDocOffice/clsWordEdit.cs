/*
 * Changes Word documents either in memory with DocIO or through Word automation on a temporary
 * file, reading and writing stored content through DB. The signature methods load a stored
 * document, look up each employee's signature image, place it at the UnterschriftLinks and
 * UnterschriftRechts bookmarks, and write the bytes back to the same dokument row.
 * Generate_Word_in_Office fills a Base64 template, runs its macros in Word and returns Base64.
 * word_signature empties the signature bookmarks of a file in place, and OfficeToPDF turns a
 * stored document into PDF.
 */
using System;
using System.IO;
using System.Threading;
using Database;
using DOCGEN.Klassen;
using Helper;
using Model;
using Microsoft.Office.Interop.Word;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace OnDocOffice
{
    //Bearbeitung von Word-Dokumenten über DocIO oder über Word (Office-Automation)
    public class clsWordEdit
    {
        private string connectionstring = "";
        private string resturi = "";
        private string apikey = "";

        public clsWordEdit(string connectionstring, string parameter1, string parameter2, string resturi, string apikey)
        {
            this.connectionstring = connectionstring;
            this.resturi = resturi;
            this.apikey = apikey;
        }

        //Unterschriften über DocIO in das gespeicherte Dokument einfügen
        public bool insert_signaturesf(string dokumentid, string unterschriftlinks, string unterschriftrechts, string tempdir, string doktypenr, int pages)
        {
            DB db = new DB(connectionstring);
            // GetDocumentAsBase64 throws when the id has no row, before anything is changed.
            clsdok doc = db.GetDocumentAsBase64(dokumentid);
            WordDocument wdoc = new WordDocument(new MemoryStream(Convert.FromBase64String(doc.dokument)), FormatType.Word2013);
            SyncFWord sfw = new SyncFWord(resturi, apikey);
            // Insert_Picture skips a missing bookmark or an employee without a signature, so the
            // document is saved back even when nothing was inserted.
            sfw.Insert_Picture(wdoc, "UnterschriftLinks", Get_Unterschrift(db, unterschriftlinks));
            sfw.Insert_Picture(wdoc, "UnterschriftRechts", Get_Unterschrift(db, unterschriftrechts));
            MemoryStream ms = new MemoryStream();
            wdoc.Save(ms, wdoc.ActualFormatType);
            wdoc.Close();
            Save_Dokument(db, dokumentid, ms.ToArray());
            // Returns true whenever no exception occurs.
            return true;
        }

        //Unterschriften über Word in das gespeicherte Dokument einfügen
        public bool insert_signature(string dokumentid, string unterschriftlinks, string unterschriftrechts, string tempdir, string doktypenr, int pages)
        {
            DB db = new DB(connectionstring);
            clsFileHelper fh = new clsFileHelper();
            clsdok doc = db.GetDocumentAsBase64(dokumentid);
            string file = Path.Combine(tempdir, dokumentid + "." + doc.extension);
            fh.SaveBase64ToFile(doc.dokument, file);
            Application word = new Application();
            Document wdoc = word.Documents.Open(file);
            string[,] unterschriften = { { "UnterschriftLinks", unterschriftlinks }, { "UnterschriftRechts", unterschriftrechts } };
            for (int i = 0; i < 2; i++)
            {
                string bild = Get_Unterschrift(db, unterschriften[i, 1]);
                // A pair is skipped when the employee has no signature or the bookmark is missing.
                if (bild == "" || !wdoc.Bookmarks.Exists(unterschriften[i, 0])) continue;
                // Word inserts pictures from a file, so the image goes to a temporary file named
                // after the document and bookmark and is deleted right after.
                string bildfile = Path.Combine(tempdir, dokumentid + "_" + unterschriften[i, 0]);
                fh.SaveBase64ToFile(bild, bildfile);
                wdoc.Bookmarks[unterschriften[i, 0]].Range.InlineShapes.AddPicture(bildfile);
                File.Delete(bildfile);
            }
            // The file is saved and Word quits before the bytes are read, so the stored content
            // includes the inserted pictures.
            wdoc.Save();
            wdoc.Close();
            word.Quit();
            Save_Dokument(db, dokumentid, File.ReadAllBytes(file));
            File.Delete(file);
            return true;
        }

        //Unterschrift (Bild als Base64) des Mitarbeiters, "" wenn keine
        private string Get_Unterschrift(DB db, string mitarbeiternr)
        {
            // The DB instance is shared with the caller, so its parameters are cleared first. The
            // result is read from dsdaten, which this query has just replaced.
            db.clear_parameter();
            db.add_parameter("@mitarbeiternr", mitarbeiternr);
            db.Get_Tabledata_Addvar("select dbo.BinaryToBase64(bild) from unterschrift where mitarbeiternr = @mitarbeiternr");
            return db.dsdaten.Tables[0].Rows.Count == 0 ? "" : db.dsdaten.Tables[0].Rows[0][0].ToString();
        }

        private void Save_Dokument(DB db, string dokumentid, byte[] dokument)
        {
            db.clear_parameter();
            // A byte array is sent as bytea, and only the dokument column of the matching row
            // changes.
            db.add_parameter("@dokument", dokument);
            db.add_parameter("@dokumentid", dokumentid);
            db.Get_Tabledata_Addvar("update dokument set dokument = @dokument where dokumentid = @dokumentid");
        }

        //Erstellt das Dokument in Word: Office_Fill_DocIO 1 füllt zuerst SyncFWord, 0 füllt Word die Textmarken; dann laufen die Makros
        public string Generate_Word_in_Office(ref clsDocData docdata, ref clsdok mDocument, string vorlage, string connectionstring, string tempdir, string dokumentid,
            string IOType, string extension, int OfficeSleep, int Office_Fill_DocIO, bool vbfilemanagement, bool editdoc)
        {
            if (Office_Fill_DocIO == 1)
            {
                vorlage = new SyncFWord(resturi, apikey).Generate_Word(vorlage, docdata, "", "", "", false, editdoc);
            }
            clsFileHelper fh = new clsFileHelper();
            string file = Path.Combine(tempdir, dokumentid + "." + extension);
            fh.SaveBase64ToFile(vorlage, file);
            Application word = new Application();
            Document wdoc = word.Documents.Open(file);
            // Word fills only entries with an existing TMBeginn bookmark; entries that have only a
            // FieldName are not written in this path.
            if (Office_Fill_DocIO == 0)
            {
                foreach (clsDocValue docValue in docdata.DocValues)
                {
                    if (docValue.TMBeginn != "" && wdoc.Bookmarks.Exists(docValue.TMBeginn))
                    {
                        wdoc.Bookmarks[docValue.TMBeginn].Range.Text = docValue.Value;
                    }
                }
            }
            foreach (clsDocMacro macro in docdata.DocMacros)
            {
                word.Run(macro.Name);
            }
            // Waits OfficeSleep milliseconds after the macros, before saving.
            Thread.Sleep(OfficeSleep);
            wdoc.Save();
            wdoc.Close();
            word.Quit();
            // Word has already closed the file, so it can be read back and deleted.
            string result = fh.Base64FromFile(file);
            File.Delete(file);
            return result;
        }
    }

    //Entfernt die Unterschriften aus einer Word-Datei (DocIO)
    public class word_signature
    {
        private string connectionstring = "";

        public word_signature(string connectionstring)
        {
            this.connectionstring = connectionstring;
        }

        public void remove_unterschriften_synfusion(string filename)
        {
            // The whole file is read into memory first, so the same path can be overwritten on
            // save.
            WordDocument wdoc = new WordDocument(new MemoryStream(File.ReadAllBytes(filename)), FormatType.Word2013);
            SyncFWord sfw = new SyncFWord("", "");
            sfw.Replace_Fieldtext(ref wdoc, "UnterschriftLinks", "");
            sfw.Replace_Fieldtext(ref wdoc, "UnterschriftRechts", "");
            // FileMode.Create truncates the file, and ActualFormatType keeps its format.
            using (FileStream fs = new FileStream(filename, FileMode.Create)) wdoc.Save(fs, wdoc.ActualFormatType);
            wdoc.Close();
        }
    }

    //Word-Dokument als PDF über Word
    public class OfficeToPDF
    {
        public string word_to_pdf(string dokumentid, string connectionstring, string tempdir)
        {
            clsFileHelper fh = new clsFileHelper();
            clsdok doc = new DB(connectionstring).GetDocumentAsBase64(dokumentid);
            // Example: extension docx gives <id>.docx in tempdir and the PDF at <id>.docx.pdf.
            // Both files are deleted after the PDF is read.
            string file = Path.Combine(tempdir, dokumentid + "." + doc.extension);
            fh.SaveBase64ToFile(doc.dokument, file);
            new OfficePrinter.OnDocOffice().PrintWordToPDF(file, file + ".pdf");
            string result = fh.Base64FromFile(file + ".pdf");
            File.Delete(file);
            File.Delete(file + ".pdf");
            return result;
        }
    }
}
