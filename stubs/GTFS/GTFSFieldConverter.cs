// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;
using System.Globalization;
using GTFS.Entities;

namespace GTFS
{
    /// <summary>
    /// Converts between the text of a GTFS field and the type of the entity property: dates as
    /// YYYYMMDD, times as HH:MM:SS, booleans and enumerations as their numbers, numbers in the
    /// invariant culture. An empty field is the default value (null for nullable types).
    /// </summary>
    public static class GTFSFieldConverter
    {
        public static object Parse(string value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (string.IsNullOrWhiteSpace(value))
            {
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }

            type = underlying ?? type;
            value = value.Trim();
            if (type == typeof(string)) return value;
            if (type == typeof(int)) return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (type == typeof(double)) return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(decimal)) return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return int.Parse(value, CultureInfo.InvariantCulture) != 0;
            if (type == typeof(DateTime)) return DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture);
            if (type == typeof(TimeOfDay)) return TimeOfDay.Parse(value);
            if (type.IsEnum) return Enum.ToObject(type, int.Parse(value, CultureInfo.InvariantCulture));
            throw new NotSupportedException($"GTFS fields of type {type.Name} are not supported.");
        }

        public static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case bool b:
                    return b ? "1" : "0";
                case DateTime date:
                    return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                case double d:
                    return d.ToString("R", CultureInfo.InvariantCulture);
                case Enum e:
                    return Convert.ToInt32(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
