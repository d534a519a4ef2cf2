using System;
using System.IO;
using GFOtoPDF;
using Xunit;

// Every test points LocalApplicationData at its own folder through one process-wide variable.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GFOtoPDF.Tests
{
    /// <summary>
    /// Points LocalApplicationData (XDG_DATA_HOME on Linux) at a new temporary folder, so no test
    /// reads or writes the user's settings.
    /// </summary>
    public abstract class SettingsFolder : IDisposable
    {
        private readonly string _previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        protected readonly string Root = Directory.CreateTempSubdirectory("gfotopdf-").FullName;

        protected SettingsFolder()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
        }

        protected void WriteSettingsFile(string json)
        {
            string folder = Path.Combine(Root, typeof(SettingsStore).GUID.ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "settingsMenu.json"), json);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previous);
            Directory.Delete(Root, true);
        }
    }
}
