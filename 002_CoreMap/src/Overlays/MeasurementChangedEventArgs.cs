using System;
using System.Windows;

namespace Core.Map.Overlays
{
    public class MeasurementChangedEventArgs : EventArgs
    {
        public MeasurementChangedEventArgs(double amount, MeasurementType measurementType)
        {
            MetersAmount = amount;
            MeasurementType = measurementType;
        }
        public Size BoundingBox { get; set; }

        public double MetersAmount { get; private set; }

        public MeasurementType MeasurementType { get; private set; }

        /// <summary>
        /// With convert false the value always stays in metres or square metres.
        /// </summary>
        public string ToMetricString(bool convert)
        {
            if (!convert)
                return string.Format("{0:n0}", Math.Round(MetersAmount, 2)) + (MeasurementType == MeasurementType.Area ? " m²" : " m");

            // Area switches to km² only above 1,000,000 m², so small areas stay in m².
            if (MetersAmount > (MeasurementType == MeasurementType.Area ? 1000000f : 1000f))
            {
                if (MeasurementType != MeasurementType.Area)
                    return string.Format("{0:#,0.##}", Math.Round(MetersAmount / 1000, 2)) + " km";

                // Up to two decimals are shown: 1,500,000 m² gives "1.5 km²".
                return string.Format("{0:#,0.##}", Math.Round(MetersAmount / 1000000, 2)) + " km²";
            }
            return string.Format("{0:n0}", Math.Round(MetersAmount, 2)) + (MeasurementType == MeasurementType.Area ? " m²" : " m");
        }

        public string ToImperialString(bool convert)
        {
            // 1 m ≈ 3.2808 ft; 2000 m gives 6561.68 ft, which with convert becomes 1.24 mi and
            // prints "1.24 mi".
            bool area = MeasurementType == MeasurementType.Area;
            double feet = area ? MetersAmount * 3.2808399 * 3.2808399 : MetersAmount * 3.2808399;
            double mile = area ? 5280.0 * 5280.0 : 5280.0;
            // Areas use the squared factors, giving square feet or square miles.
            if (convert && feet > mile)
                return string.Format("{0:#,0.##}", Math.Round(feet / mile, 2)) + (area ? " mi²" : " mi");
            else
                return string.Format("{0:n0}", Math.Round(feet, 2)) + (area ? " ft²" : " ft");
        }
    }
}
