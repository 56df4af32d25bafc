/*
 * Turns the application's saved style objects into ThinkGeo styles for map drawing.
 * GetThinkGeoStyle picks a converter by the style's runtime type, and value styles call back into
 * it for each value's nested style. GetZoomLevelSet places each converted style, plus a label text
 * style when labels are on, into a ZoomLevelSet over the style's own minimum and maximum zoom
 * levels. Images for points and image-mode lines come from a pack resource or a file path, with an
 * embedded placeholder image used for a file that does not exist.
 */
using System;
using System.Reflection;
using ThinkGeo.Core;
using Basemap.IO.Contract.Extensions;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Extensions;
using Core.Contract.Interfaces;
using Core.Contract.Styles;
using Core.Contract.Styles.Interfaces;
using Core.Service.Helpers;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using LineStyle = Core.Contract.Styles.LineStyle;
using AreaStyle = ThinkGeo.Core.AreaStyle;
using PointStyle = ThinkGeo.Core.PointStyle;
using Style = ThinkGeo.Core.Style;
using ValueItem = ThinkGeo.Core.ValueItem;
using ValueStyle = ThinkGeo.Core.ValueStyle;

namespace Core.Service.Styles
{
    public class GeoStyleService : IGeoStyleService
    {
        public GeoStyleService()
        {
            // The placeholder is read once from the assembly's embedded resources, and the same
            // GeoImage is returned for every image file that cannot be found.
            _notFoundGeoImage = new GeoImage(Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("Core.Service.Resources.Images.NotFound.png"));
        }

        private readonly GeoImage _notFoundGeoImage;

        private GeoImage GetGeoImage(string geoImagePath)
        {
            if (geoImagePath.StartsWith("pack://application"))
            {
                return new GeoImage(Application.GetResourceStream(new Uri(geoImagePath)).Stream);
            }
            else if (File.Exists(geoImagePath))
            {
                return new GeoImage(geoImagePath);
            }
            else
            {
                return _notFoundGeoImage;
            }
        }

        private AreaStyle GetThinkGeoAreaStyle(Core.Contract.Styles.AreaStyle a)
        {
            if (!a.IsShowingOutline)
            {
                // Without an outline, the border is drawn in the fill colour at width 0, so no
                // separate outline shows.
                return AreaStyle.CreateSimpleAreaStyle(GeoColorConverter.FromColorString(a.AreaColor), GeoColorConverter.FromColorString(a.AreaColor), 0);
            }

            return AreaStyle.CreateSimpleAreaStyle(GeoColorConverter.FromColorString(a.AreaColor),
                GeoColorConverter.FromColorString(a.AreaOutlineColor),
                Convert.ToInt32(a.AreaOutlineWidth),
                a.AreaOutlineDashStyle.ToGeoLineDashStyle());
        }

        private ThinkGeo.Core.LineStyle GetThinkGeoLineStyle(LineStyle l)
        {
            ThinkGeo.Core.LineStyle result;
            // Image mode builds a OneWayLineStyle from OneWayColumn, OneWayColumnValue and the
            // image at OneWayImagePath, then gives its centre pen the line's colour, dash and
            // width. Other modes use a simple line style with optional rounded ends.
            if (l.LineRenderMode == LayerRenderMode.Image)
            {
                var geoImage = GetGeoImage(l.OneWayImagePath);
                var oneWayLineStyle = new OneWayLineStyle(l.OneWayColumn, l.OneWayColumnValue, geoImage);
                oneWayLineStyle.CenterPen.Color = GeoColorConverter.FromColorString(l.LineColor);
                oneWayLineStyle.CenterPen.DashStyle = l.LineDashStyle.ToGeoLineDashStyle();
                oneWayLineStyle.CenterPen.Width = l.LineWidth;
                result = oneWayLineStyle;
            }
            else
            {
                result = ThinkGeo.Core.LineStyle.CreateSimpleLineStyle(GeoColorConverter.FromColorString(l.LineColor), l.LineWidth, l.LineDashStyle.ToGeoLineDashStyle(), l.IsRounded);
            }

            if (l.IsShowingOutline)
            {
                result.OuterPen = new GeoPen(
                    GeoColorConverter.FromColorString(l.LineOutlineColor),
                    l.LineOutlineWidth
                )
                {
                    DashStyle = l.LineOutlineDashStyle.ToGeoLineDashStyle()
                };
            }
            else
            {
                // When outlines are off, the outer pen is set to transparent at width 0 instead of
                // being left as created, so nothing is drawn around the line.
                result.OuterPen = new GeoPen(
                    GeoColors.Transparent,
                    0);
            }

            // All three line pens share LevelThree, while points use LevelFour, so point symbols
            // are drawn above lines.
            result.CenterPenDrawingLevel = DrawingLevel.LevelThree;
            result.InnerPenDrawingLevel = DrawingLevel.LevelThree;
            result.OuterPenDrawingLevel = DrawingLevel.LevelThree;

            return result;
        }

