// Stand-in for Syncfusion XlsIO and ExcelToPdfConverter (not served here): the members DOCGEN calls, on ClosedXML.
// OOXML workbooks only. The PDF converter writes each sheet's used cells as text lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.XlsIO
{
    public enum ExcelOpenType { Automatic }
    public enum ExcelVersion { Xlsx }
    public enum ExcelSaveType { SaveAsXLS, SaveAsMacro }

    public class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new IApplication();
        public void Dispose() { }
    }

    public class IApplication
    {
        public IWorkbooks Workbooks { get; } = new IWorkbooks();
        public ExcelVersion DefaultVersion { get; set; }
    }

    public class IWorkbooks
    {
        public IWorkbook Open(Stream stream) { return new IWorkbook(stream); }
        public IWorkbook Open(Stream stream, ExcelOpenType type) { return new IWorkbook(stream); }
    }

    public class IWorkbook
    {
        internal XLWorkbook Book;

        internal IWorkbook(Stream stream)
        {
            if (stream.CanSeek) stream.Position = 0;
            Book = new XLWorkbook(stream);
        }

        /// <summary>
        /// Always Xlsx here, while XlsIO reports the version of the opened file.
        /// </summary>
        public ExcelVersion Version => ExcelVersion.Xlsx;
        public ICustomDocumentProperties CustomDocumentProperties => new ICustomDocumentProperties(Book);
        public List<IWorksheet> Worksheets => Book.Worksheets.Select(s => new IWorksheet(s)).ToList();
        public IEnumerable<IName> Names => Book.DefinedNames.Select((n, i) => new IName { Name = n.Name, Index = i });

        public void Replace(string oldValue, string newValue)
        {
            foreach (IXLCell cell in Book.Worksheets.SelectMany(s => s.CellsUsed()))
                if (cell.DataType == XLDataType.Text && cell.GetString().Contains(oldValue))
                    cell.Value = cell.GetString().Replace(oldValue, newValue);
        }

        public void SaveAs(Stream stream) { SaveAs(stream, ExcelSaveType.SaveAsXLS); }

        public void SaveAs(Stream stream, ExcelSaveType type)
        {
            MemoryStream ms = new MemoryStream();
            Book.SaveAs(ms);
            if (type == ExcelSaveType.SaveAsMacro)
                using (SpreadsheetDocument doc = SpreadsheetDocument.Open(ms, true))
                    doc.ChangeDocumentType(SpreadsheetDocumentType.MacroEnabledWorkbook);
            ms.WriteTo(stream);
        }

        public void Close() { Book.Dispose(); }
    }

    public class ICustomDocumentProperties
    {
        XLWorkbook book;
        internal ICustomDocumentProperties(XLWorkbook book) { this.book = book; }

        public IDocCustomProperty this[string name]
        {
            get
            {
                if (!book.CustomProperties.Any(p => p.Name == name)) book.CustomProperties.Add(name, "");
                return new IDocCustomProperty { Property = book.CustomProperty(name) };
            }
        }

        public void Remove(string name) { book.CustomProperties.Delete(name); }
    }

    public class IDocCustomProperty
    {
        internal IXLCustomProperty Property;
        public string Text { set { Property.Value = value; } }
    }

    public class IName
    {
        public string Name { get; internal set; }
        public int Index { get; internal set; }
    }

    public class IWorksheet
    {
        IXLWorksheet sheet;
        internal IWorksheet(IXLWorksheet sheet) { this.sheet = sheet; }
        public IRange Range => new IRange(sheet, null);
    }

    public class IRange
    {
        IXLWorksheet sheet;
        IXLCell cell;
        internal IRange(IXLWorksheet sheet, IXLCell cell) { this.sheet = sheet; this.cell = cell; }

        // an address ("B2", "A1:C3") or a defined name
        public IRange this[string name] => new IRange(sheet, sheet.Range(name).FirstCell());
        public IRange this[int row, int column] => new IRange(sheet, sheet.Cell(row, column));

        public string Value { set { cell.Value = value; } }
        public int Row => cell.Address.RowNumber;
        public int Column => cell.Address.ColumnNumber;
        public string DisplayText => cell.GetFormattedString();
    }
}

namespace Syncfusion.ExcelToPdfConverter
{
    public class ExcelToPdfConverterSettings
    {
        public bool EmbedFonts;
    }

    public class ExcelToPdfConverter
    {
        Syncfusion.XlsIO.IWorkbook workbook;
        public ExcelToPdfConverter(Syncfusion.XlsIO.IWorkbook workbook) { this.workbook = workbook; }

        public PdfDocument Convert(ExcelToPdfConverterSettings settings)
        {
            PdfDocument pdf = new PdfDocument();
            PdfFont font = new PdfStandardFont(PdfFontFamily.Helvetica, 10);
            // settings is never read and only cell text is written, row by row, while Syncfusion's
            // converter renders the sheets' layout, formatting and pictures.
            foreach (IXLWorksheet sheet in workbook.Book.Worksheets)
            {
                PdfGraphics g = pdf.Pages.Add().Graphics;
                float y = 40;
                foreach (IXLRow row in sheet.RowsUsed())
                {
                    if (y > g.ClientSize.Height - 40)
                    {
                        g = pdf.Pages.Add().Graphics;
                        y = 40;
                    }
                    g.DrawString(string.Join("   ", row.CellsUsed().Select(c => c.GetFormattedString())), font, PdfBrushes.Black, new PointF(40, y));
                    y += 14;
                }
            }
            return pdf;
        }
    }
}
