// Stand-in for Ookii.Dialogs.Wpf, which the package registry here does not serve: its folder
// dialog, handed on to WinForms' FolderBrowserDialog. Windows builds use the real package.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; }
        /// <summary>
        /// Kept for the callers; WinForms' dialog on .NET Framework always has its own title.
        /// </summary>
        public bool UseDescriptionForTitle { get; set; }
        public bool ShowNewFolderButton { get; set; }
        public string SelectedPath { get; set; } = "";

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog
            {
                Description = Description,
                ShowNewFolderButton = ShowNewFolderButton,
                SelectedPath = SelectedPath
            })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
