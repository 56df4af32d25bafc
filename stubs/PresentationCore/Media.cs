// Stand-in for the WPF host assembly at run time under Mono (WPF is not in Mono); compile time uses the real reference assemblies.
namespace System.Windows.Media
{
    public abstract class Visual : DependencyObject { }

    public abstract class ImageSource { }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };

        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);

        public static bool Equals(Color color1, Color color2) => color1.A == color2.A && color1.R == color2.R && color1.G == color2.G && color1.B == color2.B;
    }
}

namespace System.Windows.Media
{
    /// <summary>Parses #AARRGGBB, #RRGGBB and colour names (handed on to System.Drawing's known colours, which share the names).</summary>
    public sealed class ColorConverter
    {
        public static object ConvertFromString(string value)
        {
            if (value == null)
                return null;
            var text = value.Trim();
            if (text.StartsWith("#") && (text.Length == 7 || text.Length == 9) &&
                uint.TryParse(text.Substring(1), Globalization.NumberStyles.HexNumber, Globalization.CultureInfo.InvariantCulture, out var argb))
            {
                if (text.Length == 7)
                    argb |= 0xFF000000;
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            var known = Drawing.Color.FromName(text);
            if (!text.StartsWith("#") && known.IsKnownColor && !known.IsSystemColor)
                return Color.FromArgb(known.A, known.R, known.G, known.B);
            throw new FormatException("Token is not valid.");
        }
    }
}
