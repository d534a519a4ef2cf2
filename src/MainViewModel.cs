/*
 * Holds the window's bindable state through INotifyPropertyChanged and runs the Excel-to-PDF
 * export. On construction it loads the shared SettingsStore and picks edit mode when no company
 * name is saved, otherwise view mode with the saved folder. ProcessExcelFiles reloads the
 * settings, may ask for a file on the UI thread, checks or creates the output folder, enforces the
 * demo export limit, then hands each selected path to ExcelProcessor. Errors are shown one file at
 * a time. EditSaveCompany and SaveCompanySettings write user edits back through the same
 * SettingsStore.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace GFOtoPDF
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Input paths for the export. SelectFiles writes this field directly, so a dialog choice
        /// raises no change notification.
        /// </summary>
        private string[] _selectedItemPaths;
        public SettingsStore Settings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public string[] SelectedItemPaths
        {
            get { return _selectedItemPaths; }
            set
            {
                // This compares array references, so a new array with the same paths still counts
                // as a change and notifies.
                if (_selectedItemPaths != value)
                {
                    _selectedItemPaths = value;
                    OnPropertyChanged(nameof(SelectedItemPaths));
                }
            }
        }

        private string _outputFolder;
        public string OutputFolder
        {
            get { return _outputFolder; }
            set
            {
                if (_outputFolder != value)
                {
                    _outputFolder = value;
                    OnPropertyChanged(nameof(OutputFolder));
                }
            }
        }


        private string _companyName;
        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                if (_companyName != value)
                {
                    _companyName = value;
                    OnPropertyChanged(nameof(CompanyName));
                }
            }
        }


        private bool _saveToLocalFolder = true;
        public bool SaveToLocalFolder
        {
            get { return _saveToLocalFolder; }
            set
            {
                if (_saveToLocalFolder != value)
                {
                    _saveToLocalFolder = value;
                    OnPropertyChanged(nameof(SaveToLocalFolder));
                }
            }
        }

        private bool _filesExporting = false;
        public bool FilesExporting
        {
            get { return _filesExporting; }
            set
            {
                // Unlike the other setters, this one raises PropertyChanged on every assignment,
                // even when the value is unchanged.
                _filesExporting = value;
                OnPropertyChanged(nameof(FilesExporting));
            }
        }

        private bool _isInEditMode;
        public bool IsInEditMode
        {
            get => _isInEditMode;
            set
            {
                if (_isInEditMode != value)
                {
                    _isInEditMode = value;
                    OnPropertyChanged(nameof(IsInEditMode));
                    // The edit/save button caption follows the mode: the first string while
                    // editing, the second otherwise.
                    EditSaveButtonContent = _isInEditMode ? "Запази" : "Редактирай";
                }
            }
        }

        private string _editSaveButtonContent;
        public string EditSaveButtonContent
        {
            get => _editSaveButtonContent;
            set
            {
                if (_editSaveButtonContent != value)
                {
                    _editSaveButtonContent = value;
                    OnPropertyChanged(nameof(EditSaveButtonContent));
                }
            }
        }


        /// <summary>
        /// The settings are loaded once here. A missing company name forces the user into edit mode
        /// before anything else.
        /// </summary>
        public MainViewModel()
        {
            Settings = new SettingsStore();
            Settings.LoadSettings();
            if (string.IsNullOrEmpty(Settings.AppSettings.AccountingCompanyName))
            {
                CompanyName = "";
                IsInEditMode = true;
                SaveToLocalFolder = true;
                // The IsInEditMode change from false to true above already set this caption, so
                // this line only repeats it.
                EditSaveButtonContent = "Запази";
                return;
            }
            CompanyName = Settings.AppSettings.AccountingCompanyName;
            OutputFolder = Settings.AppSettings.LastExportFolder;
            // An empty saved folder means the files are written next to each input file, so that
            // mode is restored.
            SaveToLocalFolder = string.IsNullOrEmpty(OutputFolder);
            IsInEditMode = false;
            // _isInEditMode already defaults to false, so the assignment above changes nothing and
            // does not set the caption. This line supplies it.
            EditSaveButtonContent = "Редактирай";
        }

        /// <summary>
        /// Toggles edit mode. Only the switch out of edit mode trims and saves the company name;
        /// the output folder is not saved here.
        /// </summary>
        public void EditSaveCompany()
        {
            if (IsInEditMode)
            {
                Settings.AppSettings.AccountingCompanyName = CompanyName.Trim();
                Settings.SaveSettings();
                IsInEditMode = false;
            }
            else
            {
                IsInEditMode = true;
            }
        }

        /// <summary>
        /// Returns whether any path is selected after the dialog. Because Multiselect is off, a
        /// confirmed dialog yields exactly one path.
        /// </summary>
        private bool SelectFiles()
        {
            // Open an Excel Dialog and allow the user to select an Excel File
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Excel файлове (*.xlsx;*.xls;*.xlsm)|*.xlsx;*.xls;*.xlsm|Всички файлове (*.*)|*.*",
                Multiselect = false
            };

            if (openFileDialog.ShowDialog() == true)
            {
                _selectedItemPaths = openFileDialog.FileNames;
            }
            // If the dialog is cancelled, the earlier selection stays, and the result reflects
            // that older array.
            return _selectedItemPaths.Length > 0;
        }

        public void ProcessExcelFiles()
        {
            try
            {
                // Reloading refreshes ExportCount from disk. LoadSettings keeps the in-memory
                // IsSample when the file exists.
                Settings.LoadSettings();
                // In demo mode the dialog is always shown, even when paths were already given.
                // Otherwise it opens only when nothing is selected.
                if (Settings.AppSettings.IsSample || !_selectedItemPaths.Any())
                {
                    if (Settings.AppSettings.IsSample)
                    {
                        MessageBox.Show(
   "Това е демо версия.\r\nИзберете 'ГФО Микро' ексел файла за да тествате експортиране в PDF.\r\nПри закупуване ще получите инсталационен файл за добавяне\r\nна GFOtoPDF контекстно меню към Windows Explorer.",
   "Демо версия",
   MessageBoxButton.OK,
   MessageBoxImage.Warning);
                    }
                    // The file dialog needs the STA user-interface thread, not this worker thread.
                    if (!Application.Current.Dispatcher.Invoke(() => SelectFiles()))
                    {
                        // The user cancelled and there is nothing to process.
                        return;
                    }
                }
                // Custom-folder mode cannot go on without a target folder.
                if (!SaveToLocalFolder && string.IsNullOrEmpty(OutputFolder))
                {
                    MessageBox.Show("Моля, изберете къде да бъдат записани файловете.", "Няма избрана директория", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                if (!SaveToLocalFolder && !string.IsNullOrEmpty(OutputFolder))
                {
                    try
                    {
                        if (!Directory.Exists(OutputFolder))
                        {
                            // The folder is created when missing. Any failure here, such as a
                            // malformed path or denied access, aborts the export with a warning.
                            Directory.CreateDirectory(OutputFolder);
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Посоченият път за резултатните файлове не е валиден и не може да бъде създаден.", "Създаване на директория", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                }


                // A demo that has used all its free exports is blocked before any file is touched.
                // The OK button opens the product page in the default browser.
                if (Settings.AppSettings.IsSample && Settings.AppSettings.ExportCount == 0)
                {
                    string message = "Броят на безплатните експорти е изчерпан. За да експортирате повече файлове е необходимо да си закупите продукта от https://products.example/gfo-export-to-pdf";
                    string title = "Неплатена версия";
                    var result = MessageBox.Show(message, title, MessageBoxButton.OK);
                    if (result == MessageBoxResult.OK)
                    {
                        // UseShellExecute lets the shell hand the URL to the registered browser
                        // instead of starting it as an executable.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = "https://products.example/gfo-export-to-pdf",
                            UseShellExecute = true
                        });
                    }

                    return;
                }

                // Each file is processed on its own, so one failure shows its error and the loop
                // moves on to the next path.
                foreach (string inputPath in _selectedItemPaths)
                {
                    try
                    {

                        ExcelProcessor processor = new ExcelProcessor();
                        // In local mode the output goes into the input file's own directory; for
                        // example, C:\a\b.xlsx writes into C:\a.
                        var savePath = SaveToLocalFolder ? Path.GetDirectoryName(inputPath) : OutputFolder;
                        var settings = new ExcelProcessorSettings(inputPath, SaveToLocalFolder, savePath, Settings.AppSettings.AccountingCompanyName);
                        processor.ProcessExcelFile(settings);

                        // The demo counter drops only after a successful export and is saved at
                        // once; for example, 5 becomes 4. The limit is checked only before the
                        // loop, and the guard here stops the counter from going below zero.
                        if (Settings.AppSettings.IsSample && Settings.AppSettings.ExportCount > 0)
                        {
                            Settings.AppSettings.ExportCount -= 1;
                            Settings.SaveSettings();
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"Грешка при обработка на файл {Path.GetFileName(inputPath)}: {ex.Message}",
                                 "Грешка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches failures outside the per-file work, such as settings loading or the
                // dialog invocation.
                MessageBox.Show($"Грешка: {ex.Message}", "Грешка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Saves the company name and the folder choice. Local mode stores an empty folder, which
        /// the constructor reads back as local mode.
        /// </summary>
        public void SaveCompanySettings()
        {
            Settings.AppSettings.AccountingCompanyName = CompanyName.Trim();
            Settings.AppSettings.LastExportFolder = SaveToLocalFolder ? "" : OutputFolder;
            Settings.SaveSettings();
        }

        /// <summary>
        /// CallerMemberName supplies the name when none is passed, though every caller here passes
        /// nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
