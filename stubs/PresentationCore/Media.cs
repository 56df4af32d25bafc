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
