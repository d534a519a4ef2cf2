/*
 * Checks ExcelProcessor's file-name cleaning, and its export when Application's constructor throws
 * a COMException, as it does without Excel.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using GFOtoPDF;
using Xunit;

namespace GFOtoPDF.Tests
{
    public class ExcelProcessorTests
    {
        /// <summary>
        /// Null passes through; the double space becomes one underscore, and the outer slashes and
        /// trailing space leave none at either end.
        /// </summary>
        [Theory]
        [InlineData(null, null)]
        [InlineData("/Фирма  ООД/ ", "Фирма_ООД")]
        public void SanitizeFileName_TurnsInvalidCharactersAndSpacesIntoSingleUnderscores(string fileName, string expected)
        {
            Assert.Equal(expected, ExcelProcessor.SanitizeFileName(fileName));
        }

        [Fact]
        public void ProcessExcelFile_WithoutExcel_CreatesTheOutputFolderAndReportsTheFailure()
        {
            // Nesting the folder in a unique parent lets the cleanup at the end remove everything
            // the test made.
            string outputFolder = Path.Combine(Path.GetTempPath(), "gfotopdf-" + Guid.NewGuid(), "pdf");
            var settings = new ExcelProcessorSettings("/tmp/a.xlsx", false, outputFolder, "Фирма ООД");

            try
            {
                // The COMException must come wrapped in a plain Exception with a fixed message
                // prefix, and the output folder must already exist by then.
                var ex = Assert.Throws<Exception>(() => new ExcelProcessor().ProcessExcelFile(settings));

                Assert.StartsWith("Error processing Excel file: ", ex.Message);
                Assert.IsType<COMException>(ex.InnerException);
                Assert.True(Directory.Exists(outputFolder));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(outputFolder), true);
            }
        }
    }
}
