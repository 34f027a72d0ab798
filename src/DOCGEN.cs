/*
 * Creates document records and builds PDF documents with Syncfusion. Each constructor registers
 * the Syncfusion license first, and the two constructors that take a connection string copy it
 * into both this object and its database helper. GenDocID creates or replaces a database record
 * from a clsDocData when that object's flag allows it. generate_serienbrief copies a serienbrief
 * into a fresh clsDocData, fills the Word template through SyncFWord and converts the result to
 * PDF through DocGet. For contracts it also draws a barcode image on every page and converts the
 * result to PDF/A-1b. signdoc and signdocsf read the signer columns of one dokument row and pass
 * them to clsWordEdit, which places the signatures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;
using Database;
using Model;
using OnDocOffice;
using System.Drawing;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using WordDocument = Syncfusion.DocIO.DLS.WordDocument;

namespace DOCGEN
{
    public class DocGen
    {
        //SyncF
        public void Lic()
        {
            string syncflicense = "YOUR-SYNCFUSION-LICENSE-KEY";
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(syncflicense);
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public edoka_dms.clsConnectionProvider conn_edoka = new edoka_dms.clsConnectionProvider();
        /// <summary>
        /// Holds the id returned by the last GenDocID call, or an empty string when that call did
        /// not create a record.
        /// </summary>
        public string DokumentID = "";
        string startupdir = "";
        public string connectionstring = "";
        /// <summary>
        /// Replaced by the argument of each GenDocID call; generate_serienbrief builds its own
        /// local clsDocData and leaves this field alone.
        /// </summary>
        public clsDocData DocData = new clsDocData();
        /// <summary>
        /// Shared database helper used by GenDocID; only the constructors that take a connection
        /// string set its connection string.
        /// </summary>
        Database.DB db = new Database.DB();
        /// <summary>
        /// Set only by the three-argument constructor and otherwise empty; signdoc and signdocsf
        /// pass it to clsWordEdit together with resturi.
        /// </summary>
        public string apikey = "";
        public string resturi = "";


        /// <summary>
        /// Registers the license only, so connectionstring stays empty for the database and signing
        /// methods.
        /// </summary>
        public DocGen()
        {
            Lic();
        }
        public DocGen(string Connectionstring)
        {
            connectionstring = Connectionstring;
            db.connectionstring = connectionstring;
            Lic();
        }

        /// <summary>
        /// Also stores the REST URI and API key that the signing methods hand to clsWordEdit.
        /// </summary>
        public DocGen(string Connectionstring, string RestURI, string ApiKey)
        {
            connectionstring = Connectionstring;
            db.connectionstring = connectionstring;
            Lic();
            resturi = RestURI;
            apikey = ApiKey;
        }
        /// <summary>
        /// Erzeugt anhand der Daten im Docdata Object einen Datensatz im EDOKA Format
        /// </summary>
        /// <param name="docdata">Dokument Daten für den Datensatz</param>
        /// <param name="editdoc">true=Ersetzt den intern angegeben Datensatz / false=erstellt neuen Datensatz</param>
        /// <param name="dokumentid">Optional wenn Wert in Docdata nicht vorhanden ist</param>
        public string GenDocID(clsDocData docdata, bool editdoc, string dokumentid)
        {
            DocData = docdata;
            // The flag is compared as upper-cased text, so "true", "True" and "TRUE" all enable
            // record creation, any other text gives an empty id, and a null flag throws a
            // NullReferenceException.
            if (DocData.UseEDOKA_Values.ToUpper() == "TRUE")
            {
                // editdoc and dokumentid are passed on unchanged; the returned id is kept in
                // DokumentID and logged with the partner number and creator.
                DokumentID = db.Create_EDOKA_Doc(DocData, editdoc, dokumentid);
                Logging.DocLog.Info("Dokument erstellt",
                    "DocGen",
                    DokumentID,
                    docdata.PartnerNr.ToString(),
                    docdata.Ersteller.ToString());
            }
            else
            {
                DokumentID = "";
            }
            return DokumentID;
        }

        public string Barcodetest(string dokumentid)
        {
            return "";
        }

        public string generate_pdf(string dokumentid)
        {
            return "";  
        }

        /// <summary>
        /// Draws the text in 20-point Helvetica from the top-left corner of a single A4 page and
        /// returns the saved PDF as Base64.
        /// </summary>
        public string geneate_dummy_pdf(string inhalt)
        {
            using (PdfDocument pdfDocument = new PdfDocument())
            {
                pdfDocument.PageSettings.Size = PdfPageSize.A4;
                PdfPage pdfpage = pdfDocument.Pages.Add();
                Syncfusion.Pdf.Graphics.PdfGraphics g = pdfpage.Graphics;
                Syncfusion.Pdf.Graphics.PdfFont font = new Syncfusion.Pdf.Graphics.PdfStandardFont(Syncfusion.Pdf.Graphics.PdfFontFamily.Helvetica, 20);
                g.DrawString(inhalt, font, Syncfusion.Pdf.Graphics.PdfBrushes.Black, new System.Drawing.PointF(0, 0));
                MemoryStream target = new MemoryStream();
                pdfDocument.Save(target);
                // The bytes are copied out before the stream and the document are closed, so the
                // Base64 result does not depend on either object afterwards.
                byte[] bytes_target = target.ToArray();
                target.Close();
                target = null;
                pdfDocument.Close();
                return Convert.ToBase64String(bytes_target);
            }
        }
        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        // Serienbrief Berechnung
        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        public string generate_serienbrief(string vorlage, serienbrief sb, string dokumentid,string resturi,string apikey)
        {
            // Built from the resturi and apikey parameters, which hide the instance fields of the
            // same names.
            DOCGEN.Klassen.SyncFWord sfw = new DOCGEN.Klassen.SyncFWord(resturi,apikey);
            // Only its dokument string is returned; doktype is set to "P" at the end but is not
            // passed back to the caller.
            var retDoc = new clsdok("","","","");
            var docdata = new clsDocData();

            // Starts with an empty macro list, and no macros are added in this method.
            docdata.DocMacros = new List<clsDocMacro>();
            docdata.Dokumentid = dokumentid;
            docdata.DokumentDatum = sb.dokumentdatum.ToString();
            docdata.Unterschrift_Links = sb.unterschriftlinks.ToString();
            docdata.Unterschrift_Rechts = sb.unterschriftrechts.ToString();
            docdata.DocValues = sb.DocValues;
            docdata.As_Faksimile = sb.faksimile_unterschrfit.ToString();
            // Only a vertrag value of exactly 1 enables barcode stamping below; 0 or any other
            // value leaves the PDF without a barcode.
            docdata.Barcode = sb.vertrag == 1;
            docdata.VorlageNr = sb.officevorlagenr.ToString();
            docdata.barcode_height = sb.barcode_height;
            docdata.barcode_width = sb.barcode_width;
            docdata.barcode_top = sb.barcode_top;
            docdata.barcode_left = sb.barcode_left;
            docdata.barcode_horizontal = sb.barcode_horizontal;
            docdata.barcode_font = sb.barcode_font;
            // A font size that Convert.ToInt32 cannot convert throws here, before any document is
            // generated.
            docdata.barcode_fontsize = Convert.ToInt32(sb.barcode_fontsize);
            docdata.barcode_textposition = sb.barcode_textposition;
            docdata.barcode_zusatz = sb.barcode_zusatz;
            docdata.barcode_type = sb.barcode_type;
            docdata.barcode_content = sb.barcode_content;
            docdata.barcode_text = sb.barcode_text;
         

            // The result must be Base64 because Convert_Word_To_PDF decodes it with
            // Convert.FromBase64String.
            retDoc.dokument = sfw.Generate_Word(vorlage, docdata,
                                                sb.img_unterschriftlinks,
                                                sb.img_unterschrfitrechts, sb.img_faktura,
                                                true, false);

            // DocGet receives this object's connection string, but the conversion called next does
            // not use the database.
            DocGet docget = new DocGet(this.connectionstring);

            // With no parameter table and updatefields true, fields are refreshed before the
            // conversion and again by the converter; the result is a Base64 PDF.
            string strRetDoc =  docget.Convert_Word_To_PDF(retDoc.dokument,null,false,true);

            if (docdata.Barcode == true)
            {
                // The barcode image is built once from docdata and drawn on every page.
                Image img = sfw.Get_Barcodeimage(docdata);
                //Convert string to stream
                byte[] byteArray = Convert.FromBase64String(strRetDoc);
                MemoryStream memoryStream = new MemoryStream(byteArray);
                // The converted PDF is loaded again from its bytes so that the barcode can be
                // drawn over the existing page content.
                PdfLoadedDocument document = new PdfLoadedDocument(memoryStream);
                Syncfusion.Pdf.Graphics.PdfBitmap bitmap = new Syncfusion.Pdf.Graphics.PdfBitmap(img);//region of drawing the barcodes
                                                                                                      //Create PdfGraphics for the PDF page


                for (int i = 0; i < document.Pages.Count; i++)
                {
                    // PDF page is added in the PDF document. 	
                    PdfLoadedPage page = document.Pages[i] as PdfLoadedPage;

                    // Create PDF graphics for the page to draw barcode. 
                    Syncfusion.Pdf.Graphics.PdfGraphics graphics = page.Graphics;


                    if (docdata.barcode_horizontal == 1)
                    {
                        // Every page gets the same rectangle; for example, left 20, top 30, width
                        // 100 and height 40 put the barcode at that spot on each page.
                        graphics.DrawImage(bitmap, docdata.barcode_left, docdata.barcode_top, docdata.barcode_width, docdata.barcode_height);
                    }
                    else
                    {
                        graphics.DrawImage(bitmap, docdata.barcode_left, docdata.barcode_top, docdata.barcode_width, docdata.barcode_height);

                    }




                }
                // Only the barcode path converts to PDF/A-1b; without a barcode the converter
                // output is returned as it is.
                document.ConvertToPDFA(Syncfusion.Pdf.PdfConformanceLevel.Pdf_A1B);
                var stream = new MemoryStream();
                document.Save(stream);
                byte[] byteArray2 = stream.ToArray();
                retDoc.dokument = Convert.ToBase64String(byteArray2);
                docget = null;
                stream = null;
            }
            else
            {
                // No barcode requested, so the plain conversion result becomes the return value.
                retDoc.dokument = strRetDoc;
            }
           

            db = null;
            retDoc.doktype = "P";
            sfw = null;
            return retDoc.dokument;
        }
        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        // Unterschreiben eines SF Docdments
        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        public bool signdocsf(string dokumentid, string tempdir, int pages = 0)
        {
            // This local helper hides the db field and uses this object's connection string.
            Database.DB db = new Database.DB(this.connectionstring);
            try
            {
                db.clear_parameter();
                db.add_parameter("@dokumentid", dokumentid);
                // Rows[0] is read without a check, so an unknown id throws, and the catch turns
                // that into false.
                db.Get_Tabledata_Addvar("Select * from dokument where dokumentid = @dokumentid");
                string unterschriftlinks = db.dsdaten.Tables[0].Rows[0]["unterschriftlinks"].ToString();
                string unterschriftrechts = db.dsdaten.Tables[0].Rows[0]["unterschriftrechts"].ToString();
                string doktypenr = db.dsdaten.Tables[0].Rows[0]["dokumenttypnr"].ToString();
                // The second and third arguments are empty; the REST URI and API key come from the
                // three-argument constructor.
                clsWordEdit wdoc = new clsWordEdit(this.connectionstring, "", "", resturi,apikey);

                if (wdoc.insert_signaturesf(dokumentid, unterschriftlinks, unterschriftrechts, tempdir, doktypenr, pages))
                {
                    wdoc = null;
                    return true;
                }
                else
                {
                    wdoc = null;
                    return true;
                };
            }
            catch
            {
                // Any exception from the query, the clsWordEdit constructor or the signing call
                // ends in false.
                return false;
            }
            finally
            {
                db = null;
            }
        }
        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        // Unterschreiben eines Docdments
        //--------------------------------------------------------------------------------------------------------------------------------------------------------
        public bool signdoc(string dokumentid,string tempdir, int pages = 0)
        {
            // Performs the same lookup as signdocsf but calls insert_signature and returns its
            // result.
            Database.DB db = new Database.DB(this.connectionstring);

            try
            {
                db.clear_parameter();
                db.add_parameter("@dokumentid", dokumentid);
                // A missing dokument row makes the Rows[0] access below throw, and the catch
                // returns false.
                db.Get_Tabledata_Addvar("Select * from dokument where dokumentid = @dokumentid");
                string unterschriftlinks = db.dsdaten.Tables[0].Rows[0]["unterschriftlinks"].ToString();
                string unterschriftrechts = db.dsdaten.Tables[0].Rows[0]["unterschriftrechts"].ToString();
                string doktypenr = db.dsdaten.Tables[0].Rows[0]["dokumenttypnr"].ToString();
                clsWordEdit wdoc = new clsWordEdit(this.connectionstring, "", "",resturi,apikey);
                if(wdoc.insert_signature(dokumentid, unterschriftlinks, unterschriftrechts, tempdir, doktypenr, pages)) 
                { 
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                db = null;
            }
            
        }

    }
}
