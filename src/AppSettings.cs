/*
 * Holds the persisted user settings: a demo flag, remaining free exports, company name and last
 * export folder.
 */
namespace GFOtoPDF
{
    public class AppSettings
    {
        public bool IsSample { get; set; }

        public int ExportCount {  get; set; } = 5;

        public string AccountingCompanyName { get; set; } = "";
        public string LastExportFolder { get; set; } = "";
    }
}
