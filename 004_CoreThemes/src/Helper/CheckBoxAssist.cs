/*
 * Attached brush that a check box template can read for its check mark. It is transparent until
 * set, and the setter takes object, so SetValue rejects any value that is not a Brush.
 */
using System.Windows;
using System.Windows.Media;

namespace Core.Themes.Helper
{
    public static class CheckBoxAssist
    {
        public static readonly DependencyProperty CheckMarkBrushProperty =
            DependencyProperty.RegisterAttached("CheckMarkBrush", typeof(Brush), typeof(CheckBoxAssist), new UIPropertyMetadata(Brushes.Transparent));

        public static Brush GetCheckMarkBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(CheckMarkBrushProperty);
        }

        public static void SetCheckMarkBrush(DependencyObject element, object value)
        {
            element.SetValue(CheckMarkBrushProperty, value);
        }
    }
}
