using System.Diagnostics;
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
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Hide keeps the window alive so it can be shown again. Closing it would prevent
            // reuse.
            this.Hide();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the link's NavigateUri with the shell default handler. The sender must be a
            // Hyperlink that has a NavigateUri.
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }

        private void Hyperlink_Click_Send_Email(object sender, RoutedEventArgs e)
        {
        }
    }
}
