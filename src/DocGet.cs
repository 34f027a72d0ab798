/*
 * Loads stored documents as Base64 and turns them into PDF with Syncfusion. GetDoc fetches the raw
 * document and, when its stored type is empty, detects the type by trying to open the bytes as
 * Word, then as Excel, then as PDF. GetDocAsPDF dispatches on the first letter of that type to the
 * Word or Excel converter and returns PDFs unchanged. Convert_Word_To_PDF either converts directly
 * or, when parameter rows are given, edits the document, splits it into parts, builds numbered
 * copies and merges their PDFs. The detection helpers write the detected format into docfiletype,
 * which is never reset.
 */
using Database;
using DOCGEN.Klassen;
using Model;
using Newtonsoft.Json;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.ExcelToPdfConverter;
using Syncfusion.Licensing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using Syncfusion.XlsIO;
using System;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using WordDocument = Syncfusion.DocIO.DLS.WordDocument;

namespace DOCGEN
{
    //****************************************************************
    //******New Logic - Docoment to Base64 ***************************
    //*****************************************************************

    public class DocGet
    {
        private string connectionstring = "";
        private string URI = "https://localhost:44334/";
        /// <summary>
        /// Is_WordDocument writes the DocIO format name here and Is_ExcelDocument writes the Excel
        /// version name; only a successful probe writes it, so the value comes from the last probe
        /// that succeeded.
        /// </summary>
        public string docfiletype { get; set; } = "";
        
        /// <summary>
        /// The license is registered on construction, as in DocGen, before any conversion method
        /// can run.
        /// </summary>
        public DocGet(string Connectionstring)
        {
            connectionstring = Connectionstring;
            Lic();
        }
        //SyncF
        public void Lic()
        {
            string syncflicense = "YOUR-SYNCFUSION-LICENSE-KEY";
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(syncflicense);
        }
        //Prüft die Extension und gibt diese zurück. Prüft Worddokumente Exceldokumente und PDF Dokumente (Inhalte) bei anderen
        //Dateien wird nur die Extension zurückgegeben.
        public string test_filetype(string filename)
        {
            var bytes = ConvertFileToBase64(filename);

            // The Excel probe gets its own stream at position 0, so it does not depend on what the
            // Word probe did to the first stream.
            using (MemoryStream memStream = new MemoryStream(Convert.FromBase64String(bytes)))
            using (MemoryStream memStream1 = new MemoryStream(Convert.FromBase64String(bytes)))
            {
                try
                {
                    if (Is_WordDocument(memStream))
                    {
                        return "Word";
                    }
                    else
                    {
                        if (Is_ExcelDocument(memStream1))
                        {
                            return "Excel";
                        }
                        else
                        {
                            // The PDF check works on the Base64 string instead of either stream.
                            if (Is_PDFDocument(bytes))
                            {
                                return "PDF";
                            }
                        }
                    }
                }
                catch
                {
                    return "";
                }
                finally
                {
                    memStream.Dispose();
                    memStream1.Dispose();
                }
                return "";
            }
        }




        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        // Holt eine Vorlage aus der Datenbank
        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        public string get_word_vorlage(int vorlagenr, int dokumenttypnr)
        {
            Database.DB db = new Database.DB(connectionstring);
            string sql = "Select dbo.BinaryToBase64(vorlage) as Data from office_vorlage_datei where office_vorlage_dateinr=" + vorlagenr.ToString();
            db.Get_Tabledata(sql);
            // Rows[0] is read without a check, so an unknown template number throws
            // IndexOutOfRangeException.
            string b64 = db.dsdaten.Tables[0].Rows[0][0].ToString();
            MemoryStream memStream = new MemoryStream(Helper.EncodeExtensions.DecodeBase642ByteArray(b64));
            WordDocument wdoc = new WordDocument(memStream, Syncfusion.DocIO.FormatType.Word2013);
            // isnull turns a NULL compatibility mode into an empty string, so
            // set_compatibilitymode always receives a string; a missing document type still throws
            // on Rows[0].
            db.Get_Tabledata("Select isnull(CompatibilityMode,'') from dokumenttyp where dokumenttypnr=" + dokumenttypnr.ToString());
            // The SyncFWord instance gets an empty REST URI and key, and only
            // set_compatibilitymode is called on it.
            DOCGEN.Klassen.SyncFWord sc = new DOCGEN.Klassen.SyncFWord("","");
            sc.set_compatibilitymode(ref wdoc, db.dsdaten.Tables[0].Rows[0][0].ToString());
            sc = null;
            // ActualFormatType is the format DocIO found when it read the bytes, not the Word2013
            // format passed to the constructor.
            var fileext = wdoc.ActualFormatType;
            MemoryStream outMemStream = new MemoryStream();

            // Only a format whose upper-cased name equals "DOTMXXX" is saved as Word2007; every
            // other format, for example Docx, is written back in the format it was read as.
            if (fileext.ToString().ToUpper() == "DOTMXXX")
            {
                wdoc.Save(outMemStream, Syncfusion.DocIO.FormatType.Word2007);
            }
            else
            {
                wdoc.Save(outMemStream, fileext);

            }


            wdoc.Close();
            wdoc.Dispose();
            // The output bytes are taken after the document is closed; outMemStream itself is not
            // closed here.
            byte[] outbytes = outMemStream.ToArray();
            memStream.Close();
            memStream.Dispose();
            return Convert.ToBase64String(outbytes);
        }

