/*
 * Checks how MainViewModel starts from the settings file that SettingsFolder places in a fresh
 * temporary folder for each test.
 */
using GFOtoPDF;
using Xunit;

namespace GFOtoPDF.Tests
{
    public class MainViewModelTests : SettingsFolder
    {
        [Fact]
        public void WithoutAStoredFirm_OpensInEditMode_SavingNextToTheWorkbook()
        {
            // With no file written there is no stored firm, so the view model opens in edit mode
            // with an empty name and saves next to the workbook.
            var viewModel = new MainViewModel();

            Assert.True(viewModel.IsInEditMode);
            Assert.Equal("Запази", viewModel.EditSaveButtonContent);
            Assert.Equal("", viewModel.CompanyName);
            Assert.True(viewModel.SaveToLocalFolder);
        }

        [Fact]
        public void WithAStoredFirmAndFolder_OpensThem_AndEditEntersEditMode()
        {
            WriteSettingsFile("{\"AccountingCompanyName\":\"Фирма ООД\",\"LastExportFolder\":\"/tmp/pdf\"}");

            var viewModel = new MainViewModel();

            Assert.False(viewModel.IsInEditMode);
            Assert.Equal("Редактирай", viewModel.EditSaveButtonContent);
            Assert.Equal("Фирма ООД", viewModel.CompanyName);
            Assert.Equal("/tmp/pdf", viewModel.OutputFolder);
            Assert.False(viewModel.SaveToLocalFolder);

            // From view mode, one call enters edit mode and the button text follows.
            viewModel.EditSaveCompany();

            Assert.True(viewModel.IsInEditMode);
            Assert.Equal("Запази", viewModel.EditSaveButtonContent);
        }
    }
}
