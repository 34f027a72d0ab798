/*
 * Adds a custom document property to a PowerPoint file, replaces each "{property}" text with the
 * property's value and saves the result to a new file.
 */
using System.IO;
using Syncfusion.Presentation;


namespace DOCGEN.Klassen
{
    public class SyncFPowerPoint
    {
        //--------------------------------------------------------------------------------------------------------------------------------------
        //Fügt ein Customdocumentproperty ein.
        //--------------------------------------------------------------------------------------------------------------------------------------
        public bool create_nativ(string property, string value, string base64, string originalfile, string destfile)
        {
            // This read stream is opened separately from the presentation, which is loaded from
            // the path, and the stream is only closed at the end.
            FileStream fin = new FileStream(originalfile, FileMode.Open, FileAccess.Read);

            IPresentation pptxDoc = Syncfusion.Presentation.Presentation.Open(originalfile);


            try
            {
                // If adding or setting the property throws, the catch repeats the same two calls,
                // and an exception there leaves the method.
                pptxDoc.CustomDocumentProperties.Add(property);
                pptxDoc.CustomDocumentProperties[property].Value = value;
            }
            catch
            {
                pptxDoc.CustomDocumentProperties.Add(property);
                pptxDoc.CustomDocumentProperties[property].Value = value;
            }


            try
            {
                // Search is literal text; GetAsOneTextPart merges a match that spans several text
                // parts, so the whole match is replaced, and search errors are ignored.
                ITextSelection[] searchResult = pptxDoc.FindAll("{" + property + "}", false, false);

                foreach (var sel in searchResult)
                {
                    // Retrieve the all the matched text in a single text part to manipulate the entire text  

                    ITextPart textRange = sel.GetAsOneTextPart();

                    // Replace the entire matched text with the new text.  

                    textRange.Text = value;

                }
            }
            catch
            {

            }

            fin.Close();
            fin.Dispose();
            // Writes to destfile and returns true once Save returns without throwing.
            pptxDoc.Save(destfile);
            return true;
        }
    }
}
