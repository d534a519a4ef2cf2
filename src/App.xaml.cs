/*
 * Starts the WPF application by building the main window from the command-line arguments and
 * showing it.
 */
using System.Windows;

namespace GFOtoPDF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        private void App_Startup(object sender, StartupEventArgs e)
        {

            MainWindow mainWindow = new MainWindow(e.Args);
            mainWindow.Show();
        }
    }

}
