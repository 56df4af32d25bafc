/*
 * Produces colours as strings: single random colours with fixed or random alpha, and lists of
 * random or gradient colours.
 */
using System.Collections.Generic;

namespace Core.Contract.Styles.Interfaces
{
    public interface IColorService
    {
        string GenerateRandomColor(byte alpha = 255);
        string GenerateRandomColorWithRandomAlpha(byte minAlpha = 200, byte maxAlpha = 255);

        IList<string> GenerateRandomColors(int numberOfColors);
        IList<string> GenerateGradientColors(int numberOfColors, string firstColor, string lastColor);
    }
}
