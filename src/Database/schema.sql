-- DOCGEN: the plainest tables, views and functions the code reads (PostgreSQL stand-in for the EDOKA SQL Server database).
-- Re-runnable: everything lives in schema dbo.
CREATE SCHEMA IF NOT EXISTS dbo;
SET search_path = dbo;

CREATE OR REPLACE FUNCTION BinaryToBase64(data bytea) RETURNS text LANGUAGE sql IMMUTABLE
AS $$ SELECT translate(encode(data, 'base64'), E'\n', '') $$;
CREATE OR REPLACE FUNCTION isnull(a anyelement, b anyelement) RETURNS anyelement LANGUAGE sql IMMUTABLE
AS $$ SELECT coalesce(a, b) $$;

CREATE TABLE IF NOT EXISTS office_vorlage_datei (
    office_vorlage_dateinr int PRIMARY KEY,
    vorlage bytea,
    applikationstyp text,   -- DOCX, XLSX, PDF, ...
    extension text,
    embedded text
);
CREATE TABLE IF NOT EXISTS dokumenttyp (
    dokumenttypnr int PRIMARY KEY,
    bezeichnung text,
    office_vorlagenr int,
    compatibilitymode text,
    erstellunginoffice boolean NOT NULL DEFAULT false
);
CREATE SEQUENCE IF NOT EXISTS dokumentid_seq;
CREATE TABLE IF NOT EXISTS dokument (
    dokumentid text PRIMARY KEY,
    dokumenttypnr int,
    partnernr text,
    ersteller text,
    unterschriftlinks text,
    unterschriftrechts text,
    bezeichnung text,
    dokument bytea,
    doktype text,
    extension text
);
CREATE TABLE IF NOT EXISTS dokumentwert (
    dokumentid text,
    beginntextmarke text,
    endetextmarke text,
    feldname text,
    xvalue text
);
CREATE TABLE IF NOT EXISTS makro (
    dokumentid text,
    makro text,
    bookmark text,
    reihenfolge int
);
CREATE TABLE IF NOT EXISTS unterschrift (
    mitarbeiternr text PRIMARY KEY,
    bild bytea
);
CREATE TABLE IF NOT EXISTS pdf_parameter (
    dokumenttypnr int,
    sort int,
    funktion int,
    officeelementtype int,
    officeelement text,
    officeelementinhaltalt text,
    officeelementinhaltneu text,
    kopienummer int,
    dokumentteil int
);
-- document types whose fields are not updated when a PDF is made
CREATE TABLE IF NOT EXISTS ondoc_update_pdf_document_fields (
    dokumenttypnr int
);
CREATE TABLE IF NOT EXISTS ondoc_qdf_parameter (
    id int PRIMARY KEY,
    vorlage text,   -- path of the QDF template
    editor text,    -- program that opens the QDF
    aktiv int
);
CREATE SEQUENCE IF NOT EXISTS meldungs_nr_seq;

CREATE OR REPLACE VIEW view_ER_Makros AS SELECT dokumentid, makro, bookmark, reihenfolge FROM makro;
CREATE OR REPLACE VIEW Relaunch_View_PDF_Parameter AS
    SELECT d.dokumentid, p.* FROM pdf_parameter p JOIN dokument d ON d.dokumenttypnr = p.dokumenttypnr;

CREATE OR REPLACE FUNCTION sp_dokumentwerte(id text, modus int)
RETURNS TABLE (beginntextmarke text, endetextmarke text, feldname text, xvalue text) LANGUAGE sql
AS $$ SELECT w.beginntextmarke, w.endetextmarke, w.feldname, w.xvalue FROM dokumentwert w WHERE w.dokumentid = id $$;

-- new notification number for a QDF
CREATE OR REPLACE FUNCTION ondoc_qdf_parameters(fnkt text, partnernr text, mitarbeiternr text, policenr text DEFAULT NULL)
RETURNS bigint LANGUAGE sql AS $$ SELECT nextval('meldungs_nr_seq') $$;

-- deletes the dokument row that has no stored file
CREATE OR REPLACE FUNCTION ondoc_check_delete_einzeldokument(dokumentid text, fnkt text DEFAULT NULL, partnernr text DEFAULT NULL,
    mitarbeiternr text DEFAULT NULL, policenr text DEFAULT NULL)
RETURNS int LANGUAGE sql AS $$
    WITH geloescht AS (DELETE FROM dbo.dokument d WHERE d.dokumentid = $1 AND d.dokument IS NULL RETURNING 1)
    SELECT count(*)::int FROM geloescht $$;
