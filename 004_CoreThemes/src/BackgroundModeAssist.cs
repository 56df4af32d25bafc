/*
 * Lets XAML switch an element between a default and a non-default background through an attached
 * BackgroundMode property. When the property changes on a FrameworkElement, that element is stored
 * in a static field. SetResourceDirectory then merges the shared ThemeHelper.NonDefaultBrush
 * dictionary into that element or removes it. For panels and controls it also sets or clears their
 * Background: non-default mode points an unset background at the Panel.Background resource key,
 * and default mode clears it.
 */
using Core.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Core.Themes
{
    public class BackgroundModeAssist
    {
        #region BackgroundMode
        public static readonly DependencyProperty BackgroundModeProperty = DependencyProperty.RegisterAttached(
            "BackgroundMode",
            typeof(BackgroundModeEnum),
            typeof(BackgroundModeAssist),
            new PropertyMetadata(BackgroundModeEnum.Default, (o, args) =>
            {
                if (!(o is FrameworkElement frameworkElement))
                    return;

                if (!(args.NewValue is BackgroundModeEnum))
                    return;

                // SetResourceDirectory takes no argument and reads its target from this field, so
                // the field has to be assigned before the call.
                _frameworkElement = frameworkElement;
                SetResourceDirectory();
            }));

        private static FrameworkElement _frameworkElement;

        public static void SetResourceDirectory()
        {
            // Without a shared brush dictionary nothing is changed, not even the Background.
            if (ThemeHelper.NonDefaultBrush == null)
            {
                return;
            }

            BackgroundModeEnum backgroundModeEnum = GetBackgroundMode(_frameworkElement);

            // Removing first keeps at most one copy of the shared dictionary in the element's
            // merged list when the mode is set again, and leaves none in Default mode.
            if (_frameworkElement.Resources.MergedDictionaries.Contains(ThemeHelper.NonDefaultBrush))
            {
                _frameworkElement.Resources.MergedDictionaries.Remove(ThemeHelper.NonDefaultBrush);
            }

            if (backgroundModeEnum == BackgroundModeEnum.NonDefault)
            {
                _frameworkElement.Resources.MergedDictionaries.Add(ThemeHelper.NonDefaultBrush);
            }

            string resourceKey = "Panel.Background";
            switch (_frameworkElement)
            {
                case Panel panel:
                {
                    // In NonDefault mode an existing Background is kept and only a null one is
                    // bound. It is bound by resource reference, so it follows whatever
                    // Panel.Background resolves to through the element's resources.
                    if (panel.Background == null && backgroundModeEnum == BackgroundModeEnum.NonDefault)
                    {
                        panel.SetResourceReference(Panel.BackgroundProperty, resourceKey);
                    }

                    switch (backgroundModeEnum)
                    {
                        case BackgroundModeEnum.Default:
                        {
                            panel.Background = null;
                        }
                            break;
                    }
                }
                    break;
                // Same rule as for panels, using Control.BackgroundProperty.
                case Control controll:
                {
                    if (controll.Background == null && backgroundModeEnum == BackgroundModeEnum.NonDefault)
                    {
                        controll.SetResourceReference(Control.BackgroundProperty, resourceKey);
                    }

                    switch (backgroundModeEnum)
                    {
                        case BackgroundModeEnum.Default:
                        {
                            controll.Background = null;
                        }
                            break;
                    }
                }
                    break;
                // Other element types only get the merged dictionary change.
                default:
                    return;
            }
        }

        public static BackgroundModeEnum GetBackgroundMode(DependencyObject element)
        {
            return (BackgroundModeEnum)element.GetValue(BackgroundModeProperty);
        }

        public static void SetBackgroundMode(DependencyObject element, BackgroundModeEnum value)
        {
            element.SetValue(BackgroundModeProperty, value);
        }
        #endregion
    }
}
