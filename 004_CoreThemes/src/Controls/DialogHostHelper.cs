/*
 * Stores an attached Id of any type on any element, null until set. The class only stores and
 * reads this value and adds no behaviour of its own.
 */
using System.Windows;

namespace Core.Themes.Controls
{
    public class DialogHostHelper
    {
        public static readonly DependencyProperty IdProperty = DependencyProperty.RegisterAttached(
            "Id", typeof(object), typeof(DialogHostHelper), new PropertyMetadata(default(object)));

        public static void SetId(DependencyObject element, object value)
        {
            element.SetValue(IdProperty, value);
        }

        public static object GetId(DependencyObject element)
        {
            return element.GetValue(IdProperty);
        }
    }
}
