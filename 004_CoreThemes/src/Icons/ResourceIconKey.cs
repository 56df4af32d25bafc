/*
 * Markup extension that returns the resource key string for an icon, built as Icon plus the enum
 * name, the same pattern IconContent uses to find its template.
 */
using Core.Themes.Icons;
using System;
using System.Windows.Markup;

namespace Core.Themes.Icons
{
    [MarkupExtensionReturnType(typeof(string))]
    public class ResourceIconKey : StaticExtension
    {
        public IconEnum Icon { get; }
        
        public ResourceIconKey(IconEnum icon)
        {
            Icon = icon;
        }
        
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return $"Icon{Icon}";
        }
    }
}
