-- Sample data for the example: the Word template Brief.docx (bookmarks Name and Anrede, field &datum&),
-- its document type, one document and its values. Run from the repository's root (re-runnable):
-- PGPASSWORD=docgen psql -h 127.0.0.1 -U docgen -d docgen -f examples/DocGenExample/beispiel.sql
SET search_path = dbo;
\set vorlage `base64 -w0 examples/DocGenExample/Brief.docx`
DELETE FROM dokumentwert WHERE dokumentid = 'BEISPL0000000000000001';
DELETE FROM dokument WHERE dokumentid = 'BEISPL0000000000000001';
DELETE FROM dokumenttyp WHERE dokumenttypnr = 900;
DELETE FROM office_vorlage_datei WHERE office_vorlage_dateinr = 900;
INSERT INTO office_vorlage_datei VALUES (900, decode(:'vorlage', 'base64'), 'DOCX', 'docx', '');
INSERT INTO dokumenttyp VALUES (900, 'Beispielbrief', 900, '', false);
INSERT INTO dokument (dokumentid, dokumenttypnr, partnernr, ersteller, bezeichnung, doktype, extension)
    VALUES ('BEISPL0000000000000001', 900, '4711', '1', 'Beispielbrief', 'D', 'docx');
INSERT INTO dokumentwert VALUES
    ('BEISPL0000000000000001', 'Name', '', '', 'Anna Muster'),
    ('BEISPL0000000000000001', 'Anrede', '', '', 'Sehr geehrte Frau Muster'),
    ('BEISPL0000000000000001', '', '', '&datum&', '10. Dezember 2026');
