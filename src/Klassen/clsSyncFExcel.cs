/*
 * Fills Excel workbooks with values through the Syncfusion XlsIO engine, reads cell text back out,
 * and writes barcode text into named cells. create_nativ works on files on disk and sets a custom
 * document property. Generate_Excel and get_values both take a Base64 workbook and open it from a
 * memory stream. Generate_Excel calls Insert_Barcode when barcodes are requested, and
 * Insert_Barcode uses Bar25I (with IsNumeric) to turn the document id into a digit-pair text
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.XlsIO;
using System.IO;

namespace DOCGEN.Klassen
{
    public class SyncFExcel
    {
        /// <summary>
        /// Sets the custom property to value and replaces every "{property}" placeholder in the
        /// workbook with it, then saves to destfile. It returns true whenever it finishes without
        /// an exception.
        /// </summary>
        public bool create_nativ(string property, string value, string base64, string originalfile, string destfile)
        {

            FileStream fileStreamInput = new FileStream(originalfile, FileMode.Open, FileAccess.Read);
            // FileMode.Create overwrites destfile if it already exists.
            FileStream outputStream = new FileStream(destfile, FileMode.Create);

            //Initialize an instance of Excel engine.
            Syncfusion.XlsIO.ExcelEngine excelEngine = new Syncfusion.XlsIO.ExcelEngine();
            //Instantiate the actual Excel application object
            Syncfusion.XlsIO.IApplication application = excelEngine.Excel;


            Syncfusion.XlsIO.IWorkbook workBook = application.Workbooks.Open(fileStreamInput);



            // If setting the property's text throws, the property is removed and then set again.
            // This rebuilds a property that cannot take text in its current form.
            try
            {
                workBook.CustomDocumentProperties[property].Text = value;
            }
            catch
            {
                workBook.CustomDocumentProperties.Remove(property);
                workBook.CustomDocumentProperties[property].Text = value;
            }

            workBook.Replace("{" + property + "}", value);


            //Save the Excel document
            workBook.SaveAs(outputStream);
            workBook.Close();
            workBook = null;
            application = null;
            fileStreamInput.Close();
            fileStreamInput.Dispose();

            outputStream.Close();
            outputStream.Dispose();

            return true;
        }


        /// <summary>
        /// The returned Base64 string is a workbook, or the PDF from DocGet when Result_as_PDF is
        /// exactly the string "True".
        /// </summary>
        public string Generate_Excel(string base64, Model.clsDocData docdata, string apptype)
        {
            Syncfusion.XlsIO.ExcelEngine excelEngine = new Syncfusion.XlsIO.ExcelEngine();
            IApplication app = excelEngine.Excel;

            MemoryStream fileStreamInput = new System.IO.MemoryStream(Helper.EncodeExtensions.DecodeBase642ByteArray(base64));

            IWorkbook excelDocument = app.Workbooks.Open(fileStreamInput, ExcelOpenType.Automatic);

            foreach (Model.clsDocValue docValue in docdata.DocValues)
            {

                // Every value is written to each worksheet in turn. FieldName is used as a range
                // reference, so it can be a cell address or a defined name.
                foreach (IWorksheet sheet in excelDocument.Worksheets)
                {
                    try
                    {
                        // A sheet where the reference does not resolve, or a value that cannot be
                        // written, throws here. The empty catch skips that sheet and moves on to
                        // the rest.
                        sheet.Range[docValue.FieldName].Value = docValue.Value.ToString();
                    }
                    catch
                    {
                    }
                }
            }

            if (docdata.Barcode)
            {
                Insert_Barcode(excelDocument, docdata);
            }

            MemoryStream ms1 = new MemoryStream();
            // Only the apptype "XLTM" is saved with macro content kept. Every other type uses the
            // default save.
            if (apptype == "XLTM")
            {
                excelDocument.SaveAs(ms1, ExcelSaveType.SaveAsMacro);
            }
            else
            {
                excelDocument.SaveAs(ms1);
            }
            excelDocument.Close();

            excelDocument = null;
            excelEngine.Dispose();

            Byte[] bytes = ms1.ToArray();

            if (docdata.Result_as_PDF == "True")
            {
                DocGet Kon_DocGet = new DocGet("");
                return Kon_DocGet.Convert_Excel_To_PDF(System.Convert.ToBase64String(bytes));
            }
            else
                return System.Convert.ToBase64String(bytes);
        }


        /// <summary>
        /// Fills the "value" column of each row of dt in place. Each row must hold "sheet"
        /// (1-based), "rowindex" and "columnindex".
        /// </summary>
        public void get_values(ref System.Data.DataTable dt, string excelfile)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication app = excelEngine.Excel;

            MemoryStream fileStreamInput = new System.IO.MemoryStream(Helper.EncodeExtensions.DecodeBase642ByteArray(excelfile));

            IWorkbook excelDocument = app.Workbooks.Open(fileStreamInput, ExcelOpenType.Automatic);

            foreach (System.Data.DataRow row in dt.Rows)
            {
                int row_index = System.Convert.ToInt32(row["rowindex"]);
                int col_index = System.Convert.ToInt32(row["columnindex"]);

                // The sheet number is reduced by one to match the zero-based Worksheets index.
                // DisplayText returns the cell as formatted for display, not its raw value.
                Object value_in_excel = excelDocument.Worksheets[System.Convert.ToInt32(row["sheet"]) - 1].Range[row_index, col_index].DisplayText.ToString();
                row["value"] = value_in_excel;
            }

            excelDocument.Close();
            excelDocument = null;
            excelEngine.Dispose();



        }





        public void Insert_Barcode(IWorkbook workBook, Model.clsDocData docData)
        {
            System.Drawing.Image barcode_image;

            BarcodeLib.Barcode barcode = new BarcodeLib.Barcode();
            // Code "0" makes a Code128 image, turned 270 degrees when barcode_horizontal is 0.
            // Code "1" makes a DataMatrix image, and any other code makes a Code39 image.
            // Dokumentid needs at least 22 characters for these substrings.
            switch (docData.barcode_type)
            {
                case "0":
                    int rotation = 0;
                    if (docData.barcode_horizontal == 0)
                        rotation = 270;

                    barcode_image = barcode.Get_LinerBarcode(Barcoded.Symbology.Code128, docData.Dokumentid.Substring(6, 16), docData.Dokumentid.Substring(6, 16) + docData.barcode_zusatz, docData.barcode_textposition, docData.Zusatz_Font, System.Convert.ToInt32(docData.Zusatz_FontSize), rotation);
                    break;

                case "1":

                    barcode_image = barcode.Get_Datamatrix(DataMatrix.net.DmtxScheme.DmtxSchemeAscii, docData.barcode_content, 6, 6, 0, "Right", docData.barcode_text + docData.barcode_zusatz, docData.barcode_font, docData.barcode_fontsize + 5);
                    break;

                default:

                    barcode_image = barcode.Get_LinerBarcode(Barcoded.Symbology.Code39, docData.Dokumentid.Substring(9, 13), docData.Dokumentid.Substring(6, 16) + docData.barcode_zusatz, docData.barcode_textposition, docData.barcode_font, System.Convert.ToInt32(docData.barcode_fontsize), 0);
                    break;
            }



            // Every workbook name whose text contains "TGEDKBC", in any letter case, gets the
            // Bar25I text of Dokumentid characters 6 through 21. This is written through every
            // worksheet.
            foreach (IWorksheet sheet in workBook.Worksheets)
            {
                foreach (IName cellname in workBook.Names)
                {
                    if (cellname.Name.ToString().ToUpper().Contains("TGEDKBC"))
                    {
                        string bar25i_text = Bar25I(docData.Dokumentid.Substring(6, 16));
                        sheet.Range[cellname.Name].Value = bar25i_text;
                    }
                }
            }

        }


        /// <summary>
        /// The result is true for an empty string, because All holds when there are no characters.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }



        /// <summary>
        /// Keeps only the digits of the trimmed input and pads them with a leading zero to an even
        /// count. Each two-digit pair then becomes one character: pairs 00 to 89 add 33 to the pair
        /// value, and pairs 90 to 99 add 71. The result is wrapped in braces with a trailing space.
        /// For example, "4567" gives pairs 45 and 67, which map to codes 78 'N' and 100 'd', so the
        /// output is "{Nd} ".
        /// </summary>
        public string Bar25I(string BarTextIn)
        {
            string BarText = "";
            string BarTextNum = "";
            long IntOrd = 0;
            string BarTextOut = "";
            BarTextIn = BarTextIn.Trim();
            for (int i = 1, loopTo = BarTextIn.Length; i <= loopTo; i++)
            {
                if (IsNumeric(BarTextIn.Substring(i - 1, 1)))
                {
                    BarTextNum = BarTextNum + BarTextIn.Substring(i - 1, 1);
                }
            }

            // It is for verify if the lenght of string is odd.
            if ((BarTextNum.Length % 2) == 1)
            {
                BarTextNum = "0" + BarTextNum;
            }

            for (int i = 1, loopTo1 = BarTextNum.Length; i <= loopTo1; i += 2)
            {
                IntOrd = System.Convert.ToInt32(BarTextNum.Substring(i - 1, 2));
                // The offset is 71 for pairs 90 to 99, not 33. This places those pairs at codes
                // 161 to 170 instead of continuing from 123.
                if (IntOrd < 90L)
                {
                    BarText = BarText + ((char)(IntOrd + 33L)).ToString();
                }
                else
                {
                    BarText = BarText + ((char)(IntOrd + 71L)).ToString();
                }
            }

            BarTextOut = "{" + BarText + "} ";
            return BarTextOut;
        }
    }
}
