// Stand-in for WPF-UI (Wpf.Ui), which the package registry here does not serve: only the members
// that src/ uses, on top of WPF's own controls, with no styles of its own. Windows builds use the
// real package.
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]
[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Markup")]

namespace Wpf.Ui.Controls
{
    public enum ControlAppearance
    {
        Primary
    }

    public class FluentWindow : Window
    {
    }

    public class TitleBar : System.Windows.Controls.Control
    {
        public string Title { get; set; }
    }

    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    public class TextBlock : System.Windows.Controls.TextBlock
    {
    }

    public class Button : System.Windows.Controls.Button
    {
        public ControlAppearance Appearance { get; set; }
    }
}

namespace Wpf.Ui.Markup
{
    public class ThemesDictionary : ResourceDictionary
    {
        public Wpf.Ui.Appearance.ApplicationTheme Theme { get; set; }
    }

    public class ControlsDictionary : ResourceDictionary
    {
    }
}

namespace Wpf.Ui.Appearance
{
    public enum ApplicationTheme
    {
        Light
    }

    public static class ApplicationAccentColorManager
    {
        public static void Apply(Color accentColor, ApplicationTheme theme)
        {
            Application.Current.Resources["ApplicationAccentColor"] = accentColor;
        }
    }
}
