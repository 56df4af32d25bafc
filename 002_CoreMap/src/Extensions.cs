/*
 * Writes a grey italic message at the middle of a map tile's canvas.
 */
using ThinkGeo.Core;

namespace Core.Map
{
    /// <summary>
    /// Extensions
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Draws the text in the middle of the tile.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="text">The text.</param>
        public static void DrawTextOnTile(this GeoCanvas canvas, string text)
        {
            var font = new GeoFont("Arial", 16f, DrawingFontStyles.Italic);
            // Screen coordinates are canvas pixels, so half the size gives the middle: a 256 by
            // 256 tile gives 128, 128.
            var centerX = canvas.Width * 0.5f;
            var centerY = canvas.Height * 0.5f;
            var brush = new GeoSolidBrush(GeoColors.Gray);
            canvas.DrawTextWithScreenCoordinate(text, font, brush, centerX, centerY, DrawingLevel.LevelOne);
        }
    }
}
