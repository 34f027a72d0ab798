/*
 * Turns a stored document template plus its database field values into a finished document.
 * Generate_Doc_EDOKA loads the template and its application type, fills the field and macro lists
 * through generate_docdata, and then hands the work to the Word or Excel generator. That generator
 * runs either in-process or through Office automation. PDF-type templates are returned unchanged.
 * A description containing "QDF" instead goes to Generate_QDF, which substitutes values into a
 * text template file and opens it in an external editor. All paths share connectionstring and
 * tempdir; tempdir is joined to file names by plain concatenation, so it must end with a path
 * separator.
 */
using System;
using System.Collections.Generic;
using Model;
using Database;
using System.Data;
using OnDocOffice;
using Helper;
using DOCGEN.Klassen;
using OfficePrinter;
using Logging;
using NLog;

namespace DOCGEN.Generator
{
    public class DocGenerator_from_EDOKA
    {
        public string connectionstring;
        public string DokumentID;
        public string tempdir;

        public void Lic()
        {
            string license = "YOUR_SYNCFUSION_LICENSE_KEY";
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(license);
        }
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        public string apikey = "";
        public string resturi = "";
        /// <summary>
        /// Set from the constructor but overwritten on every non-QDF Generate_Doc_EDOKA call, where
        /// 0 means docdata.FillOffice was true and 1 means it was false.
        /// </summary>
        public int Office_Fill_DocIO = 0;

        public DocGenerator_from_EDOKA(string connectionstring)
        {
            this.connectionstring = connectionstring;
            Lic();
        }
        public DocGenerator_from_EDOKA(string connectionstring, string RestUri, string ApiKey)
        {
            this.connectionstring = connectionstring;
            Lic();
            this.apikey = ApiKey;
            this.resturi = RestUri;
        }
        public DocGenerator_from_EDOKA(string connectionstring, string tempdir, string RestUri, string ApiKey,int Office_Fill_DocIO)
        {
            this.connectionstring = connectionstring;
            this.tempdir = tempdir;
            this.resturi = RestUri;
            this.apikey = ApiKey;
            this.Office_Fill_DocIO = Office_Fill_DocIO;
        }