        /// <summary>
        /// Uses the same probe order as test_filetype but takes Base64 and returns the one-letter
        /// codes W, X or P that GetDocAsPDF switches on, or "" when nothing matched.
        /// </summary>
        public string Get_FileType(string b64)
        {
            using (MemoryStream memStream = new MemoryStream(Convert.FromBase64String(b64)))
            using (MemoryStream memStream1 = new MemoryStream(Convert.FromBase64String(b64)))
            {
                try
                {
                    if (Is_WordDocument(memStream))
                    {
                        return "W";
                    }
                    else
                    {
                        if (Is_ExcelDocument(memStream1))
                        {
                            return "X";
                        }
                        else
                        {
                            if (Is_PDFDocument(b64))
                            {
                                return "P";
                            }
                        }
                    }
                }
                catch
                {
                    return "";
                }
                finally
                {
                    memStream.Dispose();
                    memStream1.Dispose();
                }
                return "";
            }
        }

        // Als PDF. Holt die PDF-Parameter des Dokuments und erstellt daraus das PDF.
        public clsdok GetDocAsFinalPDF(string DocID)
        {
            Database.DB db = new Database.DB(this.connectionstring);
            db.clear_parameter();
            db.add_parameter("@dokumentid", DocID);
            // Rows are applied in sort order, which matters for the copy assignment, where the
            // first row with a higher Kopienummer decides which part a copy gets.
            db.Get_Tabledata_Addvar("select * from Relaunch_View_PDF_Parameter where dokumentid=@dokumentid order by sort");

            return GetDocAsPDF(DocID, db.dsdaten.Tables[0], "", false);
        }
        //Abfrage ob das Dokument ein Wordt-Dokument ist --> generiert PDF und gibt es zurück
        public clsdok GetDocAsPDF(string Docid, DataTable pdfparameters = null, string tempdir="", bool schnellansicht = false)
        {
            // The document is fetched before any check, so a caught conversion error can still
            // return it in its original form.
            clsdok doc = GetDoc(Docid);

            Database.DB db = new Database.DB(this.connectionstring);
            db.clear_parameter();
            db.add_parameter("@dokumentid", Docid);
            db.Get_Tabledata_Addvar("Select dokumenttypnr from dokument where dokumentid=@dokumentid");
            // This read happens outside the try, so a missing dokument row throws to the caller
            // instead of returning the document.
            int docnr = System.Convert.ToInt32(db.dsdaten.Tables[0].Rows[0][0]);

            // Any row for this document type turns field updating off; for example, a count of 2
            // gives FieldUpdate false and a count of 0 keeps it true.
            db.Get_Tabledata("Select count(*) from dbo.OnDoc_Update_PDF_Document_Fields where dokumenttypnr=" + docnr.ToString());
            bool FieldUpdate = true;
            if (System.Convert.ToInt32(db.dsdaten.Tables[0].Rows[0][0]) > 0)
            {
                FieldUpdate = false;
            }

            db = null;
            try
            {
                // Only the first letter decides, so "Word" and "W" both take the Word path. An
                // empty doktype makes Substring throw, and the catch then returns the document
                // unconverted.
                switch (doc.doktype.ToUpper().Substring(0, 1))

                {
                    case "D":
                    case "W":
                        // Quick view skips the Office lookup, converts directly and leaves the
                        // extension as stored.
                        if (schnellansicht == true)
                        {
                            doc.dokument = this.Convert_Word_To_PDF(doc.dokument.ToString(), pdfparameters, false, FieldUpdate);
                            return doc;
                        }
                        else
                        {
                            Database.DB db1 = new Database.DB(this.connectionstring);
                            // Checks whether the document type is flagged for creation in Office;
                            // if it is, the Office-based converter produces the PDF from the
                            // stored document and tempdir.
                            string sqlx = "SELECT dbo.dokumenttyp.ErstellungInOffice FROM dbo.dokument INNER JOIN  dbo.dokumenttyp ON dbo.dokument.dokumenttypnr = dbo.dokumenttyp.dokumenttypnr where dbo.dokument.dokumentid=@dokumentid";
                            db1.clear_parameter();
                            db1.add_parameter("@dokumentid", Docid);
                            db1.Get_Tabledata_Addvar(sqlx);
                            // Any failure in the lookup or the Office conversion is swallowed, and
                            // control falls through to the Syncfusion conversion below, as it does
                            // when the flag is false.
                            try
                            {
                                if (System.Convert.ToBoolean(db1.dsdaten.Tables[0].Rows[0]["Erstellunginoffice"]))
                                {
                                    OnDocOffice.OfficeToPDF offpdf = new OnDocOffice.OfficeToPDF();
                                    doc.dokument = offpdf.word_to_pdf(Docid, this.connectionstring,tempdir);
                                    offpdf = null;
                                    return doc;
                                }
                            }
                            catch
                            {

                            }
                            finally
                            {
                                db1 = null;
                            }


                            // useseettings is false here, so form fields are not explicitly
                            // preserved in this conversion.
                            doc.dokument = this.Convert_Word_To_PDF(doc.dokument.ToString(), pdfparameters, false, FieldUpdate);
                            doc.extension = "pdf";
                            return doc;
                        }
                    case "X":
                        // Excel content goes through XlsIO; the extension is set to pdf after the
                        // call returns.
                        doc.dokument = Convert_Excel_To_PDF(doc.dokument.ToString());
                        doc.extension = "pdf";
                        return doc;
                    // PDFs and any other type letter are returned exactly as fetched.
                    case "P":
                        return doc;
                    default:
                        return doc;

                }



            }
            catch
            {
                // Any exception during conversion returns the document as fetched, still in its
                // original format and extension.
                return doc;
            }

        }
        //Holt ein Dokument (Ungekanntes Doctype) als Base64 vrom Server zurück.
        public clsdok GetDoc(string Docid)
        {
    
            Database.DB db = new Database.DB(this.connectionstring);
            // The database helper supplies the Base64 content and the stored type.
            clsdok doc = db.GetDocumentAsBase64(Docid);

            if (doc.doktype == "")
            {
                // Detection runs only when no type is stored; if nothing matches, the type stays
                // "", and GetDocAsPDF then returns the document unconverted.
                doc.doktype = Get_FileType(doc.dokument);

            }




            return doc;

        }

