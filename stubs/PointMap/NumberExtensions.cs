// Replacement for the PointMap map library's number extensions, written for this project from its callers.
using System;

namespace PointMap
{
    /// <summary>Comparisons and tests on numbers and numeric types.</summary>
    public static class NumberExtensions
    {
        /// <summary>True when the two values differ by no more than <paramref name="tolerance"/>.</summary>
        public static bool IsApproximatelyEquals(this double value, double other, double tolerance = 0.000001)
        {
            return Math.Abs(value - other) <= tolerance;
        }

        /// <summary>True for the integral and floating-point types and decimal (also when nullable).</summary>
        public static bool IsNumericType(this Type type)
        {
            switch (Type.GetTypeCode(Nullable.GetUnderlyingType(type) ?? type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
