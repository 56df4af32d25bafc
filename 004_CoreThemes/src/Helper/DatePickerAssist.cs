/*
 * Declares an attached boolean IsReadOnly, false by default and with no change callback, so
 * setting it only stores the value on the element; any effect depends on styles or code that read
 * it.
 */
using System.Windows;

namespace Core.Themes.Helper
{
    public static class DatePickerAssist
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.RegisterAttached(
            "IsReadOnly",
            typeof(bool),
            typeof(DatePickerAssist),
            new PropertyMetadata(false));

        public static bool GetIsReadOnly(DependencyObject element)
        {
            return (bool)element.GetValue(IsReadOnlyProperty);
        }

        public static void SetIsReadOnly(DependencyObject element, bool value)
        {
            element.SetValue(IsReadOnlyProperty, value);
        }
    }
}