        public clsdok Generate_Doc_EDOKA(string dokumentid, ref clsDocData docdata, Boolean useoffice = false, int OfficeSleep = 0,bool vbfilemanagement=false,bool editdoc=false, List<clsDocValue> APIValues = null)
        {
            // A case-sensitive substring match, so a description such as "Antrag QDF" takes this
            // branch. The returned clsdok carries only "QDF" and no document content.
            if (docdata.Bezeichnung.Contains("QDF"))
            {
                generate_docdata(dokumentid, ref docdata);
                Generate_QDF(dokumentid, ref docdata, tempdir);
                return new clsdok("", "", "QDF", "");
            }
            else
            {
                // The useoffice argument is replaced here, so the value the caller passed has no
                // effect past this point.
                useoffice = docdata.Erstellung_in_Office;
                try
                {
                    if (docdata.FillOffice)
                    {
                        Office_Fill_DocIO = 0;
                    }
                    else
                    {
                        Office_Fill_DocIO = 1;
                    }
                }
                catch { Office_Fill_DocIO = 0; }
                DB db = new DB(connectionstring);
                DataTable dt;
                DataTable dt1;
                String IOType = "";
                String _extension = "";
                String _embedded = "";
                Logging.Logging.Debug("Generate_Doc_EDOKA", "Get_Vorlage", dokumentid);
                if (editdoc == false)
                {
                    // Passing true as the fourth argument loads the template for editing an
                    // existing document rather than for creating a new one.
                    dt = db.Get_Vorlage_By_DokumentID(dokumentid, useoffice, tempdir);
                }
                else { dt = db.Get_Vorlage_By_DokumentID(dokumentid, useoffice, tempdir,true); }

                db.dsdaten.Tables.Clear();
                // Both this line and the one below read row 0 without a row check, so a document
                // id without a template, or a template without an application type, throws an
                // index exception.
                dt1 = db.Get_ApplicationType_from_Vorlage(Convert.ToInt32(dt.Rows[0]["nr"].ToString()));
                // Columns 0, 1 and 2 of the lookup hold the type name, the file extension and the
                // embedded value; the embedded value is stored in docdata.prefix for the
                // generators.
                IOType = dt1.Rows[0][0].ToString();
                _extension = dt1.Rows[0][1].ToString();
                _embedded = dt1.Rows[0][2].ToString();
                docdata.prefix = _embedded;
                // Upper-casing makes the match case-insensitive, so "docx" and "Docx" both reach
                // the Word branch.
                switch (IOType.ToUpper())
                {
                    case "DOCX":
                    case "DOCM":
                    case "DOC":
                    case "DOT":
                    case "WORD":
                    case "DOTM":
                    case "DOTX":
                        {
                            SyncFWord clsdocgen = new SyncFWord(resturi,apikey);

                            generate_docdata(dokumentid, ref docdata);
                            clsdok mDocument = new clsdok("","","","");
                            if (useoffice == false)
                            {
                                
                                Logging.Logging.Debug("Generate_Word", "Start", dokumentid);
                                // The template is decoded from base64 into tempdir + dokumentid +
                                // ".tmp", processed on disk to remove signatures, and read back as
                                // base64, so dt.Rows[0][0] then holds the changed template. For
                                // example, tempdir "tmp/" and id "42" give "tmp/42.tmp".
                                if (docdata.remove_signature)
                                {
                                    Helper.clsFileHelper h = new Helper.clsFileHelper();
                                    String tmpfile = tempdir + dokumentid + ".tmp";
                                    h.SaveBase64ToFile(dt.Rows[0][0].ToString(), tmpfile);
                                    OnDocOffice.word_signature ws = new OnDocOffice.word_signature(connectionstring);
                                    ws.remove_unterschriften_synfusion(tmpfile);
                                    dt.Rows[0][0] = h.Base64FromFile(tmpfile);
                                    ws = null;
                                }
                                    mDocument.dokument = clsdocgen.Generate_Word(dt.Rows[0][0].ToString(), docdata,"","","",false,editdoc);
                                Logging.Logging.Debug("Generate_Word", "Ende", dokumentid);
                                // Pauses for OfficeSleep milliseconds after generation; the
                                // default of 0 adds no wait.
                                System.Threading.Thread.Sleep(OfficeSleep);
                            }
                            else
                            {
                                Logging.Logging.Debug("Generate_Word_in_Office", "Init", dokumentid);
                                clsWordEdit clsdocgenO = new clsWordEdit("", "", "",resturi,apikey);
                                Logging.Logging.Debug("Generate_Word_in_Office", "Start", dokumentid);
                                // Office mode receives mDocument by reference as well as the raw
                                // base64 template, the file type and the extension, so it can
                                // write into the result object directly.
                                mDocument.dokument = clsdocgenO.Generate_Word_in_Office( ref docdata,ref mDocument, dt.Rows[0][0].ToString(), connectionstring , tempdir, dokumentid, IOType,_extension, OfficeSleep,Office_Fill_DocIO,vbfilemanagement,editdoc);
                                Logging.Logging.Debug("Generate_Word_in_Office", "Ende", dokumentid);
                                clsdocgenO = null;
                            }
                            // Type and extension are set after either branch, so any values the
                            // Office path wrote into mDocument for these two fields are
                            // overwritten.
                            mDocument.doktype = "W";
                            mDocument.extension = dt1.Rows[0][1].ToString();
                            return mDocument;
                        }
                    case "XLSM":
                    case "XLSX":
                    case "XLST":
                    case "XLS":
                    case "XLT":
                    case "XLTM":
                    case "EXCEL":
                        {
                            SyncFExcel clsdocgen = new SyncFExcel();
                            generate_docdata(dokumentid, ref docdata);
                            clsdok mDocument = new clsdok("", "", "", "");
                            if (useoffice == false)
                            {
                                // The upper-cased type name is passed on so the Excel generator
                                // can tell formats such as XLSM and XLS apart.
                                mDocument.dokument = clsdocgen.Generate_Excel(dt.Rows[0][0].ToString(), docdata, IOType.ToUpper());
                                mDocument.doktype = "X";
                                mDocument.extension = dt1.Rows[0][1].ToString();
                            }
                            else
                            {
                                clsExcelEdit clsedit = new clsExcelEdit("", "", "");
                                mDocument.dokument = clsedit.Generate_Excel_in_Office(ref docdata, ref mDocument, dt.Rows[0][0].ToString(), connectionstring, tempdir, dokumentid, IOType, _extension, OfficeSleep,Office_Fill_DocIO);
                                mDocument.doktype = "X";
                                mDocument.extension = dt1.Rows[0][1].ToString();
                                clsedit = null;

                            }
                            return mDocument;
                        }
                    case "PDF":
                    case "ACROBAT":
                    case "FORMULAR":
                    case "DOKUMENT":
                        {
                            Model.clsdok mDocument = new Model.clsdok("", "", "", "");
                            // Content is returned as stored, with no field filling or macro
                            // handling.
                            mDocument.dokument = dt.Rows[0][0].ToString();
                            mDocument.extension = _extension;
                            mDocument.doktype = "P";
                            return mDocument;
                        }
                    default:
                        {
                            // Log Message
                            Logger.Info("DocGenerator_from_EDOKA: FileType unknown" + IOType);
                            // An unknown type yields an empty clsdok whose doktype is empty, and
                            // the only trace of the problem is the log entry.
                            Model.clsdok mDocument = new Model.clsdok("", "", "", "");
                            return mDocument;
                        }
                }
            }
        }

