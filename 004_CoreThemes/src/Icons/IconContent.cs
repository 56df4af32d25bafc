/*
 * A ContentControl that draws an icon by replacing its Template with a ControlTemplate looked up
 * from Icons.xaml. Changing Icon triggers the lookup, using the key Icon followed by the enum
 * value's name. The dictionary is loaded once and shared by every instance.
 */
using Core.Themes.Icons;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Core.Themes.Icons
{
    public class IconContent : ContentControl
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon),
                typeof(IconEnum),
                typeof(IconContent),
                new PropertyMetadata(IconEnum.Null, (o, args) =>
                {
                    if (o is not IconContent iconContent)
                    {
                        return;
                    }

                    iconContent.SetControlTemplate();
                }));

        private static ResourceDictionary _iconResourceDirectory;

        /// <summary>
        /// Loaded on first access and cached in the static field for all later reads.
        /// </summary>
        public static ResourceDictionary IconResourceDirectory
        {
            get
            {
                if (_iconResourceDirectory == null)
                {
                    _iconResourceDirectory = new ResourceDictionary
                    {
                        Source = new Uri("pack://application:,,,/Core.Themes;component/Icons/Icons.xaml")
                    };
                }

                return _iconResourceDirectory;
            }
        }

        public IconEnum Icon
        {
            get => (IconEnum)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public IconContent(IconEnum icon)
        {
            Focusable = false;
            // Setting Icon here runs the change callback, so the template is applied during
            // construction.
            Icon = icon;
        }

        public IconContent()
        {
            Focusable = false;
        }

        public void SetControlTemplate()
        {
            // IconEnum.Null leaves the current Template unchanged.
            if (Icon == IconEnum.Null)
            {
                return;
            }

            // For a value named Save the key is IconSave; a missing key throws instead of leaving
            // the icon blank.
            string key = $"Icon{Icon}";
            if (!IconResourceDirectory.Contains(key))
            {
                throw new Exception("There is no key with " + key +
                                    " in Icons.xaml\r\nNote that we use name convention in Getting Icon from resources");
            }

            Template = IconResourceDirectory[$"Icon{Icon}"] as ControlTemplate;
        }
    }
}
