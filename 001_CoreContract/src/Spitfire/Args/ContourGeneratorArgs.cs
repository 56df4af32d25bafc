/*
 * A settings bag for contour generation, passed on through IContourGeneratorArgs. It only holds
 * values and runs no checks of its own.
 */
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Contour;

namespace Core.Contract.Spitfire.Args
{
    public class ContourGeneratorArgs : IContourGeneratorArgs
    {
        public uint GridSize { get; set; }

        public uint Level { get; set; }

        /// <summary>
        /// No initializer, so this array is null until a caller assigns it.
        /// </summary>
        public IContourLevel[] ContourLevels { get; set; }

        public bool IsColorsGradient { get; set; }

        public string DisplayName { get; set; }

        public double IgnoreValue { get; set; }

        public int Projection { get; set; }

        public VisualReportDisplayType DisplayType { get; set; }
    }
}
