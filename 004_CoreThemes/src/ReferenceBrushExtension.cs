/*
 * Markup extension that hands back the Brush it was given, the same instance on every ProvideValue
 * call, or null when none was set. The attributes attach the standard brush serializer and
 * converter to the extension type.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Converters;

namespace Core.Themes
{
    [MarkupExtensionReturnType(typeof(Brush))]
    [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable)]
    [ValueSerializer(typeof(BrushValueSerializer))]
    [TypeConverter(typeof(BrushConverter))]
    public class ReferenceBrushExtension : MarkupExtension
    {
        public Brush Brush { get; set; }

        public ReferenceBrushExtension()
        {
        }

        public ReferenceBrushExtension(Brush brush)
        {
            Brush = brush;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Brush;
        }
    }
}
