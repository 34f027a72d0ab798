// Stand-in for Microsoft Excel automation (Microsoft.Office.Interop.Excel; Office cannot run here): only what OnDocOffice calls,
// on the Syncfusion replacement. Macros are not run (VBA needs Office).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syncfusion.XlsIO;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        /// <summary>
        /// Runs nothing and gives null, unlike Excel, which runs the named macro.
        /// </summary>
        public object Run(string macro) { return null; }
        /// <summary>
        /// Does nothing here, while Excel's Quit closes the application.
        /// </summary>
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string filename) { return new Workbook(filename); }
    }

    public class Workbook
    {
        string file;
        IWorkbook book;

        internal Workbook(string file)
        {
            this.file = file;
            book = new ExcelEngine().Excel.Workbooks.Open(new MemoryStream(File.ReadAllBytes(file)));
        }

        public List<Worksheet> Worksheets => book.Worksheets.Select(s => new Worksheet { Range = new Ranges { Sheet = s } }).ToList();

        public void Save()
        {
            bool macro = file.ToLower().EndsWith("m");
            using (FileStream fs = File.Create(file)) book.SaveAs(fs, macro ? ExcelSaveType.SaveAsMacro : ExcelSaveType.SaveAsXLS);
        }

        public void Close() { book.Close(); }
    }

    public class Worksheet
    {
        public Ranges Range { get; internal set; }
    }

    public class Ranges
    {
        internal IWorksheet Sheet;
        public Range this[string name] => new Range { Cell = Sheet.Range[name] };
    }

    public class Range
    {
        internal IRange Cell;
        public object Value2 { set { Cell.Value = value?.ToString(); } }
    }
}
