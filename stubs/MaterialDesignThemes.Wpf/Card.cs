// Stands in for MaterialDesignThemes: a card is a padded content control (its look is in Themes/MaterialDesignTheme.Defaults.xaml).
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class Card : ContentControl
    {
    }
}
