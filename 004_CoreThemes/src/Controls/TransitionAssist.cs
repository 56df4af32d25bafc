/*
 * Attached switch for turning transitions off, false by default. It is registered as inheriting,
 * so setting it on a container makes every descendant read the same value unless a descendant sets
 * its own.
 */
using System.Windows;
using Core.Themes.Misc;

namespace Core.Themes.Controls
{
    public static class TransitionAssist
    {
        public static readonly DependencyProperty DisableTransitionsProperty = DependencyProperty.RegisterAttached(
            "DisableTransitions", typeof(bool), typeof(TransitionAssist), new FrameworkPropertyMetadata(ValueBoxes.FalseBox, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisableTransitions(DependencyObject element, bool value)
        {
            element.SetValue(DisableTransitionsProperty, value);
        }

        public static bool GetDisableTransitions(DependencyObject element)
        {
            return (bool)element.GetValue(DisableTransitionsProperty);
        }
    }
}