        public void generate_docdata(string dokumentid, ref clsDocData docdata)
        {
            List<clsDocValue> _docvallist = new List<clsDocValue>();
            DB db = new DB(connectionstring);
            // Doubling single quotes lets the id sit inside the quoted SQL literal; a null id
            // becomes the text between the quotes as concatenated.
            string safeDokumentid = dokumentid == null ? null : dokumentid.Replace("'", "''");
            // The second procedure argument is fixed at 0. Each result row becomes one clsDocValue
            // holding its begin and end bookmark, field name and value.
            db.Get_Tabledata("exec sp_dokumentwerte '" + safeDokumentid + "',0");
            foreach (DataRow dr in db.dsdaten.Tables[0].Rows)
            {
                clsDocValue _docval = new clsDocValue();
                _docval.TMBeginn = dr["beginntextmarke"].ToString();
                _docval.TMEnd = dr["endetextmarke"].ToString();
                _docval.FieldName = dr["feldname"].ToString();
                _docval.Value = dr["xvalue"].ToString();
                _docvallist.Add(_docval);
            }

            // CLASSIC-LM Integration

            if (docdata.CLMDocItems != null)
            {
                // Each item overrides the first loaded value whose field name or begin bookmark
                // matches, but only when the item value is non-empty. With a matching but empty
                // item value the search moves on, so a later row can still match. For example, an
                // item with field "&name&" and value "Muster" overwrites the first "&name&" row
                // only.
                foreach (CLMDocItem cLMDocItem in docdata.CLMDocItems)
                {
                    foreach (clsDocValue searchVal in _docvallist)
                    {
                        if (searchVal.FieldName == cLMDocItem.field)
                        {
                            if (cLMDocItem.itemvalue != "")
                            {
                                searchVal.Value = cLMDocItem.itemvalue;
                                break;
                            }
                        };
                        if (searchVal.TMBeginn == cLMDocItem.bmstart)
                        {
                            if (cLMDocItem.itemvalue != "")
                            {
                                searchVal.Value = cLMDocItem.itemvalue;
                                break;
                            }
                        };
                    }
                }
            }


            // The list is replaced rather than appended to, so calling this method twice leaves no
            // duplicates from the first call.
            docdata.DocValues = _docvallist;
            // Macros are read in reihenfolge order, and docdata.DocMacros keeps that order for
            // execution.
            db.Get_Tabledata("Select * from view_ER_Makros where dokumentid='" + safeDokumentid + "' order by reihenfolge");
            List<clsDocMacro> _listmacro = new List<clsDocMacro>();
            
            foreach (DataRow dr in db.dsdaten.Tables[0].Rows)
            {
                clsDocMacro _macro = new clsDocMacro();
                _macro.Name = dr["makro"].ToString().Trim();
                _macro.BookMark = dr["BookMark"].ToString().Trim();
                _listmacro.Add(_macro);
            }
            docdata.DocMacros = _listmacro;
            db = null;
        }

