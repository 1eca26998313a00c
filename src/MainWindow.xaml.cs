/*
 * Builds the main window, hands one shared ItemBinding to the four pages, and wires the theme and
 * about menu items to commands that each reuse a single window.
 */
using System.Windows;
using System.Windows.Input;
using ZendeRo.About;
using ZendeRo.Common;
using ZendeRo.Theme;

namespace ZendeRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            CharCoderView.Binding = ItemBinding;
            ChecksumView.Binding = ItemBinding;
            ObbeZaCommandView.Binding = ItemBinding;
            PDUCoderView.Binding = ItemBinding;

            // Both windows are created once here at startup, not on each click.
            MenuItemTheme.Command = ShowCommand(new ThemeWindow());
            MenuItemAbout.Command = ShowCommand(new AboutWindow());
        }

        /// <summary>
        /// 显示同一个窗口；关闭时隐藏，以便再次显示
        /// </summary>
        private static ICommand ShowCommand(Window window)
        {
            window.Closing += (sender, e) =>
            {
                // A closed WPF window cannot be shown again, so the close is cancelled and the
                // window hidden, keeping it reusable.
                e.Cancel = true;
                window.Hide();
            };
            return new CommandRuter(x =>
            {
                window.Show();
                window.Activate();
            });
        }
    }
}
