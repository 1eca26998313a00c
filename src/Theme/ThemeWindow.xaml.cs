/*
 * Code-behind for a window that loads its XAML content and, on a button click, hides whichever
 * window contains the clicked element.
 */
namespace ZendeRo.Theme
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ThemeWindow.xaml
    /// </summary>
    public partial class ThemeWindow : Window
    {
        public ThemeWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Hide keeps the window object alive, so it can be shown again, which a closed WPF window
        /// cannot. Nothing happens if the sender is not a DependencyObject or is not inside a
        /// window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject dpObj = sender as DependencyObject;
            if (null != dpObj)
            {
                Window parentWindow = Window.GetWindow(dpObj);
                if (null != parentWindow)
                {
                    parentWindow.Hide();
                }
            }
        }
    }
}
