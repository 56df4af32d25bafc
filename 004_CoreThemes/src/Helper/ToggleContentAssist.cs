/*
 * Declares three attached properties with no change callbacks: OnContent and OffContent hold
 * FrameworkElements, and ContentProperty holds a DependencyProperty. Setting them only stores
 * values on the element; this class does not swap any content itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Themes.Helper
{
    public static class ToggleContentAssist
    {
        public static readonly DependencyProperty OnContentProperty = DependencyProperty.RegisterAttached(
            "OnContent",
            typeof(FrameworkElement),
            typeof(ToggleContentAssist),
            new PropertyMetadata(null));

        public static FrameworkElement GetOnContent(DependencyObject element)
        {
            return (FrameworkElement)element.GetValue(OnContentProperty);
        }

        /// <summary>
        /// Accepts object although the property is FrameworkElement-typed; SetValue rejects values
        /// of other types at run time, and null is allowed.
        /// </summary>
        public static void SetOnContent(DependencyObject element, object value)
        {
            element.SetValue(OnContentProperty, value);
        }

        public static readonly DependencyProperty OffContentProperty = DependencyProperty.RegisterAttached(
            "OffContent",
            typeof(FrameworkElement),
            typeof(ToggleContentAssist),
            new PropertyMetadata(null));

        public static FrameworkElement GetOffContent(DependencyObject element)
        {
            return (FrameworkElement)element.GetValue(OffContentProperty);
        }

        public static void SetOffContent(DependencyObject element, object value)
        {
            element.SetValue(OffContentProperty, value);
        }

        /// <summary>
        /// Holds the DependencyProperty that shows the on or off content.
        /// </summary>
        public static readonly DependencyProperty ContentPropertyProperty = DependencyProperty.RegisterAttached(
            "ContentProperty",
            typeof(DependencyProperty),
            typeof(ToggleContentAssist),
            new PropertyMetadata(null));

        /// <summary>
        /// Returns null until a DependencyProperty has been set on the element.
        /// </summary>
        public static DependencyProperty GetContentProperty(DependencyObject element)
        {
            return (DependencyProperty)element.GetValue(ContentPropertyProperty);
        }

        public static void SetContentProperty(DependencyObject element, object value)
        {
            element.SetValue(ContentPropertyProperty, value);
        }
    }
}