        public void Generate_QDF(string dokumentid, ref Model.clsDocData docdata, string tempdir)
        {
            DB db = new DB(connectionstring);
            db.Get_Tabledata("Select * from ondoc_qdf_parameter where aktiv=1");
            // Only the first active parameter row is used: column 1 is the template file path and
            // column 2 is the editor program.
            string vorlage = db.dsdaten.Tables[0].Rows[0][1].ToString();
            string editor = db.dsdaten.Tables[0].Rows[0][2].ToString();
            string doku = tempdir + dokumentid + ".qdf";
            // File.Copy without overwrite throws when tempdir already holds a .qdf file for this
            // document id.
            System.IO.File.Copy(vorlage, doku);

            System.IO.StreamReader streamReader = new System.IO.StreamReader(doku);
            string textall = streamReader.ReadToEnd();
            // Reloads the field values, replacing any DocValues list the caller set earlier.
            generate_docdata(dokumentid, ref docdata);
            db.clear_parameter();
            db.add_parameter("@fnkt", "1");
            db.add_parameter("@partnernr", docdata.PartnerNr.ToString());
            db.add_parameter("@mitarbeiternr", docdata.Ersteller.ToString());
            // Adds @policenr once for each "&policen_nr&" field found. Entries whose name or value
            // is null are skipped by the empty catch.
            foreach (var it in docdata.DocValues)
            {
                try
                {
                    if (it.FieldName.ToString() == "&policen_nr&")
                    {
                        db.add_parameter("@policenr", it.Value.ToString());
                    }
                }
                catch
                {
                }
            }
            // The procedure receives @fnkt, @partnernr, @mitarbeiternr and, when found, @policenr;
            // cell [0][0] of its result is added as "&meldungs_nr&" so it is substituted like any
            // other field.
            db.Get_Tabledata("ondoc_qdf_parameters", true);
            Model.clsDocValue _docVal = new clsDocValue();
            _docVal.FieldName = "&meldungs_nr&";
            _docVal.Value = db.dsdaten.Tables[0].Rows[0][0].ToString();
            docdata.DocValues.Add(_docVal);
            foreach (var it in docdata.DocValues)
            {
                try
                {
                    // Replaces every occurrence of each field name in the file text. An entry with
                    // an empty or null name makes Replace throw, and the catch then skips that
                    // entry only.
                    textall = textall.Replace(it.FieldName.ToString(), it.Value);
                }
                catch
                {
                }
            }
            // The reader is closed before the writer opens the same path; writing to a file still
            // open for reading fails.
            streamReader.Close();
            System.IO.StreamWriter sw = new System.IO.StreamWriter(doku);
            sw.Write(textall);
            sw.Flush();
            sw.Close();
            System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();
            p.FileName = editor;
            p.Arguments = doku;
            // The editor is started with the file path as its only argument, and the method does
            // not wait for the editor to exit.
            System.Diagnostics.Process.Start(p);
            // The parameter list is not cleared first, so the delete-check procedure receives all
            // earlier parameters plus @dokumentid.
            db.add_parameter("@dokumentid", dokumentid);
            db.Get_Tabledata("ondoc_check_delete_einzeldokument", true);
            db = null;
        }

    }
}
