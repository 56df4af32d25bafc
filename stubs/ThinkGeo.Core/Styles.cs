// Stand-in for the ThinkGeo GIS library's styles and zoom levels, written for this project from its callers: they hold settings and draw nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ThinkGeo.Core
{
    /// <summary>Base of styles.</summary>
    [Serializable]
    public abstract class Style
    {
        public string Name { get; set; }

        public bool IsActive { get; set; } = true;

        public int MinZoomLevel { get; set; }

        public int MaxZoomLevel { get; set; }
    }

    [Serializable]
    public class AreaStyle : Style
    {
        public AreaStyle()
        {
        }

        public AreaStyle(GeoPen outlinePen, GeoSolidBrush fillBrush)
        {
            OutlinePen = outlinePen;
            FillBrush = fillBrush;
        }

        public GeoPen OutlinePen { get; set; } = new GeoPen();

        public GeoBrush FillBrush { get; set; } = new GeoSolidBrush();

        public DrawingLevel DrawingLevel { get; set; }

        public static AreaStyle CreateSimpleAreaStyle(GeoColor fillBrushColor) => new AreaStyle(null, new GeoSolidBrush(fillBrushColor));

        public static AreaStyle CreateSimpleAreaStyle(GeoColor fillBrushColor, GeoColor outlinePenColor) => CreateSimpleAreaStyle(fillBrushColor, outlinePenColor, 1);

        public static AreaStyle CreateSimpleAreaStyle(GeoColor fillBrushColor, GeoColor outlinePenColor, int outlinePenWidth)
            => new AreaStyle(new GeoPen(outlinePenColor, outlinePenWidth), new GeoSolidBrush(fillBrushColor));

        public static AreaStyle CreateSimpleAreaStyle(GeoColor fillBrushColor, GeoColor outlinePenColor, int outlinePenWidth, LineDashStyle borderStyle)
            => new AreaStyle(new GeoPen(outlinePenColor, outlinePenWidth) { DashStyle = borderStyle }, new GeoSolidBrush(fillBrushColor));
    }

    [Serializable]
    public class LineStyle : Style
    {
        public LineStyle()
        {
        }

        public LineStyle(GeoPen outerPen, GeoPen innerPen, GeoPen centerPen)
        {
            OuterPen = outerPen;
            InnerPen = innerPen;
            CenterPen = centerPen;
        }

        public GeoPen OuterPen { get; set; } = new GeoPen();

        public GeoPen InnerPen { get; set; } = new GeoPen();

        public GeoPen CenterPen { get; set; } = new GeoPen();

        public DrawingLevel OuterPenDrawingLevel { get; set; }

        public DrawingLevel InnerPenDrawingLevel { get; set; }

        public DrawingLevel CenterPenDrawingLevel { get; set; }

        /// <summary>
        /// areEndCapsRounded is ignored in this stub, so the centre pen keeps its default caps; in
        /// ThinkGeo, passing true gives the centre pen round start and end caps.
        /// </summary>
        public static LineStyle CreateSimpleLineStyle(GeoColor centerlineColor, float centerlineWidth, bool areEndCapsRounded)
            => new LineStyle(new GeoPen(), new GeoPen(), new GeoPen(centerlineColor, centerlineWidth));

        /// <summary>
        /// Here too areEndCapsRounded has no effect in this stub, whereas ThinkGeo rounds the
        /// centre pen's caps when it is true.
        /// </summary>
        public static LineStyle CreateSimpleLineStyle(GeoColor centerlineColor, float centerlineWidth, LineDashStyle centerlineDashStyle, bool areEndCapsRounded)
            => new LineStyle(new GeoPen(), new GeoPen(), new GeoPen(centerlineColor, centerlineWidth) { DashStyle = centerlineDashStyle });
    }

    /// <summary>A line style that marks one-way roads with an image where a column has a value.</summary>
    [Serializable]
    public class OneWayLineStyle : LineStyle
    {
        public OneWayLineStyle(string oneWayColumnName, string oneWayValue, GeoImage oneWayImage)
        {
            OneWayColumnName = oneWayColumnName;
            OneWayValue = oneWayValue;
            OneWayImage = oneWayImage;
        }

        public string OneWayColumnName { get; set; }

        public string OneWayValue { get; set; }

        public GeoImage OneWayImage { get; set; }
    }

    [Serializable]
    public class PointStyle : Style
    {
        public PointStyle()
        {
        }

        public PointStyle(GeoImage image)
        {
            Image = image;
        }

        public PointStyle(GeoFont characterFont, string characterIndex, GeoSolidBrush characterSolidBrush)
        {
            CharacterFont = characterFont;
            CharacterIndex = characterIndex;
            CharacterSolidBrush = characterSolidBrush;
        }

        public PointStyle(PointSymbolType symbolType, GeoSolidBrush symbolSolidBrush, int symbolSize)
        {
            SymbolType = symbolType;
            FillBrush = symbolSolidBrush;
            SymbolSize = symbolSize;
        }

        public GeoImage Image { get; set; }

        public double ImageScale { get; set; } = 1;

        public GeoFont CharacterFont { get; set; }

        public string CharacterIndex { get; set; }

        public GeoSolidBrush CharacterSolidBrush { get; set; }

        public PointSymbolType SymbolType { get; set; }

        public float SymbolSize { get; set; }

        public GeoBrush FillBrush { get; set; }

        public GeoPen OutlinePen { get; set; } = new GeoPen();

        public DrawingLevel DrawingLevel { get; set; }

        public static PointStyle CreateSimplePointStyle(PointSymbolType symbolType, GeoColor fillBrushColor, float size)
            => new PointStyle(symbolType, new GeoSolidBrush(fillBrushColor), (int)size) { SymbolSize = size };

        public static PointStyle CreateSimplePointStyle(PointSymbolType symbolType, GeoColor fillBrushColor, GeoColor outlinePenColor, float size)
            => new PointStyle(symbolType, new GeoSolidBrush(fillBrushColor), (int)size) { SymbolSize = size, OutlinePen = new GeoPen(outlinePenColor) };
    }

    [Serializable]
    public class TextStyle : Style
    {
        public TextStyle()
        {
        }

        public TextStyle(string textColumnName, GeoFont textFont, GeoSolidBrush textSolidBrush)
        {
            TextColumnName = textColumnName;
            Font = textFont;
            TextBrush = textSolidBrush;
        }

        public string TextColumnName { get; set; }

        public GeoFont Font { get; set; }

        public GeoSolidBrush TextBrush { get; set; }

        public AreaStyle Mask { get; set; }

        public bool SuppressPartialLabels { get; set; }

        public bool AllowLineCarriage { get; set; }

        public float XOffsetInPixel { get; set; }

        public float YOffsetInPixel { get; set; }

        public double TextLineSegmentRatio { get; set; }

        public static TextStyle CreateSimpleTextStyle(string textColumnName, string fontFamilyName, float fontSize, DrawingFontStyles drawingFontStyle, GeoColor fontColor)
            => new TextStyle(textColumnName, new GeoFont(fontFamilyName, fontSize, drawingFontStyle), new GeoSolidBrush(fontColor));
    }

    /// <summary>Styles chosen by a column's value.</summary>
    [Serializable]
    public class ValueStyle : Style
    {
        public ValueStyle()
        {
        }

        public ValueStyle(string columnName, IEnumerable<ValueItem> valueItems)
        {
            ColumnName = columnName;
            foreach (var item in valueItems)
            {
                ValueItems.Add(item);
            }
        }

        public string ColumnName { get; set; }

        public Collection<ValueItem> ValueItems { get; } = new Collection<ValueItem>();
    }

    [Serializable]
    public class ValueItem
    {
        public ValueItem()
        {
        }

        public ValueItem(string value, Style style)
            : this(value, new Collection<Style> { style })
        {
        }

        public ValueItem(string value, Collection<Style> customStyles)
        {
            Value = value;
            CustomStyles = customStyles;
        }

        public string Value { get; set; }

        public Collection<Style> CustomStyles { get; set; } = new Collection<Style>();
    }

    public enum ApplyUntilZoomLevel
    {
        None = 0,
        Level01 = 1,
        Level02 = 2,
        Level03 = 3,
        Level04 = 4,
        Level05 = 5,
        Level06 = 6,
        Level07 = 7,
        Level08 = 8,
        Level09 = 9,
        Level10 = 10,
        Level11 = 11,
        Level12 = 12,
        Level13 = 13,
        Level14 = 14,
        Level15 = 15,
        Level16 = 16,
        Level17 = 17,
        Level18 = 18,
        Level19 = 19,
        Level20 = 20,
    }

    /// <summary>The styles used at one map scale.</summary>
    [Serializable]
    public class ZoomLevel
    {
        public ZoomLevel()
        {
        }

        public ZoomLevel(double scale)
        {
            Scale = scale;
        }

        public double Scale { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; } = true;

        public ApplyUntilZoomLevel ApplyUntilZoomLevel { get; set; }

        public Collection<Style> CustomStyles { get; } = new Collection<Style>();

        public AreaStyle DefaultAreaStyle { get; set; }

        public LineStyle DefaultLineStyle { get; set; }

        public PointStyle DefaultPointStyle { get; set; }

        public TextStyle DefaultTextStyle { get; set; }
    }

    /// <summary>Twenty zoom levels, each half the scale of the one before.</summary>
    [Serializable]
    public class ZoomLevelSet
    {
        public ZoomLevelSet()
            : this(256)
        {
        }

        public ZoomLevelSet(int tileSize)
        {
            var baseScale = 590591790d * 256 / tileSize;
            ZoomLevel01 = new ZoomLevel(baseScale / 1d);
            ZoomLevel02 = new ZoomLevel(baseScale / 2d);
            ZoomLevel03 = new ZoomLevel(baseScale / 4d);
            ZoomLevel04 = new ZoomLevel(baseScale / 8d);
            ZoomLevel05 = new ZoomLevel(baseScale / 16d);
            ZoomLevel06 = new ZoomLevel(baseScale / 32d);
            ZoomLevel07 = new ZoomLevel(baseScale / 64d);
            ZoomLevel08 = new ZoomLevel(baseScale / 128d);
            ZoomLevel09 = new ZoomLevel(baseScale / 256d);
            ZoomLevel10 = new ZoomLevel(baseScale / 512d);
            ZoomLevel11 = new ZoomLevel(baseScale / 1024d);
            ZoomLevel12 = new ZoomLevel(baseScale / 2048d);
            ZoomLevel13 = new ZoomLevel(baseScale / 4096d);
            ZoomLevel14 = new ZoomLevel(baseScale / 8192d);
            ZoomLevel15 = new ZoomLevel(baseScale / 16384d);
            ZoomLevel16 = new ZoomLevel(baseScale / 32768d);
            ZoomLevel17 = new ZoomLevel(baseScale / 65536d);
            ZoomLevel18 = new ZoomLevel(baseScale / 131072d);
            ZoomLevel19 = new ZoomLevel(baseScale / 262144d);
            ZoomLevel20 = new ZoomLevel(baseScale / 524288d);
        }

        public ZoomLevel ZoomLevel01 { get; set; }

        public ZoomLevel ZoomLevel02 { get; set; }

        public ZoomLevel ZoomLevel03 { get; set; }

        public ZoomLevel ZoomLevel04 { get; set; }

        public ZoomLevel ZoomLevel05 { get; set; }

        public ZoomLevel ZoomLevel06 { get; set; }

        public ZoomLevel ZoomLevel07 { get; set; }

        public ZoomLevel ZoomLevel08 { get; set; }

        public ZoomLevel ZoomLevel09 { get; set; }

        public ZoomLevel ZoomLevel10 { get; set; }

        public ZoomLevel ZoomLevel11 { get; set; }

        public ZoomLevel ZoomLevel12 { get; set; }

        public ZoomLevel ZoomLevel13 { get; set; }

        public ZoomLevel ZoomLevel14 { get; set; }

        public ZoomLevel ZoomLevel15 { get; set; }

        public ZoomLevel ZoomLevel16 { get; set; }

        public ZoomLevel ZoomLevel17 { get; set; }

        public ZoomLevel ZoomLevel18 { get; set; }

        public ZoomLevel ZoomLevel19 { get; set; }

        public ZoomLevel ZoomLevel20 { get; set; }

        public Collection<ZoomLevel> CustomZoomLevels { get; } = new Collection<ZoomLevel>();

        /// <summary>The custom zoom levels when there are any, otherwise the twenty standard ones.</summary>
        public Collection<ZoomLevel> GetZoomLevels()
            => CustomZoomLevels.Count > 0 ? new Collection<ZoomLevel>(CustomZoomLevels.ToList()) : new Collection<ZoomLevel>(new List<ZoomLevel> { ZoomLevel01, ZoomLevel02, ZoomLevel03, ZoomLevel04, ZoomLevel05, ZoomLevel06, ZoomLevel07, ZoomLevel08, ZoomLevel09, ZoomLevel10, ZoomLevel11, ZoomLevel12, ZoomLevel13, ZoomLevel14, ZoomLevel15, ZoomLevel16, ZoomLevel17, ZoomLevel18, ZoomLevel19, ZoomLevel20 });

        /// <summary>The zoom level whose scale is nearest to the scale of the given extent drawn at the given width.</summary>
        public ZoomLevel GetZoomLevel(RectangleShape worldExtent, double screenWidth, GeographyUnit worldExtentUnit, float dpi)
        {
            var inchesPerUnit = worldExtentUnit == GeographyUnit.DecimalDegree ? 4374754d : worldExtentUnit == GeographyUnit.Feet ? 12d : 39.3701d;
            var scale = worldExtent.Width * inchesPerUnit * dpi / screenWidth;
            return GetZoomLevels().OrderBy(z => Math.Abs(Math.Log(z.Scale / scale))).First();
        }
    }

    public class BingMapsZoomLevelSet : ZoomLevelSet
    {
        public BingMapsZoomLevelSet()
        {
        }

        public BingMapsZoomLevelSet(int tileSize)
            : base(tileSize)
        {
        }
    }

    public class GoogleMapsZoomLevelSet : ZoomLevelSet
    {
        public GoogleMapsZoomLevelSet()
        {
        }

        public GoogleMapsZoomLevelSet(int tileSize)
            : base(tileSize)
        {
        }
    }

    public class OpenStreetMapsZoomLevelSet : ZoomLevelSet
    {
        public OpenStreetMapsZoomLevelSet()
        {
        }

        public OpenStreetMapsZoomLevelSet(int tileSize)
            : base(tileSize)
        {
        }
    }

    public class SphericalMercatorZoomLevelSet : ZoomLevelSet
    {
    }

    public enum BingMapsMapType
    {
        Road = 0,
        Aerial = 1,
        AerialWithLabels = 2,
        CanvasDark = 3,
        CanvasLight = 4,
        CanvasGray = 5
    }

    public enum GoogleMapsMapType
    {
        RoadMap = 0,
        Satellite = 1,
        Hybrid = 2,
        Terrain = 3
    }
}
