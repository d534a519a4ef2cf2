/*
 * Checks that SettingsStore.LoadSettings fills its AppSettings from the file, or with defaults
 * when the file is missing or unparsable.
 */
using GFOtoPDF;
using Xunit;

namespace GFOtoPDF.Tests
{
    public class SettingsStoreTests : SettingsFolder
    {
        [Fact]
        public void LoadSettings_ReadsTheFile_ButKeepsTheDemoFlagFromMemory()
        {
            WriteSettingsFile("{\"IsSample\":false,\"ExportCount\":2,\"AccountingCompanyName\":\"Фирма ООД\",\"LastExportFolder\":\"/tmp/pdf\"}");
            var store = new SettingsStore();
            // The file says false; the assert below shows LoadSettings leaves IsSample as it was
            // in memory while taking the other fields from the file.
            store.AppSettings.IsSample = true;

            store.LoadSettings();

            Assert.True(store.AppSettings.IsSample);
            Assert.Equal(2, store.AppSettings.ExportCount);
            Assert.Equal("Фирма ООД", store.AppSettings.AccountingCompanyName);
            Assert.Equal("/tmp/pdf", store.AppSettings.LastExportFolder);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("{ not json")]
        public void LoadSettings_WithoutAReadableFile_GivesDefaults(string json)
        {
            if (json != null)
            {
                WriteSettingsFile(json);
            }
            var store = new SettingsStore();
            // Non-default values set first show that LoadSettings resets them: ExportCount goes
            // back to 5 and both strings to empty.
            store.AppSettings.ExportCount = 0;
            store.AppSettings.AccountingCompanyName = "Фирма ООД";

            store.LoadSettings();

            Assert.Equal(5, store.AppSettings.ExportCount);
            Assert.Equal("", store.AppSettings.AccountingCompanyName);
            Assert.Equal("", store.AppSettings.LastExportFolder);
        }
    }
}
