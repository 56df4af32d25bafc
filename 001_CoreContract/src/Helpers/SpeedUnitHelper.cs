/*
 * Converts speeds between kilometres and miles per hour with the 1.609344 ratio. The nullable
 * overloads pass null through, and the Safe variants leave values unchanged when the active
 * project's speed unit is Kph. ConvertRoadNetworkSpeedFeatures applies one chosen converter to
 * sixteen forward and reverse speed fields of a road network feature.
 */
using Core.Common.Enumerations;
using Core.Contract.Spitfire;
using System;

namespace Core.Contract.Helpers
{
    public static class SpeedUnitHelper
    {
        public static double ConvertKphToMph(double speed)
        {
            // Divides by the ratio, so 100 kph gives about 62.14 mph.
            return speed / KphToMphRatio;
        }

        public static double ConvertMphToKph(double speed)
        {
            return speed * KphToMphRatio;
        }

        public static double? ConvertKphToMphSafe(double? speed)
        {
            // Reads the shared project setting on each call, so the result depends on the unit
            // active at that moment.
            if (ActiveProjectSettings.SpeedUnit == SpeedUnit.Kph)
                return speed;
            return ConvertKphToMph(speed);
        }

        public static double? ConvertMphToKphSafe(double? speed)
        {
            if (ActiveProjectSettings.SpeedUnit == SpeedUnit.Kph)
                return speed;
            return ConvertMphToKph(speed);
        }

        public static double? ConvertKphToMph(double? speed)
        {
            // Null stays null; otherwise the double overload does the arithmetic.
            return speed == null ? speed : ConvertKphToMph(speed.Value);
        }

        public static double? ConvertMphToKph(double? speed)
        {
            return speed == null ? speed : ConvertMphToKph(speed.Value);
        }

        public static void ConvertRoadNetworkSpeedFeatures(RoadNetworkFeatureContract feature, Func<double?, double?> converter)
        {
            // Each result is unwrapped with .Value, so a converter returning null throws
            // InvalidOperationException after the earlier fields have already been converted.
            feature.ReverseCarSpeed = converter(feature.ReverseCarSpeed).Value;
            feature.ReverseCycleSpeed = converter(feature.ReverseCycleSpeed).Value;
            feature.ReverseWalkSpeed = converter(feature.ReverseWalkSpeed).Value;
            feature.RevCar2 = converter(feature.RevCar2).Value;
            feature.RevCar3 = converter(feature.RevCar3).Value;
            feature.RevCar4 = converter(feature.RevCar4).Value;
            feature.RevCar5 = converter(feature.RevCar5).Value;
            feature.RevCar6 = converter(feature.RevCar6).Value;
            feature.CarSpeed = converter(feature.CarSpeed).Value;
            feature.CycleSpeed = converter(feature.CycleSpeed).Value;
            feature.WalkSpeed = converter(feature.WalkSpeed).Value;
            feature.Car2 = converter(feature.Car2).Value;
            feature.Car3 = converter(feature.Car3).Value;
            feature.Car4 = converter(feature.Car4).Value;
            feature.Car5 = converter(feature.Car5).Value;
            feature.Car6 = converter(feature.Car6).Value;
        }

        public const double KphToMphRatio = 1.609344d;
    }
}
