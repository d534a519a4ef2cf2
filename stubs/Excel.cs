// Stand-in for Microsoft Excel's interop types (Microsoft.Office.Interop.Excel and
// Microsoft.Office.Core). Excel is a host program these machines don't have, so this holds only
// the names that ExcelProcessor uses and no workbook logic: Application can't be created, as
// where Excel is not installed. Windows builds embed the real type libraries.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoAutomationSecurity
    {
        msoAutomationSecurityForceDisable
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCorruptLoad { xlRepairFile }
    public enum XlFixedFormatType { xlTypePDF }
    public enum XlFixedFormatQuality { xlQualityStandard }
    public enum XlFindLookIn { xlValues }
    public enum XlLookAt { xlPart }
    public enum XlSearchOrder { xlByRows, xlByColumns }
    public enum XlSearchDirection { xlNext }

    public class Application
    {
        /// <summary>
        /// Throws "class not registered" (REGDB_E_CLASSNOTREG), as the real interop does where
        /// Excel is not installed.
        /// </summary>
        public Application()
        {
            throw new COMException("Excel is not installed.", unchecked((int)0x80040154));
        }

        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public Microsoft.Office.Core.MsoAutomationSecurity AutomationSecurity { get; set; }
        public Workbooks Workbooks { get; }

        public void Quit()
        {
        }
    }

    public interface Workbooks
    {
        Workbook Open(string filename, params object[] options);
    }

    public interface Workbook
    {
        Sheets Worksheets { get; }
        void ExportAsFixedFormat(XlFixedFormatType type, string filename, params object[] options);
        void Close(params object[] options);
    }

    public interface Sheets : IEnumerable
    {
        /// <summary>
        /// dynamic, as the embedded interop types give it.
        /// </summary>
        dynamic this[object index] { get; }
    }

    public interface Worksheet
    {
        string Name { get; }
        Range UsedRange { get; }
        Range Range { get; }
        Range Cells { get; }
        PageSetup PageSetup { get; }
        void ExportAsFixedFormat(XlFixedFormatType type, string filename, params object[] options);
    }

    public interface Range
    {
        Range this[object address] { get; }
        Range this[object row, object column] { get; }
        int Row { get; }
        int Column { get; }
        int Count { get; }
        Range Rows { get; }
        object Value { get; set; }
        Range Find(object what, params object[] options);
        void ClearContents();
        void Merge();
    }

    public interface PageSetup
    {
        Pages Pages { get; }
    }

    public interface Pages
    {
        int Count { get; }
    }
}
