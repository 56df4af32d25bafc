/*
 * Converts between colour strings that WPF's ColorConverter accepts, such as #AARRGGBB or named
 * colours, and ThinkGeo GeoColor values, writing colours back as #AARRGGBB.
 */
using ThinkGeo.Core;
using GeoColor = ThinkGeo.Core.GeoColor;

namespace Core.Service.Styles
{
    public static class GeoColorConverter
    {
        public static GeoColor FromColorString(string colorString)
        {
            var color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorString);
            return GeoColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static string ToColorString(this GeoColor color)
        {
            return $"#{color.AlphaComponent:X2}{color.RedComponent:X2}{color.GreenComponent:X2}{color.BlueComponent:X2}";
        }
    }
}
