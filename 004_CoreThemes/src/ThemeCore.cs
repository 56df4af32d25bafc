/*
 * A resource dictionary that swaps its theme-specific dictionary when the global theme changes.
 * Each instance subscribes to ThemeHelper.OnThemeChanging, and the handler trims its merged
 * dictionaries to the first entry and loads Theme.{name}.xaml. It then refills the shared
 * ThemeHelper.NonDefaultBrush from that file's NonDefaultBrushes dictionary and merges the new
 * file. Setting Theme goes through ThemeHelper.SetAsTheme, so every subscribed instance reacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Core.Themes
{
    public class ThemeCore : ResourceDictionary
    {
        private const string PathToThemeGeneric = "pack://application:,,,/Core.Themes;component/Theme.Generic.xaml";
        private ThemeEnum? _theme;

        public ThemeCore()
        {
            ThemeHelper.OnThemeChanging += ThemeHelper_OnThemeChanging;
        }

        private void ThemeHelper_OnThemeChanging(object sender, ThemeEnum e)
        {
            RemoveAllDictionariesExceptThemeGeneric();
            ResourceDictionary newResourceDictionary = GetResourceDictionaries(e);
            UpdateNonDefaultBrushes(newResourceDictionary);
            MergedDictionaries.Add(newResourceDictionary);
        }

        //There is supposed to be just 2 ResourceDictionary
        // 1st one is ThemeGeneric
        // 2nd is one we want to change
        private void RemoveAllDictionariesExceptThemeGeneric()
        {
            // The generic dictionary is added only if no merged entry has its source; then index 0
            // is kept and all later entries are removed, so [Generic, Dark] becomes [Generic].
            if (MergedDictionaries.All(r => r.Source.OriginalString != PathToThemeGeneric))
            {
                MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(PathToThemeGeneric) });
            }

            while (MergedDictionaries.Count > 1)
            {
                MergedDictionaries.RemoveAt(1);
            }
        }

        public ThemeEnum? Theme
        {
            get => _theme;
            set
            {
                if (_theme == value)
                {
                    return;
                }

                _theme = value;

                if (!_theme.HasValue)
                {
                    return;
                }

                Themes.ThemeHelper.SetAsTheme(_theme.Value);

                // SetAsTheme does nothing when the global theme already equals this value, so no
                // event arrives. Fewer than two merged entries then means this instance has not
                // loaded a theme, and it loads one directly.
                if (MergedDictionaries.Count < 2)
                {
                    ThemeHelper_OnThemeChanging(this, _theme.Value);
                }
            }
        }
        
        private ResourceDictionary GetResourceDictionaries(ThemeEnum theme)
        {
            return new ResourceDictionary{ Source = new Uri($"pack://application:,,,/Core.Themes;component/Theme.{theme}.xaml") };
        }
        
        private void UpdateNonDefaultBrushes(ResourceDictionary newResourceDictionary)
        {
            // Single throws unless the theme file merges exactly one dictionary whose source
            // contains NonDefaultBrushes.xaml.
            ResourceDictionary nonDefaultBrushResource =
                newResourceDictionary.MergedDictionaries.Single(r => r.Source.ToString().Contains("NonDefaultBrushes.xaml"));
            HashSet<string> brushNames = nonDefaultBrushResource.Keys.OfType<string>().ToHashSet();

            // The shared dictionary object is refilled in place rather than replaced, so elements
            // that merged it keep the same instance. Only string keys are copied, with DarkPart
            // renamed to LightPart, so X.DarkPart becomes X.LightPart; Add throws if two keys end
            // up the same.
            ThemeHelper.NonDefaultBrush.Clear();
            foreach (string key in brushNames)
            {
                string newKeyName = key.Replace("DarkPart", "LightPart");

                ThemeHelper.NonDefaultBrush.Add(newKeyName, nonDefaultBrushResource[key]);
            }
        }
    }
}
