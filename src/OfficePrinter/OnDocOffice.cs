/*
 * Starts a new Word instance, opens the file and saves it as PDF under pdffile, then closes the
 * document and quits Word.
 */
using Microsoft.Office.Interop.Word;

namespace OfficePrinter
{
    public class OnDocOffice
    {
        //Word speichert die Datei als PDF
        public void PrintWordToPDF(string wordfile, string pdffile)
        {
            Application word = new Application();
            Document doc = word.Documents.Open(wordfile);
            doc.SaveAs2(pdffile, WdSaveFormat.wdFormatPDF);
            doc.Close();
            word.Quit();
        }
    }
}
