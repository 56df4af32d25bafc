// Stand-in for the ThinkGeo GIS library's drawing types, written for this project from its callers: colours, pens, fonts, images and a canvas that draws nothing.
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace ThinkGeo.Core
{
    /// <summary>An ARGB colour.</summary>
    [Serializable]
    public struct GeoColor
    {
        public GeoColor(int alpha, int red, int green, int blue)
        {
            AlphaComponent = (byte)alpha;
            RedComponent = (byte)red;
            GreenComponent = (byte)green;
            BlueComponent = (byte)blue;
        }

        public GeoColor(int red, int green, int blue)
            : this(255, red, green, blue)
        {
        }

        public GeoColor(int alpha, GeoColor color)
            : this(alpha, color.RedComponent, color.GreenComponent, color.BlueComponent)
        {
        }

        public byte AlphaComponent { get; set; }

        public byte RedComponent { get; set; }

        public byte GreenComponent { get; set; }

        public byte BlueComponent { get; set; }

        public bool IsTransparent => AlphaComponent == 0;

        public static GeoColor FromArgb(int alpha, int red, int green, int blue) => new GeoColor(alpha, red, green, blue);

        public static GeoColor FromArgb(int alpha, GeoColor baseColor) => new GeoColor(alpha, baseColor);

        /// <summary>Reads "#RRGGBB" or "#AARRGGBB".</summary>
        public static GeoColor FromHtml(string htmlColor)
        {
            var hex = htmlColor.TrimStart('#');
            var value = Convert.ToUInt32(hex, 16);
            return hex.Length <= 6
                ? new GeoColor(255, (int)(value >> 16) & 255, (int)(value >> 8) & 255, (int)value & 255)
                : new GeoColor((int)(value >> 24) & 255, (int)(value >> 16) & 255, (int)(value >> 8) & 255, (int)value & 255);
        }

        public static string ToHtml(GeoColor color) => $"#{color.AlphaComponent:X2}{color.RedComponent:X2}{color.GreenComponent:X2}{color.BlueComponent:X2}";

        public override string ToString() => ToHtml(this);
    }

    /// <summary>Named colours.</summary>
    public static class GeoColors
    {
        public static GeoColor Transparent => new GeoColor(0, 255, 255, 255);

        public static GeoColor Black => new GeoColor(255, 0, 0, 0);

        public static GeoColor White => new GeoColor(255, 255, 255, 255);

        public static GeoColor Gray => new GeoColor(255, 128, 128, 128);

        public static GeoColor Red => new GeoColor(255, 255, 0, 0);

        public static GeoColor Green => new GeoColor(255, 0, 128, 0);

        public static GeoColor Blue => new GeoColor(255, 0, 0, 255);

        public static GeoColor Yellow => new GeoColor(255, 255, 255, 0);
    }

    [Serializable]
    public abstract class GeoBrush
    {
    }

    [Serializable]
    public class GeoSolidBrush : GeoBrush
    {
        public GeoSolidBrush()
        {
        }

        public GeoSolidBrush(GeoColor color)
        {
            Color = color;
        }

        public GeoColor Color { get; set; }
    }

    public enum LineDashStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Custom = 5
    }

    public enum DrawingLevel
    {
        LevelOne = 0,
        LevelTwo = 1,
        LevelThree = 2,
        LevelFour = 3,
        LabelLevel = 4
    }

    [Flags]
    public enum DrawingFontStyles
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    public enum PointSymbolType
    {
        Circle = 0,
        Square = 1,
        Triangle = 2,
        Cross = 3,
        Diamond = 4,
        Diamond2 = 5,
        Star = 6,
        Star2 = 7
    }

    [Serializable]
    public class GeoPen
    {
        public GeoPen()
        {
        }

        public GeoPen(GeoColor color)
            : this(color, 1)
        {
        }

        public GeoPen(GeoColor color, float width)
        {
            Color = color;
            Width = width;
        }

        public GeoPen(GeoBrush brush, float width)
        {
            Brush = brush;
            Width = width;
        }

        public GeoColor Color { get; set; }

        public GeoBrush Brush { get; set; }

        public float Width { get; set; }

        public LineDashStyle DashStyle { get; set; }
    }

    [Serializable]
    public class GeoFont
    {
        public GeoFont()
            : this("Arial", 10, DrawingFontStyles.Regular)
        {
        }

        public GeoFont(string fontName, float size)
            : this(fontName, size, DrawingFontStyles.Regular)
        {
        }

        public GeoFont(string fontName, float size, DrawingFontStyles style)
        {
            FontName = fontName;
            Size = size;
            Style = style;
        }

        public string FontName { get; set; }

        public float Size { get; set; }

        public DrawingFontStyles Style { get; set; }
    }

    /// <summary>An image kept as bytes; its size is read from a PNG header when there is one.</summary>
    [Serializable]
    public class GeoImage
    {
        public GeoImage()
        {
        }

        public GeoImage(string pathFilename)
            : this(File.OpenRead(pathFilename))
        {
            PathFilename = pathFilename;
        }

        public GeoImage(Stream imageStream)
        {
            if (imageStream == null)
            {
                return;
            }

            using (var copy = new MemoryStream())
            {
                imageStream.CopyTo(copy);
                Bytes = copy.ToArray();
            }

            // In this stub only a PNG header sets Width and Height, so any other image format
            // leaves both at 0, whereas ThinkGeo takes the size from the decoded image.
            if (Bytes.Length >= 24 && Bytes[1] == 'P' && Bytes[2] == 'N' && Bytes[3] == 'G')
            {
                Width = (Bytes[16] << 24) | (Bytes[17] << 16) | (Bytes[18] << 8) | Bytes[19];
                Height = (Bytes[20] << 24) | (Bytes[21] << 16) | (Bytes[22] << 8) | Bytes[23];
            }
        }

        public GeoImage(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public string PathFilename { get; set; }

        internal byte[] Bytes { get; private set; }

        public int Width { get; }

        public int Height { get; }
    }

    /// <summary>A label placed while drawing.</summary>
    public class SimpleCandidate
    {
        public string OriginalText { get; set; }
    }

    /// <summary>A drawing surface. This stand-in keeps the size and scale it is given and draws nothing.</summary>
    public abstract class GeoCanvas
    {
        public float Width { get; set; }

        public float Height { get; set; }

        public float Dpi { get; set; } = 96;

        public GeographyUnit MapUnit { get; set; }

        public double CurrentScale { get; set; }

        public RectangleShape CurrentWorldExtent { get; set; }

        public bool IsDrawing { get; protected set; }

        public void DrawTextWithScreenCoordinate(string text, GeoFont font, GeoBrush fillBrush, float upperLeftX, float upperLeftY, DrawingLevel drawingLevel)
        {
        }

        public void DrawScreenImage(GeoImage image, float centerXInScreen, float centerYInScreen, float widthInScreen, float heightInScreen, DrawingLevel drawingLevel, float xOffset, float yOffset, float rotateAngle)
        {
        }

        public void DrawWorldImage(GeoImage image, double centerXInWorld, double centerYInWorld, float widthInScreen, float heightInScreen, DrawingLevel drawingLevel, float xOffset, float yOffset, float rotateAngle)
        {
        }
    }
}
