/*
 * Declares SyncFPDF, an empty class with only a parameterless constructor.
 */
using System.Security.Cryptography;
using Database;

namespace DOCGEN.Klassen
{
    public class SyncFPDF
    {
        public SyncFPDF() { }
    }
}