        //Helper um ein physikalsiches Dokument als Base64 einzulesen.
        public string ConvertFileToBase64(string fileName)
        {
            var base64String = "";

            // FileMode.Open throws if the file does not exist; the stream is closed by both the
            // explicit Close and the using block.
            using (var fileStream = new FileStream(fileName, FileMode.Open))
            {
                var binaryReader = new BinaryReader(fileStream);

                // The length is converted to Int32, so a file larger than Int32.MaxValue bytes
                // (about 2 GB) throws OverflowException here.
                var bytes = binaryReader.ReadBytes(Convert.ToInt32(fileStream.Length));
                base64String = Convert.ToBase64String(bytes);

                fileStream.Close();

                return base64String;
            }
        }
        //Rohdaten Document wird als Stream übergeben. Prüft auf ein Word Docoment
        private bool Is_WordDocument(MemoryStream stream)
        {
            // Success means DocIO opened the stream; the format it actually found is recorded in
            // docfiletype.
            WordDocument wdoc = new WordDocument();
            try
            {
                wdoc.Open(stream, Syncfusion.DocIO.FormatType.Word2013);
                string fileext = "";
                fileext = wdoc.ActualFormatType.ToString();
                docfiletype = fileext;
                return true;
            }
            catch
            {

                return false;
            }
            finally
            {
                // The document is disposed on success and on failure alike.
                wdoc.Dispose();
                wdoc = null;
            }


        }



