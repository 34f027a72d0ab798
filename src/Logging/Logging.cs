/*
 * Two static wrappers around named NLog loggers: DOCGEN takes step-level debug lines and DocLog
 * takes per-document info lines. Both use message templates whose named placeholders are also kept
 * as structured properties.
 */
using NLog;

namespace Logging
{
    //Ablauf-Protokoll (NLog-Logger "DOCGEN")
    public static class Logging
    {
        private static readonly Logger Logger = LogManager.GetLogger("DOCGEN");

        public static void Debug(string methode, string schritt, string dokumentid)
        {
            Logger.Debug("{methode} {schritt} {dokumentid}", methode, schritt, dokumentid);
        }
    }

    //Dokument-Protokoll (NLog-Logger "DocLog")
    public static class DocLog
    {
        private static readonly Logger Logger = LogManager.GetLogger("DocLog");

        public static void Info(string message, string source, string dokumentid, string partnernr, string mitarbeiternr)
        {
            Logger.Info("{message} ({source}) Dokument {dokumentid} Partner {partnernr} Mitarbeiter {mitarbeiternr}", message, source, dokumentid, partnernr, mitarbeiternr);
        }
    }
}
