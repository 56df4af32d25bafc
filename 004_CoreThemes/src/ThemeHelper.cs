/*
 * Holds the application-wide current theme and the shared NonDefaultBrush dictionary. SetAsTheme
 * ignores a theme equal to the current one; otherwise it stores the theme first, then raises
 * OnThemeChanging and OnThemeChanged in that order with a null sender.
 */
using System;
using System.Windows;

namespace Core.Themes
{
    public static class ThemeHelper
    {
        public static event EventHandler<ThemeEnum> OnThemeChanging;
        public static event EventHandler<ThemeEnum> OnThemeChanged;
        public static ResourceDictionary NonDefaultBrush { get; set; } = new ResourceDictionary();

        public static ThemeEnum? CurrentTheme { get; private set; }

        public static void SetAsTheme(this ThemeEnum theme)
        {
            if (theme == CurrentTheme)
            {
                return;
            }

            CurrentTheme = theme;
            OnThemeChanging?.Invoke(null, theme);
            OnThemeChanged?.Invoke(null, theme);
        }
    }
}
