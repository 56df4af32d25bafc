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

            // Area uses the same 1000 threshold, so 5000 m² becomes 0.005 km² and formats as "0
            // km²".
            if (MetersAmount > 1000f)
            {
                if (MeasurementType != MeasurementType.Area)
                    return string.Format("{0:n0}", Math.Round(MetersAmount / 1000, 2)) + " km";

                // "n0" drops decimals, so rounding to two places only affects the rounding point:
                // 1,500,000 m² gives "2 km²".
                return string.Format("{0:n0}", Math.Round(MetersAmount / 1000000, 2)) + " km²";
            }
            return string.Format("{0:n0}", Math.Round(MetersAmount, 2)) + (MeasurementType == MeasurementType.Area ? " m²" : " m");
        }

        public string ToImperialString(bool convert)
        {
            // 1 m ≈ 3.2808 ft; 2000 m gives 6561.68 ft, which with convert becomes 1.24 mi and
            // prints "1 mi".
            double feet = MetersAmount * 3.2808399;
            // Areas are converted with the linear factor too, so this is only a length in feet or
            // miles.
            if (convert && feet > 5280)
                return string.Format("{0:n0}", Math.Round(feet / 5280, 2)) + " mi";
            else
                return string.Format("{0:n0}", Math.Round(feet, 2)) + " ft";
        }
    }
}
