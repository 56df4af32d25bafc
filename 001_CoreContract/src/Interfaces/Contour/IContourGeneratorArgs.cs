/*
 * Declares the settable options that callers pass to the contour generators, including the level
 * bands, the colour mode and a value to ignore.
 */
namespace Core.Contract.Interfaces.Contour
{
    public interface IContourGeneratorArgs
    {
        uint GridSize { get; set; }

        uint Level { get; set; }

        IContourLevel[] ContourLevels { get; set; }

        bool IsColorsGradient { get; set; }

        string DisplayName { get; set; }

        double IgnoreValue { get; set; }

        int Projection { get; set; }
    }
}
