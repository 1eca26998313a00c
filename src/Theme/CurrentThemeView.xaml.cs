/*
 * Code-behind for a user control whose constructor only loads the content defined in its XAML.
 */
namespace ZendeRo.Theme
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CurrentThemeView.xaml
    /// </summary>
    public partial class CurrentThemeView : UserControl
    {
        public CurrentThemeView()
        {
            this.InitializeComponent();
        }
    }
}
