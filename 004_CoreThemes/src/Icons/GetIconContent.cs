/*
 * XAML markup extension that builds a new, non-focusable IconContent for the given IconType on
 * every ProvideValue call, copying Margin, Width and Height. Width and Height default to NaN,
 * which WPF treats as automatic size.
 */
using Core.Themes.Icons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Core.Themes.Icons
{
    [MarkupExtensionReturnType(typeof(ContentControl))]
    public class GetIconContent : MarkupExtension
    {
        public Thickness Margin { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public IconEnum IconType { get; set; }

        public GetIconContent(IconEnum iconType)
        {
            IconType = iconType;
        }

        public GetIconContent()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var iconContent = new IconContent(IconType)
            {
                Focusable = false,
                Margin = Margin,
                Width = Width,
                Height = Height
            };
            return iconContent;
        }
    }
}
