/*
 * Fills the about window's version, file version and build time from the running assembly when the
 * window is built, and opens links and a mail address through the shell.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;

namespace ZendeRo.About
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();

            // The build time is the last write time of the executable.
            Assembly assembly = Assembly.GetExecutingAssembly();
            ViewModule.Version = assembly.GetName().Version.ToString();
            ViewModule.FileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            ViewModule.CompileTime = File.GetLastWriteTime(assembly.Location).ToString();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the window object alive so it can be shown again, whereas a closed WPF
            // window cannot be reopened.
            this.Hide();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Hyperlink with NavigateUri set, and its absolute URI is handed
            // to the system's default handler.
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }

        private void Hyperlink_Click_Send_Email(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("mailto:feedback@project.example"));
        }
    }
}
