/*
 * Runs the WPF window that gathers export settings through a MainViewModel set as DataContext and
 * runs the export on a BackgroundWorker. The constructor sets the accent color, creates the view
 * model, sets the custom-folder radio button and wires the worker events. The args overload then
 * passes in the selected paths. Process saves the company settings and starts the worker, whose
 * DoWork calls ProcessExcelFiles off the UI thread. When the worker completes, the window closes,
 * and closing the window shuts down the application.
 */
using Ookii.Dialogs.Wpf;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Wpf.Ui.Appearance;

namespace GFOtoPDF
{
    public partial class MainWindow
    {
        /// <summary>
        /// Starting this worker again while it is busy makes RunWorkerAsync throw
        /// InvalidOperationException.
        /// </summary>
        private readonly BackgroundWorker _exporter = new BackgroundWorker();
        private MainViewModel _viewModel;

        public MainWindow()
        {
            InitializeComponent();
            // Set the accent color of the application.
            ApplicationAccentColorManager.Apply((Color)ColorConverter.ConvertFromString("#ff5821"), ApplicationTheme.Light);
            _viewModel = new MainViewModel();
            DataContext = _viewModel;
            SaveCustomFolderRadio.IsChecked = !_viewModel.SaveToLocalFolder;
            if (_viewModel.IsInEditMode)
            {
                // Focus is deferred to Loaded because the text box cannot take focus before the
                // window is shown.
                Loaded += (s, e) =>
                {
                    CompanyNameTextBox.Focus();
                };
            }
            _exporter.DoWork += _exporter_DoWork;
            _exporter.RunWorkerCompleted += _exporter_RunWorkerCompleted;
        }

        public MainWindow(string[] args) : this()
        {
            // Runs after the parameterless constructor, so the view model already exists.
            _viewModel.SelectedItemPaths = args;
        }

        private void EditSaveCompanyButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.EditSaveCompany();
            // Focus and select the text only if the call left the view model in edit mode.
            if (_viewModel.IsInEditMode)
            {
                CompanyNameTextBox.Focus();
                CompanyNameTextBox.SelectAll();
            }
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new VistaFolderBrowserDialog
            {
                Description = "Избери папка",
                UseDescriptionForTitle = true,
                ShowNewFolderButton = true
            };

            if (dialog.ShowDialog() == true)
            {
                _viewModel.OutputFolder = dialog.SelectedPath;
            }
        }

        private void ProcessButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.SaveCompanySettings();
            // The settings are saved synchronously on the UI thread before the background export
            // begins.
            _exporter.RunWorkerAsync();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ExportSettings_Closed(object sender, EventArgs e)
        {
            // Shutdown the application.
            Application.Current.Shutdown(0);
        }

        private void _exporter_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread, so ProcessExcelFiles must not touch UI elements
            // directly.
            _viewModel.FilesExporting = true;
            _viewModel.ProcessExcelFiles();
        }

        private void _exporter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted is raised on the UI thread even if DoWork threw, in which case
            // the exception is in e.Error and is not inspected here.
            _viewModel.FilesExporting = false;
            Close();
        }
    }
}
