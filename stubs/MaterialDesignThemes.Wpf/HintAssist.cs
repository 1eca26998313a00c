// Stands in for MaterialDesignThemes: the hint of a TextBox or ComboBox, shown as its tool tip.
using System.Windows;

namespace MaterialDesignThemes.Wpf
{
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist),
            new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ToolTip = e.NewValue));

        public static object GetHint(DependencyObject element)
        {
            return element.GetValue(HintProperty);
        }

        public static void SetHint(DependencyObject element, object value)
        {
            element.SetValue(HintProperty, value);
        }
    }
}
