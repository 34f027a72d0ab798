/*
 * Plain data classes passed between the generators, the database layer and the barcode code.
 * clsDocData carries the input for one document, clsDocValue one bookmark or field value,
 * clsDocMacro one macro to run, and clsdok a stored or generated document as Base64.
 */
using System.Collections.Generic;

namespace Model
{
    //Dokument-Daten für die Erstellung eines Dokuments
    public class clsDocData
    {
        /// <summary>
        /// After insert the id is OFFEDK followed by 16 digits; Get_Barcodeimage cuts the barcode
        /// content out of it by position.
        /// </summary>
        public string Dokumentid { get; set; } = "";
        /// <summary>
        /// Text that holds the template number; Create_EDOKA_Doc converts it with Convert.ToInt32.
        /// </summary>
        public string VorlageNr { get; set; } = "";
        public string Bezeichnung { get; set; } = "";
        public string PartnerNr { get; set; } = "";
        public string Ersteller { get; set; } = "";
        public string DokumentDatum { get; set; } = "";
        public string Unterschrift_Links { get; set; } = "";
        public string Unterschrift_Rechts { get; set; } = "";
        public string As_Faksimile { get; set; } = "";
        public string UseEDOKA_Values { get; set; } = "";
        public string Result_as_PDF { get; set; } = "";
        public string prefix { get; set; } = "";
        public bool Erstellung_in_Office { get; set; }
        public bool FillOffice { get; set; }
        public bool remove_signature { get; set; }
        public bool Barcode { get; set; }
        /// <summary>
        /// In SyncFWord.Get_Barcodeimage, 0 selects Code 128, 1 selects Data Matrix, and any other
        /// value selects Code 39.
        /// </summary>
        public string barcode_type { get; set; } = "";
        public string barcode_content { get; set; } = "";
        public string barcode_text { get; set; } = "";
        public string barcode_zusatz { get; set; } = "";
        public string barcode_font { get; set; } = "";
        /// <summary>
        /// Data Matrix captions are drawn 5 points larger than this value.
        /// </summary>
        public int barcode_fontsize { get; set; }
        /// <summary>
        /// Left, Right or Top place the caption on that side; any other value puts it below the
        /// code.
        /// </summary>
        public string barcode_textposition { get; set; } = "";
        /// <summary>
        /// 0 rotates Code 128 barcodes by 270 degrees; other values leave them unrotated.
        /// </summary>
        public int barcode_horizontal { get; set; }
        public float barcode_left { get; set; }
        public float barcode_top { get; set; }
        public float barcode_width { get; set; }
        public float barcode_height { get; set; }
        /// <summary>
        /// Font and size for the Code 128 caption, used there instead of barcode_font and
        /// barcode_fontsize.
        /// </summary>
        public string Zusatz_Font { get; set; } = "";
        public int Zusatz_FontSize { get; set; }
        public List<clsDocValue> DocValues { get; set; } = new List<clsDocValue>();
        /// <summary>
        /// Each Name is passed to the Office application's Run in list order, after the values are
        /// filled.
        /// </summary>
        public List<clsDocMacro> DocMacros { get; set; } = new List<clsDocMacro>();
        public List<CLMDocItem> CLMDocItems { get; set; } = new List<CLMDocItem>();
    }

    //Wert für eine Textmarke (TMBeginn) oder ein Feld (FieldName)
    public class clsDocValue
    {
        /// <summary>
        /// Preferred over FieldName when it names an existing bookmark.
        /// </summary>
        public string TMBeginn { get; set; } = "";
        public string TMEnd { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Value { get; set; } = "";
    }

    public class clsDocMacro
    {
        public string Name { get; set; } = "";
        public string BookMark { get; set; } = "";
    }

    //CLASSIC-LM: Wert, der den Wert des Feldes oder der Textmarke übersteuert
    public class CLMDocItem
    {
        public string field { get; set; } = "";
        public string itemvalue { get; set; } = "";
        public string bmstart { get; set; } = "";
    }

    //Dokument als Base64 mit Typ (W/X/P) und Extension
    public class clsdok
    {
        /// <summary>
        /// Base64 of the file bytes.
        /// </summary>
        public string dokument { get; set; }
        /// <summary>
        /// The example program treats X as Excel and every other value as Word.
        /// </summary>
        public string doktype { get; set; }
        /// <summary>
        /// Has no leading dot; callers build file names as dokumentid + "." + extension.
        /// </summary>
        public string extension { get; set; }
        public string dokumentid { get; set; }

        public clsdok(string dokument, string doktype, string extension, string dokumentid)
        {
            this.dokument = dokument;
            this.doktype = doktype;
            this.extension = extension;
            this.dokumentid = dokumentid;
        }
    }

    //Serienbrief-Daten
    public class serienbrief
    {
        public string dokumentdatum { get; set; } = "";
        public string unterschriftlinks { get; set; } = "";
        public string unterschriftrechts { get; set; } = "";
        public string faksimile_unterschrfit { get; set; } = "";
        public int vertrag { get; set; }
        public int officevorlagenr { get; set; }
        public List<clsDocValue> DocValues { get; set; } = new List<clsDocValue>();
        public string img_unterschriftlinks { get; set; } = "";
        public string img_unterschrfitrechts { get; set; } = "";
        public string img_faktura { get; set; } = "";
        public string barcode_type { get; set; } = "";
        public string barcode_content { get; set; } = "";
        public string barcode_text { get; set; } = "";
        public string barcode_zusatz { get; set; } = "";
        public string barcode_font { get; set; } = "";
        public int barcode_fontsize { get; set; }
        public string barcode_textposition { get; set; } = "";
        public int barcode_horizontal { get; set; }
        public float barcode_left { get; set; }
        public float barcode_top { get; set; }
        public float barcode_width { get; set; }
        public float barcode_height { get; set; }
    }
}