        private PointStyle GetThinkGeoPointStyle(Core.Contract.Styles.PointStyle p)
        {
            PointStyle result;
            switch (p.PointRenderMode)
            {
                case LayerRenderMode.Symbol:
                    {
                        result = PointStyle.CreateSimplePointStyle(
                            p.PointShape.ToGeoPointSymbolType(),
                            GeoColorConverter.FromColorString(p.PointColor),
                            p.PointSize);

                        break;
                    }

                case LayerRenderMode.Image:
                    {
                        var image = GetGeoImage(p.PointImagePath);
                        // The smaller of the width and height ratios fits the image's larger side
                        // within PointSize. Capping the scale at 1 keeps smaller images at their
                        // natural size instead of enlarging them.
                        var ratio = Math.Min(p.PointSize / image.Width, p.PointSize / image.Height);
                        result = new PointStyle(
                            image)
                        {
                            ImageScale = Math.Min(ratio, 1),
                        };

                        break;
                    }

                case LayerRenderMode.Glyph:
                    {
                        // Glyph mode draws GlyphContent as text using the label font family, size
                        // and colour, always in italic.
                        result = new PointStyle(
                            new GeoFont(
                                p.LabelFontFamilyName,
                                p.LabelFontSize,
                                DrawingFontStyles.Italic),
                            p.GlyphContent,
                            new GeoSolidBrush(GeoColorConverter.FromColorString(p.LabelFontColor)));

                        break;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
            }

            // An outline pen is set only for a positive width; otherwise the style keeps the pen
            // it was created with.
            if (p.PointOutlineWidth > 0)
                result.OutlinePen = new GeoPen(GeoColorConverter.FromColorString(p.PointOutlineColor), p.PointOutlineWidth);

            result.DrawingLevel = DrawingLevel.LevelFour;

            return result;
        }

        private ValueStyle GetThinkGeoValueStyle(Core.Contract.Styles.ValueStyle valueStyle)
        {
            // Each value gets exactly one converted style. Nested styles go through
            // GetThinkGeoStyle, so a value style inside a value style is converted the same way,
            // and an unsupported nested type throws there.
            var valueItems = new Collection<ValueItem>();
            foreach (var vi in valueStyle.ValueItems)
            {
                var style = GetThinkGeoStyle(vi.Style);
                valueItems.Add(new ValueItem(vi.Value, new Collection<Style>() { style }));
            }

            return new ValueStyle(valueStyle.ColumnName, valueItems);
        }

        public ZoomLevelSet GetZoomLevelSet(IStylable source, int tileSize = 256)
        {
            var zoomLevelSet = new ZoomLevelSet(tileSize);
            // Styles takes precedence whenever it has at least one entry; a null or empty Styles
            // falls back to the single Style.
            if (source.Styles?.Any() == true)
            {
                foreach (var style in source.Styles)
                {
                    SetZoomLevel(style, zoomLevelSet);
                }
            }
            else
            {
                SetZoomLevel(source.Style, zoomLevelSet);
            }

            return zoomLevelSet;
        }

        private void SetZoomLevel(Contract.Styles.Style style, ZoomLevelSet set)
        {
            var geoStyle = GetThinkGeoStyle(style);

            // When labels are on, the label style is added as a second entry over the same zoom
            // range, after the shape style.
            set.AddZoomLevel(style.MinZoomLevel, style.MaxZoomLevel, geoStyle);

            if (style.IsShowingLabels)
            {
                set.AddZoomLevel(style.MinZoomLevel,
                    style.MaxZoomLevel,
                    GetThinkGeoLabelStyle(style));
            }
        }

        public TextStyle GetThinkGeoLabelStyle(Contract.Styles.Style style)
        {
            var textStyle = TextStyle.CreateSimpleTextStyle(style.LabelColumnName,
                style.LabelFontFamilyName,
                style.LabelFontSize, style.LabelFontStyle.ToGeoDrawingFontStyle(),
                GeoColorConverter.FromColorString(style.LabelFontColor));
            textStyle.SuppressPartialLabels = false;
            textStyle.AllowLineCarriage = true;
            textStyle.XOffsetInPixel = style.XOffsetInPixel;
            textStyle.YOffsetInPixel = style.YOffsetInPixel;

            // A mask is built only when a background colour or a positive outline width is set.
            // Its pen and brush start null so only the requested parts are drawn; for example, an
            // outline width of 2 with no background gives a bordered, unfilled label box.
            if (!string.IsNullOrEmpty(style.LabelBackColor) || style.LabelOutlineWidth > 0)
            {
                var maskAreaStyle = new AreaStyle
                {
                    OutlinePen = null,
                    FillBrush = null
                };

                if (style.LabelOutlineWidth > 0)
                {
                    maskAreaStyle.OutlinePen = new GeoPen(
                        GeoColorConverter.FromColorString(style.LabelOutlineColor),
                        style.LabelOutlineWidth);
                }

                if (!string.IsNullOrEmpty(style.LabelBackColor))
                {
                    maskAreaStyle.FillBrush = new GeoSolidBrush(
                        GeoColorConverter.FromColorString(style.LabelBackColor));
                }

                textStyle.Mask = maskAreaStyle;
            }

            return textStyle;
        }

        public Style GetThinkGeoStyle(Contract.Styles.Style style)
        {
            // Matching is on the runtime type. Any other style type throws, with both type names
            // in the message.
            switch (style)
            {
                case Core.Contract.Styles.PointStyle ps:
                    return GetThinkGeoPointStyle(ps);

                case LineStyle ls:
                    return GetThinkGeoLineStyle(ls);

                case Core.Contract.Styles.AreaStyle @as:
                    return GetThinkGeoAreaStyle(@as);

                case Core.Contract.Styles.ValueStyle vs:
                    return GetThinkGeoValueStyle(vs);

                default:
                    throw new ArgumentOutOfRangeException($"There isn't any converter between" +
                                                          $" {style.GetType().FullName} to {typeof(Style)}");
            }
        }
    }
}
