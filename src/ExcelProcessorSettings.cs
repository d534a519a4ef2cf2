/*
 * Holds four values for Excel processing: a file path, a flag for saving to a local folder, an
 * output folder and an accounting company name, all settable after construction.
 */
namespace GFOtoPDF
{
    public class ExcelProcessorSettings
    {
        public string FilePath { get; set; }
        public bool SaveToLocalFolder { get; set; }
        public string OutputFolder { get; set; }
        public string AccountingCompanyName { get; set; }

        /// <summary>
        /// Copies the arguments unchanged, so null or empty values are accepted.
        /// </summary>
        public ExcelProcessorSettings(string filePath, bool saveToLocalFolder, string outputFolder, string accountingCompanyName)
        {
            FilePath = filePath;
            SaveToLocalFolder = saveToLocalFolder;
            OutputFolder = outputFolder;
            AccountingCompanyName = accountingCompanyName;
        }
    }
}