        /// <summary>
        /// Probes Word and then Excel on the same stream and does not check for PDF, unlike
        /// Get_FileType, which gives each probe a fresh stream.
        /// </summary>
        public string check_office_application(string source)
        {
            MemoryStream memStream = new MemoryStream(Convert.FromBase64String(source));

            if (Is_WordDocument(memStream))
            {
                memStream.Close();
                memStream = null;
                return "Word";

            }
            else
            {
                if (Is_ExcelDocument(memStream))
                {
                    memStream.Close();
                    memStream = null;
                    return "Excel";
                }
                else
                {
                    return "";
                }
            }

        }
        //Rohdaten Document wird als Stream übergeben. Prüft auf ein Excel Docoment
        private bool Is_ExcelDocument(MemoryStream stream)
        {

            ExcelEngine excelEngine = new ExcelEngine();
            IApplication appExcel = excelEngine.Excel;
            IWorkbook workbook;
            try
            {
                string fileext = "";
                workbook = appExcel.Workbooks.Open(stream);
                fileext = workbook.Version.ToString();
                docfiletype = fileext;
                return true;

            }
            catch
            {

                return false;
            }
            finally
            {
                // The engine is disposed in every case, including after a failed open.
                excelEngine.Dispose();
                workbook = null;
                appExcel = null;
                excelEngine = null;
            }

        }
        //Versucht anhand der Base64 String ein PDF-Konformes Dokument zu erstellen. 
        //bei Formatfehlern wird false zurückgegeben
        private bool Is_PDFDocument(string b64)
        {

            //Load the PDF document
            PdfLoadedDocument doc = null;
            try
            {
                doc = new PdfLoadedDocument(Helper.EncodeExtensions.DecodeBase642ByteArray(b64));
                return true;
            }
            catch
            {

                return false;
            }
            finally
            {
                doc = null;

            }



        }
        //Konvertiert eine übergebenes Worddokument in PDF
        // Datatable enthält Konvertierungsparameter. 
        // useseettings steuert pdfsettings
        // update fields steuert ob feldwerte vor / beim erzeugen aktualisiert werden sollen
        public string Convert_Word_To_PDF(string document,
            DataTable pdfparameters = null, 
            bool useseettings = false, 
            bool updatefields = true )
        {
            // The input must be Base64 Word content; it is opened with the Word2013 format.
            MemoryStream memStream = new MemoryStream(Convert.FromBase64String(document));
            WordDocument wordDocument = new WordDocument(memStream, Syncfusion.DocIO.FormatType.Word2013);
            // The same flag is copied into the converter settings on the plain path, so false
            // turns off both the refresh here and the refresh during conversion.
            if (updatefields == true)
            {
                wordDocument.UpdateDocumentFields();
            }
           
            // A null or empty parameter table takes the plain path, and any rows switch to the
            // parameter-driven path.
            if (pdfparameters == null || pdfparameters.Rows.Count == 0)
            {

                using (Syncfusion.DocToPDFConverter.DocToPDFConverter converter = new Syncfusion.DocToPDFConverter.DocToPDFConverter())
                {
                    converter.Settings.EmbedFonts = true;
                    // The two branches differ only in PreserveFormFields, which a true
                    // useseettings turns on; both embed fonts and render images at 640 dpi and
                    // quality 100.
                    if (useseettings == true)
                    {
                        converter.Settings.UpdateDocumentFields = updatefields;
                        converter.Settings.EnableAlternateChunks = true;
                        converter.Settings.AutoDetectComplexScript = true;
                        converter.Settings.ImageResolution = 640;
                        converter.Settings.ImageQuality = 100;
                        converter.Settings.PreserveFormFields = true;
                        
                        
                    }
                    else
                    {
                        converter.Settings.UpdateDocumentFields = updatefields;
                        converter.Settings.EnableAlternateChunks = true;
                        converter.Settings.AutoDetectComplexScript = true;
                        converter.Settings.ImageResolution = 640;
                        converter.Settings.ImageQuality = 100;

                    }


                    using (PdfDocument pdfDocument = converter.ConvertToPDF(wordDocument))
                    {
                        // The PDF is saved to memory and returned as Base64.
                        MemoryStream ms = new MemoryStream();
                        pdfDocument.Save(ms);
                        byte[] byteArray = ms.ToArray();
                        return Convert.ToBase64String(byteArray);
                    }
                }

            }
            else //PDF-Specials like Colorfalterteilung
            {
               
                // wrddok holds the two parts of a split, and wrddokkopie holds the output copies
                // indexed by Kopienummer, so copy numbers 0 to 2 fit.
                WordDocument[] wrddok = new WordDocument[2];
                WordDocument[] wrddokkopie = new WordDocument[3];
                Boolean splitdokument = false;

                SyncFWord wd = new SyncFWord("","");
                // First pass: Funktion 1 rows edit the whole document before any split.
                // OfficeElementType 2 replaces field text, 4 replaces old text with new text, and
                // 3 does nothing.
                foreach (DataRow dr in pdfparameters.Rows)
                {
                    if (dr["Funktion"].ToString() == "1")
                    {

                        switch (dr["OfficeElementType"].ToString())
                        {

                            case "2":
                                wd.Replace_Fieldtext(ref wordDocument, dr["OfficeElement"].ToString(), dr["OfficeElementInhaltNeu"].ToString());
                                break;
                            case "3":

                                break;
                            case "4":

                                wd.Replace_Text(ref wordDocument, dr["OfficeElementInhaltAlt"].ToString(), dr["OfficeElementInhaltNeu"].ToString());
                                break;
                        }



                    }

                }
                // Second pass: each Funktion 2 row splits at the number in OfficeElementInhaltneu
                // into part 1 and part 2, and a later such row replaces the earlier parts.
                foreach (DataRow dr in pdfparameters.Rows)
                {

                    if (dr["Funktion"].ToString() == "2")
                    {
                        wrddok[0] = new WordDocument();
                        wrddok[1] = new WordDocument();

                        wd.SplitDocument(ref wordDocument, ref wrddok[0], Convert.ToInt32(dr["OfficeElementInhaltneu"]));
                        wd.SplitDocument_Part2(ref wordDocument, ref wrddok[1], Convert.ToInt32(dr["OfficeElementInhaltneu"]));
                        splitdokument = true;


                    }

                }

                if (splitdokument == false)
                {
                    wrddokkopie[0] = wrddok[0];
                }
                else
                {
                    // Copy 0 is always part 1. Each later row whose Kopienummer is higher than any
                    // seen so far gets part dokumentteil, counted from 1. For example, rows 1/2
                    // and then 2/1 give the copies part1, part2, part1.
                    wrddokkopie[0] = wrddok[0];
                    int counter = 0;

                    foreach (DataRow dr in pdfparameters.Rows)
                    {
                        if (Convert.ToInt32(dr["Kopienummer"]) > counter)
                        {
                            counter = Convert.ToInt32(dr["Kopienummer"]);
                            wrddokkopie[counter] = wrddok[Convert.ToInt32(dr["dokumentteil"]) - 1];

                        }

                    }



                    // Third pass: Funktion 3 rows edit one copy chosen by Kopienummer and refresh
                    // its fields after each edit.
                    foreach (DataRow dr in pdfparameters.Rows)
                    {


                        if (dr["Funktion"].ToString() == "3")
                        {

                            switch (dr["OfficeElementType"].ToString())
                            {

                                case "2":
                                    // Copies that share a part are the same WordDocument object,
                                    // so an edit made through one copy also appears in every other
                                    // copy of that part.
                                    wordDocument = wrddokkopie[Convert.ToInt32(dr["Kopienummer"])];
                                    wd.Replace_Fieldtext(ref wordDocument, dr["OfficeElement"].ToString(), dr["OfficeElementInhaltNeu"].ToString());
                                    wordDocument.UpdateDocumentFields();
                                    wrddokkopie[Convert.ToInt32(dr["Kopienummer"])] = wordDocument;

                                    break;
                                case "3":

                                    break;
                                case "4":
                                    wordDocument = wrddokkopie[Convert.ToInt32(dr["Kopienummer"])];
                                    wd.Replace_Text(ref wordDocument, dr["OfficeElementInhaltAlt"].ToString(), dr["OfficeElementInhaltNeu"].ToString());
                                    wordDocument.UpdateDocumentFields();
                                    wrddokkopie[Convert.ToInt32(dr["Kopienummer"])] = wordDocument;
                                    break;
                            }



                        }

                    }

                    // All three slots are converted separately and merged in index order, starting
                    // with copy 0.
                    Syncfusion.Pdf.PdfDocument mergeddoc = new PdfDocument();
                    Syncfusion.Pdf.PdfDocument[] docprt = new PdfDocument[wrddokkopie.Length];

                    for (int i = 0; i < wrddokkopie.Count(); i++)
                    {

                        using (Syncfusion.DocToPDFConverter.DocToPDFConverter converter = new Syncfusion.DocToPDFConverter.DocToPDFConverter())
                        {
                            wordDocument = wrddokkopie[i];
                            converter.Settings.EmbedFonts = true;
                            docprt[i] = converter.ConvertToPDF(wrddokkopie[i]);

                        }
                    }

                    // Merge takes streams, so each part PDF is first saved to its own
                    // MemoryStream.
                    MemoryStream[] ms = new MemoryStream[docprt.Count()];
                    for (int i = 0; i < docprt.Count(); i++)
                    {
                        ms[i] = new MemoryStream();
                        docprt[i].Save(ms[i]);
                    }

                    PdfDocumentBase.Merge(mergeddoc, ms);

                    MemoryStream retms = new MemoryStream();
                    mergeddoc.Save(retms);
                    byte[] retbyteArray = retms.ToArray();
                    return Convert.ToBase64String(retbyteArray);
                }


                return "";
            }


        }
        //Konvertiert ein Excel Dokument in PDF
        public string Convert_Excel_To_PDF(string document)
        {
            try
            {
                using (ExcelEngine excelEngine = new ExcelEngine())
                {

                    IApplication application = excelEngine.Excel;
                    // XlsIO's default version is set to Xlsx before the workbook is opened from
                    // the decoded bytes.
                    application.DefaultVersion = ExcelVersion.Xlsx;
                    MemoryStream memStream = new MemoryStream(Convert.FromBase64String(document));

                    IWorkbook workbook = application.Workbooks.Open(memStream);

                    Syncfusion.ExcelToPdfConverter.ExcelToPdfConverter convert = new Syncfusion.ExcelToPdfConverter.ExcelToPdfConverter(workbook);

                    //Instantiate the spreadsheet creation settings.
                    Syncfusion.ExcelToPdfConverter.ExcelToPdfConverterSettings settings = new Syncfusion.ExcelToPdfConverter.ExcelToPdfConverterSettings();

                    // The thread culture is set to de-CH before conversion and keeps that value
                    // after the method returns.
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-CH");
                    settings.EmbedFonts = true;
                    PdfDocument pdfDocument = convert.Convert(settings);

                    MemoryStream ms1 = new MemoryStream();
                    pdfDocument.Save(ms1);
                    byte[] bytes = ms1.ToArray();

                    return Convert.ToBase64String(bytes);



                }
            }
            catch
            {

            }
            return "";
        }
        //Druckt ein Document auf den Server "neben" dem UND-Backend einen Drucker angeschlossen sein muss
        public void Print_Doc(string document)
        {
            DOCGEN.Klassen.SyncFWord sfw = new DOCGEN.Klassen.SyncFWord("","");
            sfw.Print_Word(document);
        }
    }


    public class print
    {
        public bool printWord()
        {
            //Lib verwenden
             OfficePrinter.OnDocOffice of = new OfficePrinter.OnDocOffice();
             // The input and output paths are fixed in the code; true is returned whenever this
             // call does not throw.
             of.PrintWordToPDF(@"X:\docdemo\0FNH8OFO.docx", @"X:\docdemo\0FNH8OFO.docx.pdf");

            return true;

           
        }
    }
}
