/*
 * Keeps AppSettings as JSON in a folder under local application data, named from the class's GUID.
 * SaveSettings creates the folder if needed and overwrites the file, reporting failures in a
 * message box. LoadSettings replaces AppSettings with the file's contents or with defaults.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;

namespace GFOtoPDF
{
    public class SettingsStore
    {
        public AppSettings AppSettings { get; set; } = new AppSettings();
        /// <summary>
        /// The folder name comes from the type's GUID, so it holds only as long as that GUID stays
        /// the same.
        /// </summary>
        private string appName = typeof(SettingsStore).GUID.ToString();
        private const string fileName = "settingsMenu.json";

        public void SaveSettings()
        {
            try
            {
                string appFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    appName);

                if (!Directory.Exists(appFolder))
                    Directory.CreateDirectory(appFolder);

                string filePath = Path.Combine(appFolder, fileName);
                string json = JsonConvert.SerializeObject(AppSettings);
                File.WriteAllText(filePath, json);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Грешка при запазване на настройките: {ex.Message}",
                              "Грешка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void LoadSettings()
        {
            try
            {
                // IsSample is taken from memory, not from the file, so a reload keeps the running
                // instance's value when the file exists.
                bool isSample = AppSettings.IsSample;
                string filePath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    appName,
                    fileName);

                if (File.Exists(filePath))
                {
                    string json = File.ReadAllText(filePath);
                    // If the JSON text is "null", this yields null and the next line throws; the
                    // catch below then falls back to defaults.
                    AppSettings = JsonConvert.DeserializeObject<AppSettings>(json);
                    AppSettings.IsSample = isSample;
                }
                else
                {
                    // With no file, everything resets to defaults: five exports and IsSample
                    // false.
                    AppSettings = new AppSettings();
                }
            }
            catch (Exception)
            {
               
                // Read or parse errors are silent here, unlike SaveSettings, and also reset to
                // defaults.
                AppSettings = new AppSettings();
            }
        }
    }
}
