/*
 * Opens a spreadsheet through Excel automation (read-only, macros disabled, alerts hidden) and
 * writes two PDF files named from values read off its first worksheet. ProcessExcelFile reads an
 * identifier and a company name with FindAndGetCellText and cleans them with SanitizeFileName. It
 * then rewrites two label cells through ModifyFirstTabContent and walks the worksheets in workbook
 * order. Sheets whose names start with "ГФО Микро" are exported to the _Micro PDF. Pages are
 * counted up to the first "БАЛАНС" sheet, and that sheet and every later one get their signature
 * rows merged by MergeSignatureRows. The whole workbook is then exported from that sheet's first
 * page on, and Excel is closed without saving in every case.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using System.Runtime.InteropServices;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
using Excel = Microsoft.Office.Interop.Excel;

namespace GFOtoPDF
{
    public class ExcelProcessor
    {
        public void ProcessExcelFile(ExcelProcessorSettings settings)
        {
            Excel.Application excelApp = null;
            Excel.Workbook workbook = null;

            try
            {
                // Create the output directory if it doesn't exist
                if (!Directory.Exists(settings.OutputFolder))
                {
                    // Path.GetFullPath on the next lines resolves a relative OutputFolder against
                    // the current directory.
                    Directory.CreateDirectory(settings.OutputFolder);
                }

                string fileName = Path.GetFileNameWithoutExtension(settings.FilePath);

                // Initialize Excel Application
                excelApp = new Excel.Application();
                excelApp.Visible = false; // Make Excel run in the background (no UI)
                excelApp.DisplayAlerts = false;  // Suppress any alerts
                excelApp.AutomationSecurity = MsoAutomationSecurity.msoAutomationSecurityForceDisable;

                // Open the Excel file in read-only mode
                workbook = excelApp.Workbooks.Open(
                    settings.FilePath,
                    0,
                    true,  // ReadOnly = true
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    true,  // IgnoreReadOnlyRecommended = true
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    XlCorruptLoad.xlRepairFile);

                // The value to the right of each label is read before ModifyFirstTabContent runs,
                // so the file name uses the identifier without its "ЕИК: " prefix. A missing label
                // gives an empty string, which SanitizeFileName returns unchanged. For example,
                // company "" and identifier "123" produce "_123_Micro.pdf".
                string uniqueIdentification = FindAndGetCellText(workbook.Worksheets[1], "Идент. N", 0, 1);
                uniqueIdentification = SanitizeFileName(uniqueIdentification);
                string company = FindAndGetCellText(workbook.Worksheets[1], "Фирма", 0, 1);
                company = SanitizeFileName(company);

                string outputPathMicro = Path.Combine(Path.GetFullPath(settings.OutputFolder), $"{company}_{uniqueIdentification}_Micro.pdf");
                string outputPathGFO = Path.Combine(Path.GetFullPath(settings.OutputFolder), $"{company}_{uniqueIdentification}_GFO.pdf");

                // These edits, like the signature merges below, only change the in-memory copy
                // that gets exported, because the workbook is closed with SaveChanges false.
                ModifyFirstTabContent(workbook, settings.AccountingCompanyName);

                // Starts at 1 so that, after adding the page counts of every sheet before
                // "БАЛАНС", it holds that sheet's first page. For example, sheets of 3 and 2 pages
                // before it give 1+3+2 = 6.
                int gfoPageCount = 1;
                bool isGfoFileExported = false;

                foreach (Worksheet worksheet in workbook.Worksheets)
                {
                    if (worksheet.Name.StartsWith("ГФО Микро"))
                    {
                        // Modify the worksheet content as needed
                        ModifySignatureContent(worksheet);

                        // Export the worksheet as a PDF
                        worksheet.ExportAsFixedFormat(
                            XlFixedFormatType.xlTypePDF,
                            outputPathMicro,
                            XlFixedFormatQuality.xlQualityStandard,
                            true, // IncludeDocProperties
                            false, // IgnorePrintAreas
                            1, // From page
                            worksheet.PageSetup.Pages.Count, // To page
                            false, // OpenAfterPublish
                            Type.Missing
                        );
                    }

                    if (worksheet.Name.StartsWith("БАЛАНС"))
                    {
                        // Once set, the flag stays true, so the "БАЛАНС" sheet and all sheets
                        // after it take the else branch.
                        isGfoFileExported = true;
                    }
                    if (!isGfoFileExported)
                    {
                        gfoPageCount += worksheet.PageSetup.Pages.Count;
                    }
                    else
                    {
                        ModifySignatureContent(worksheet);
                    }
                }

                // With To page left missing, the export runs from gfoPageCount through the last
                // page of the workbook.
                workbook.ExportAsFixedFormat(
                            Excel.XlFixedFormatType.xlTypePDF,
                            outputPathGFO,
                            Excel.XlFixedFormatQuality.xlQualityStandard,
                            true, // IncludeDocProperties
                            false, // IgnorePrintAreas
                            gfoPageCount, // From page
                            Type.Missing, // To page
                            Type.Missing, // OpenAfterPublish
                            Type.Missing
                        );
            }
            catch (Exception ex)
            {
                // Wraps any failure with a prefixed message and keeps the original as
                // InnerException.
                throw new Exception("Error processing Excel file: " + ex.Message, ex);
            }
            finally
            {
                // Close the workbook and quit Excel
                if (workbook != null)
                {
                    // False discards all edits made above, so the source file stays as it was.
                    workbook.Close(false, Type.Missing, Type.Missing);
                    Marshal.ReleaseComObject(workbook);
                }

                if (excelApp != null)
                {
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelApp);
                }

                // Ensure that the Excel process is terminated
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Adds "ЕИК: " in front of the value next to "Идент. N", and adds the accounting company
        /// name plus " - " in front of the value next to "Съставител". For example, "Иван" with
        /// company "ABC" becomes "ABC - Иван". The StartsWith checks keep an already prefixed value
        /// from being prefixed again.
        /// </summary>
        private void ModifyFirstTabContent(Workbook workbook, string accountingCompanyName)
        {
            // Modify the specific cell content for the first tab or sheet
            Worksheet firstWorksheet = workbook.Worksheets[1];

            try
            {
                FindAndModifyCell(firstWorksheet, "Идент. N", 0, 1, cell =>
                {
                    string value = cell.Value?.ToString() ?? "";
                    if (!value.StartsWith("ЕИК: "))
                    {
                        cell.Value = "ЕИК: " + value;
                    }
                });
                FindAndModifyCell(firstWorksheet, "Съставител", 0, 1, cell =>
                {
                    string value = cell.Value?.ToString() ?? "";
                    if (!value.StartsWith(accountingCompanyName))
                    {
                        cell.Value = accountingCompanyName + " - " + value;
                    }
                });
            }
            finally
            {
                // Release the first worksheet (COM object)
                if (firstWorksheet != null)
                {
                    Marshal.ReleaseComObject(firstWorksheet);
                }
            }
        }
        
        /// <summary>
        /// Starts the signature merge over the sheet's used range, which is the row span the
        /// recursion below is bounded by.
        /// </summary>
        private void ModifySignatureContent(Worksheet worksheet)
        {
            Range usedRange = worksheet.UsedRange;
            MergeSignatureRows(worksheet, usedRange);
        }

        // Recursive function to find the "Съставител:" row and merge its signature cells into the first column
        private static void MergeSignatureRows(Worksheet worksheet, Range range)
        {
            Range cell = range.Find("Съставител:", Type.Missing, Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlNext, false, Type.Missing, Type.Missing);

            if (cell != null)
            {
                // Only columns A to Z are searched and merged; cells beyond Z in that row are left
                // alone.
                Range foundRow = worksheet.Range[$"A{cell.Row}:Z{cell.Row}"];
                Range dateCell = foundRow.Find("Дата:", Type.Missing, Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByColumns, Excel.XlSearchDirection.xlNext, false, Type.Missing, Type.Missing);
                Range directorCell = foundRow.Find("Ръководител:", Type.Missing, Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByColumns, Excel.XlSearchDirection.xlNext, false, Type.Missing, Type.Missing);

                if (dateCell != null && directorCell != null)
                {
                    string signatureTemplate = "{0}; {1}; {2};";

                    string dateCellContent = dateCell?.Value?.ToString() ?? "";
                    string cellContent = cell?.Value?.ToString() ?? "";
                    string directorCellContent = directorCell?.Value?.ToString() ?? "";

                    string signatureText = String.Format(signatureTemplate, dateCellContent, cellContent, directorCellContent);

                    // dateCell was found inside foundRow, so this is column A of the same row,
                    // which is the top-left cell of the merged area.
                    Range newRangeForCell = worksheet.Cells[dateCell.Row, 1];

                    // Contents are cleared before merging because a merge keeps only the top-left
                    // value. The combined text is written into column A afterward.
                    dateCell?.ClearContents();
                    cell?.ClearContents();
                    directorCell?.ClearContents();
                    foundRow?.Merge();

                    // Covers the rows below the found row down to the last row of the current
                    // range. For example, a range of rows 1–40 with a match on row 30 gives
                    // A31:Z40.
                    Range remainingCells = worksheet.Range[$"A{newRangeForCell.Row + 1}:Z{range.Row + range.Rows.Count - 1}"];

                    // The recursion only touches rows below this one, so writing this row's text
                    // after it returns does not interfere.
                    MergeSignatureRows(worksheet, remainingCells);

                    newRangeForCell.Value = signatureText;
                }
            }
        }

        /// <summary>
        /// Finds the first cell in the used range containing searchText, searching by rows, and
        /// passes the cell at the given row and column offset to modifyAction. It does nothing when
        /// the text isn't found.
        /// </summary>
        private void FindAndModifyCell(Worksheet sheet, string searchText, int rowOffset, int colOffset, Action<Range> modifyAction)
        {
            Range foundCell = sheet.UsedRange.Find(searchText, Type.Missing, Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlNext, false, Type.Missing, Type.Missing);

            // Find matches without regard to case; this ordinal Contains check also requires an
            // exact-case match. A null result becomes "", which does not contain a non-empty
            // searchText.
            if ((foundCell?.Value?.ToString() ?? "").Contains(searchText))
            {
                Range cellToModify = sheet.Cells[foundCell.Row + rowOffset, foundCell.Column + colOffset];
                modifyAction(cellToModify);
            }
        }

        /// <summary>
        /// Uses the same lookup as FindAndModifyCell but returns the offset cell's text. It returns
        /// an empty string when the label is missing or the target cell is empty.
        /// </summary>
        private string FindAndGetCellText(Worksheet sheet, string searchText, int rowOffset, int colOffset)
        {
            Range usedRange = sheet.UsedRange;
            string cellText = string.Empty;

            // Search for the cell containing the text
            Range foundCell = usedRange.Find(searchText, Type.Missing, Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlNext, false, Type.Missing, Type.Missing);

            // If found, calculate the target cell with offset
            if ((foundCell?.Value?.ToString() ?? "").Contains(searchText))
            {
                Range foundCellWithOffset = sheet.Cells[foundCell.Row + rowOffset, foundCell.Column + colOffset];
                cellText = foundCellWithOffset?.Value?.ToString() ?? "";
            }

            return cellText;
        }


        /// <summary>
        /// Replaces each invalid file-name character with a space, turns spaces into underscores,
        /// collapses runs of underscores, and trims underscores from both ends. For example, "A/B
        /// C" becomes "A B  C", then "A_B__C", then "A_B_C". Input made only of invalid characters
        /// ends up empty.
        /// </summary>
        public static string SanitizeFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName; // Return as is if the input is null or empty
            }

            char[] invalidChars = Path.GetInvalidFileNameChars();
            string sanitizedFileName = string.Join("", fileName.Select(c => invalidChars.Contains(c) ? ' ' : c));

            // Optionally, replace spaces with underscores
            sanitizedFileName = sanitizedFileName.Replace(" ", "_");

            // Optionally, remove duplicate underscores
            while (sanitizedFileName.Contains("__"))
            {
                sanitizedFileName = sanitizedFileName.Replace("__", "_");
            }

            // Trim leading and trailing underscores
            sanitizedFileName = sanitizedFileName.Trim('_');

            return sanitizedFileName;
        }

    }
}
