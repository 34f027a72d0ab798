/*
 * Fills an Excel workbook through Office automation. The Base64 template may first pass through
 * SyncFExcel, is written to a temporary file, filled in Excel and run through its macros, then
 * saved and read back as Base64 before the file is deleted.
 */
using System.IO;
using System.Threading;
using DOCGEN.Klassen;
using Helper;
using Model;
using Microsoft.Office.Interop.Excel;

namespace OnDocOffice
{
    //Bearbeitung von Excel-Dokumenten über Excel (Office-Automation)
    public class clsExcelEdit
    {
        public clsExcelEdit(string parameter1, string parameter2, string parameter3)
        {
        }

        //Erstellt das Dokument in Excel: Office_Fill_DocIO 1 füllt zuerst SyncFExcel, 0 füllt Excel die Bereiche; dann laufen die Makros
        public string Generate_Excel_in_Office(ref clsDocData docdata, ref clsdok mDocument, string vorlage, string connectionstring, string tempdir, string dokumentid,
            string IOType, string extension, int OfficeSleep, int Office_Fill_DocIO)
        {
            if (Office_Fill_DocIO == 1)
            {
                vorlage = new SyncFExcel().Generate_Excel(vorlage, docdata, IOType.ToUpper());
            }
            clsFileHelper fh = new clsFileHelper();
            string file = Path.Combine(tempdir, dokumentid + "." + extension);
            fh.SaveBase64ToFile(vorlage, file);
            Application excel = new Application();
            Workbook workbook = excel.Workbooks.Open(file);
            // An Office_Fill_DocIO value other than 0 or 1 fills nothing and only runs the macros.
            if (Office_Fill_DocIO == 0)
            {
                foreach (clsDocValue docValue in docdata.DocValues)
                {
                    foreach (Worksheet sheet in workbook.Worksheets)
                    {
                        try
                        {
                            // FieldName is used as a range name or address on every sheet. Sheets
                            // where it does not resolve throw and are skipped silently, so one
                            // value can land on several sheets.
                            sheet.Range[docValue.FieldName].Value2 = docValue.Value;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            foreach (clsDocMacro macro in docdata.DocMacros)
            {
                excel.Run(macro.Name);
            }
            // Waits OfficeSleep milliseconds after the macros, before saving.
            Thread.Sleep(OfficeSleep);
            workbook.Save();
            workbook.Close();
            excel.Quit();
            string result = fh.Base64FromFile(file);
            File.Delete(file);
            return result;
        }
    }
}
