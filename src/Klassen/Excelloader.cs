/*
 * Fills a DataTable from Excel content by delegating to SyncFExcel.get_values.
 */
namespace DOCGEN.Klassen
{
    public class Excel_Reader
    {
        public void get_valus_from_excel(ref System.Data.DataTable dt, string excel)
        {
            SyncFExcel sfe = new SyncFExcel();
            sfe.get_values(ref dt, excel);
        }
    }
}
