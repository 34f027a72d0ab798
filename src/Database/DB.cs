/*
 * Wraps Npgsql access for the EDOKA tables. Callers fill a shared parameter list, run a query
 * through Get_Tabledata or Get_Tabledata_Addvar, and read either the returned first table or
 * dsdaten, which each query replaces. Because the parameter list persists across calls, every
 * parameterized method here clears it first and then adds its own values. The document methods
 * build on this to create or update a dokument row, read stored content as Base64, and look up
 * templates and their application type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Model;
using Npgsql;

namespace Database
{
    //Datenzugriff auf die EDOKA-Datenbank (PostgreSQL, Schema dbo)
    public class DB
    {
        public string connectionstring = "";
        /// <summary>
        /// Holds only the result of the latest query, because Fill assigns a new DataSet each time;
        /// read it before the next call.
        /// </summary>
        public DataSet dsdaten = new DataSet();
        /// <summary>
        /// Kept between queries until clear_parameter, so each parameterized call starts by
        /// clearing it.
        /// </summary>
        private List<KeyValuePair<string, object>> parameter = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Runs before the first DB instance is created, so the switch is set before any command of
        /// this class executes.
        /// </summary>
        static DB()
        {
            //CommandType.StoredProcedure ruft eine Funktion auf: SELECT * FROM f(name := wert)
            AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);
        }

        public DB() { }

        public DB(string connectionstring)
        {
            this.connectionstring = connectionstring;
        }

        public void clear_parameter()
        {
            parameter.Clear();
        }

        public void add_parameter(string name, object value)
        {
            parameter.Add(new KeyValuePair<string, object>(name, value ?? DBNull.Value));
        }

        //Liest Daten in dsdaten; "exec name args" wird zu "select * from name(args)". Parameter nur für Stored Procedures.
        public DataTable Get_Tabledata(string sql, bool storedprocedure = false)
        {
            // Example: "exec f 1, 'a'" becomes "select * from f(1, 'a')". Singleline lets the
            // argument text span several lines.
            Match exec = Regex.Match(sql.Trim(), @"^exec\s+(\w+)\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (exec.Success)
            {
                sql = "select * from " + exec.Groups[1].Value + "(" + exec.Groups[2].Value + ")";
            }
            return Fill(sql, storedprocedure ? CommandType.StoredProcedure : CommandType.Text, storedprocedure);
        }

        //Liest Daten in dsdaten, mit den Parametern im SQL-Text
        public DataTable Get_Tabledata_Addvar(string sql)
        {
            return Fill(sql, CommandType.Text, true);
        }

        private DataTable Fill(string sql, CommandType type, bool withparameter)
        {
            dsdaten = new DataSet();
            using (NpgsqlConnection conn = new NpgsqlConnection(connectionstring))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn) { CommandType = type })
            {
                if (withparameter)
                {
                    foreach (var p in parameter) cmd.Parameters.AddWithValue(p.Key, p.Value);
                }
                new NpgsqlDataAdapter(cmd).Fill(dsdaten);
            }
            // A statement that returns no result set yields null.
            return dsdaten.Tables.Count > 0 ? dsdaten.Tables[0] : null;
        }

        //Erstellt einen Dokument-Datensatz (editdoc: aktualisiert den bestehenden) und gibt die DokumentID zurück
        public string Create_EDOKA_Doc(clsDocData docdata, bool editdoc, string dokumentid)
        {
            clear_parameter();
            // The id in docdata wins when it is not empty; otherwise the argument is used.
            add_parameter("@dokumentid", docdata.Dokumentid != "" ? docdata.Dokumentid : dokumentid);
            // VorlageNr is text, so an empty or non-numeric value makes Convert.ToInt32 throw
            // before any SQL runs.
            add_parameter("@vorlagenr", Convert.ToInt32(docdata.VorlageNr));
            add_parameter("@partnernr", docdata.PartnerNr);
            add_parameter("@ersteller", docdata.Ersteller);
            add_parameter("@links", docdata.Unterschrift_Links);
            add_parameter("@rechts", docdata.Unterschrift_Rechts);
            add_parameter("@bezeichnung", docdata.Bezeichnung);
            if (editdoc)
            {
                // The row is matched by dokumentid and gets the dokumenttypnr whose
                // office_vorlagenr equals the template number. If nothing matches, no row comes
                // back and reading the first row below throws.
                Get_Tabledata_Addvar("update dokument set dokumenttypnr = t.dokumenttypnr, partnernr = @partnernr, ersteller = @ersteller, unterschriftlinks = @links, " +
                    "unterschriftrechts = @rechts, bezeichnung = @bezeichnung from dokumenttyp t where t.office_vorlagenr = @vorlagenr and dokumentid = @dokumentid returning dokumentid");
            }
            else
            {
                // A new id is 'OFFEDK' plus the next sequence value padded to 16 digits; for
                // example, 42 gives OFFEDK0000000000000042. limit 1 takes a single type row when
                // several share the template number.
                Get_Tabledata_Addvar("insert into dokument (dokumentid, dokumenttypnr, partnernr, ersteller, unterschriftlinks, unterschriftrechts, bezeichnung) " +
                    "select 'OFFEDK' || lpad(nextval('dokumentid_seq')::text, 16, '0'), dokumenttypnr, @partnernr, @ersteller, @links, @rechts, @bezeichnung " +
                    "from dokumenttyp where office_vorlagenr = @vorlagenr limit 1 returning dokumentid");
            }
            // Both statements end with returning dokumentid, so the id is read from the first cell
            // of the result.
            return dsdaten.Tables[0].Rows[0][0].ToString();
        }

        //Gespeichertes Dokument als Base64 mit Typ und Extension
        public clsdok GetDocumentAsBase64(string dokumentid)
        {
            clear_parameter();
            add_parameter("@dokumentid", dokumentid);
            // Rows[0] throws when no dokument row has this id. The database function
            // BinaryToBase64 turns the stored bytes into text.
            DataRow r = Get_Tabledata_Addvar("select dbo.BinaryToBase64(dokument), doktype, extension, dokumentid from dokument where dokumentid = @dokumentid").Rows[0];
            return new clsdok(r[0].ToString(), r[1].ToString(), r[2].ToString(), r[3].ToString());
        }

        //Vorlage (editdoc: das gespeicherte Dokument) als Base64 und die Vorlagen-Nr (Spalte nr)
        public DataTable Get_Vorlage_By_DokumentID(string dokumentid, bool useoffice, string tempdir, bool editdoc = false)
        {
            clear_parameter();
            add_parameter("@dokumentid", dokumentid);
            add_parameter("@editdoc", editdoc);
            // @editdoc picks the stored document instead of the template. The inner joins return
            // no row when the document, its type or the template file is missing.
            return Get_Tabledata_Addvar("select dbo.BinaryToBase64(case when @editdoc then d.dokument else v.vorlage end) as data, v.office_vorlage_dateinr as nr " +
                "from dokument d join dokumenttyp t on t.dokumenttypnr = d.dokumenttypnr join office_vorlage_datei v on v.office_vorlage_dateinr = t.office_vorlagenr " +
                "where d.dokumentid = @dokumentid");
        }

        //Applikationstyp, Extension und Embedded der Vorlage
        public DataTable Get_ApplicationType_from_Vorlage(int vorlagenr)
        {
            // Runs as plain text, so no parameters are sent and the number is written into the
            // SQL.
            return Get_Tabledata("select applikationstyp, extension, embedded from office_vorlage_datei where office_vorlage_dateinr = " + vorlagenr.ToString());
        }
    }
}
