/*
 * Converts the tool's own style enumerations for point shapes, label font styles and line dash
 * styles into the matching ThinkGeo enumerations, so style objects can be turned into map-engine
 * drawing settings. Each extension method is a pure one-to-one switch with no shared state. Any
 * value without a case ends in an ArgumentOutOfRangeException, so a member added to a source
 * enumeration needs a case here or converting it will throw.
 */
namespace Core.Contract.Extensions
{
    using Core.Common.Enumerations;
    using Core.Contract.Sources;
    using Core.Contract.Styles;
    using System;
    using ThinkGeo.Core;
    using DrawingFontStyles = ThinkGeo.Core.DrawingFontStyles;
    using LineDashStyle = ThinkGeo.Core.LineDashStyle;
    using PointShape = Core.Common.Enumerations.PointShape;
    using PointSymbolType = ThinkGeo.Core.PointSymbolType;

    public static class GeoEnumConverter
    {
        public static PointSymbolType ToGeoPointSymbolType(this PointShape shape)
        {
            switch (shape)
            {
                case PointShape.Circle:
                    return PointSymbolType.Circle;
                case PointShape.Square:
                    return PointSymbolType.Square;
                case PointShape.Triangle:
                    return PointSymbolType.Triangle;
                case PointShape.Diamond:
                    // Diamond is the one case that does not map to a same-named member; it becomes
                    // Diamond2.
                    return PointSymbolType.Diamond2;
                case PointShape.Star:
                    return PointSymbolType.Star;
                default:
                    // Reached for values outside the five listed cases, for example an integer
                    // cast to PointShape; the offending value is carried in the exception.
                    throw new ArgumentOutOfRangeException(nameof(shape), shape, null);
            }
        }

        public static DrawingFontStyles ToGeoDrawingFontStyle(this LabelFontStyle fontStyle)
        {
            switch (fontStyle)
            {
                case LabelFontStyle.Bold:
                    return DrawingFontStyles.Bold;
                case LabelFontStyle.Italic:
                    return DrawingFontStyles.Italic;
                case LabelFontStyle.Strikeout:
                    return DrawingFontStyles.Strikeout;
                case LabelFontStyle.Underline:
                    return DrawingFontStyles.Underline;
                case LabelFontStyle.Regular:
                    return DrawingFontStyles.Regular;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fontStyle), fontStyle, null);
            }
        }

        /// <summary>
        /// Takes the tool's Styles.LineDashStyle and returns ThinkGeo's type of the same name,
        /// because the using alias at the top makes the unqualified name refer to the ThinkGeo
        /// enumeration.
        /// </summary>
        public static LineDashStyle ToGeoLineDashStyle(this Styles.LineDashStyle dashStyle)
        {
            switch (dashStyle)
            {
                case Styles.LineDashStyle.Solid:
                    return LineDashStyle.Solid;
                case Styles.LineDashStyle.Dash:
                    return LineDashStyle.Dash;
                case Styles.LineDashStyle.Dot:
                    return LineDashStyle.Dot;
                case Styles.LineDashStyle.DashDot:
                    return LineDashStyle.DashDot;
                case Styles.LineDashStyle.DashDotDot:
                    return LineDashStyle.DashDotDot;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dashStyle), dashStyle, null);
            }
        }
    }
}
