/*
 * Supplies the default arguments for contour generation: a grid size of 100, six levels with six
 * matching colour bands, and gradient colouring turned on.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Core.Contract.Interfaces.Contour;

namespace Core.Contract.Setting
{
    [System.Serializable]
    public class ContourSettings : IContourGeneratorArgs
    {
        public ContourSettings()
        {
            GridSize = 100;
            Level = 6;
            IsColorsGradient = true;
            // Six bands are created to match Level = 6, so changing one without the other leaves
            // the number of levels and colours out of step. Only Color is set here, so each band's
            // Name starts null and its UpperValue starts at zero.
            ContourLevels = new IContourLevel[]
            {
                new ContourLevel {Color = "#AFFF0000" },
                new ContourLevel {Color = "#AFCC0033" },
                new ContourLevel {Color = "#AF990066" },
                new ContourLevel {Color = "#AF660099" },
                new ContourLevel {Color = "#AF3300CC" },
                new ContourLevel {Color = "#AF0000FF" },
            };
        }

        public uint GridSize { get; set; }

        public uint Level { get; set; }

        public IContourLevel[] ContourLevels { get; set; }

        public bool IsColorsGradient { get; set; }

        /// <summary>
        /// DisplayName, IgnoreValue and Projection are XmlIgnore, so they are run-time values that
        /// revert to their defaults after an XML round trip.
        /// </summary>
        [XmlIgnore]
        public string DisplayName { get; set; }

        [XmlIgnore]
        public double IgnoreValue { get; set; }

        [XmlIgnore]
        public int Projection { get; set; }
    }
}
