/*
 * Command-line example that builds one document from EDOKA data, writes it under its stored
 * extension into the output folder, then converts the same Base64 content to PDF and writes that
 * beside it. Exit code 0 means both files were written. An exception from the generator, the
 * database or the conversion is not caught and ends the program.
 */
using System;
using System.IO;
using DOCGEN;
using DOCGEN.Generator;
using Model;
using NLog;

namespace DocGenExample
{
    //Erstellt ein Dokument aus EDOKA-Daten und schreibt es mit seinem PDF in einen Ordner.
    //Aufruf: mono DocGenExample.exe <connectionstring> <dokumentid> <ausgabeordner>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Aufruf: DocGenExample <connectionstring> <dokumentid> <ausgabeordner>");
                return 1;
            }
            //die Protokollzeilen der Bibliothek auf die Konsole
            LogManager.Setup().LoadConfiguration(c => c.ForLogger().FilterMinLevel(LogLevel.Debug).WriteToConsole());
            string connectionstring = args[0], dokumentid = args[1], ordner = args[2];
            Directory.CreateDirectory(ordner);

            clsDocData docdata = new clsDocData();
            // The folder is passed with a trailing slash, and docdata is handed by ref so the
            // generator can fill it. The returned clsdok carries the content as Base64 plus
            // doktype and extension.
            clsdok doc = new DocGenerator_from_EDOKA(connectionstring, ordner + "/", "", "", 0).Generate_Doc_EDOKA(dokumentid, ref docdata);
            string datei = Path.Combine(ordner, dokumentid + "." + doc.extension);
            File.WriteAllBytes(datei, Convert.FromBase64String(doc.dokument));
            Console.WriteLine("Dokument: " + datei);

            DocGet docget = new DocGet(connectionstring);
            // doktype X selects the Excel conversion and every other type the Word conversion.
            // Both return Base64, which is decoded before writing.
            string pdf = doc.doktype == "X" ? docget.Convert_Excel_To_PDF(doc.dokument) : docget.Convert_Word_To_PDF(doc.dokument);
            File.WriteAllBytes(Path.Combine(ordner, dokumentid + ".pdf"), Convert.FromBase64String(pdf));
            Console.WriteLine("PDF: " + Path.Combine(ordner, dokumentid + ".pdf"));
            return 0;
        }
    }
}
