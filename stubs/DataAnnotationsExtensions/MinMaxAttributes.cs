// Replacement for the DataAnnotationsExtensions library ([Min], [Max]), written for this project from its callers.
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace DataAnnotationsExtensions
{
    /// <summary>
    /// Valid when the value, read as a number, is at least Min. Null passes (Required checks presence).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class MinAttribute : ValidationAttribute
    {
        public MinAttribute(int min)
            : this((double)min)
        {
        }

        public MinAttribute(double min)
            : base("The field {0} must be greater than or equal to {1}.")
        {
            Min = min;
        }

        public double Min { get; }

        public override string FormatErrorMessage(string name)
            => string.Format(CultureInfo.CurrentCulture, ErrorMessageString, name, Min);

        public override bool IsValid(object value)
            => value == null || (Number.TryRead(value, out var number) && number >= Min);
    }

    /// <summary>
    /// Valid when the value, read as a number, is at most Max. Null passes (Required checks presence).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class MaxAttribute : ValidationAttribute
    {
        public MaxAttribute(int max)
            : this((double)max)
        {
        }

        public MaxAttribute(double max)
            : base("The field {0} must be less than or equal to {1}.")
        {
            Max = max;
        }

        public double Max { get; }

        public override string FormatErrorMessage(string name)
            => string.Format(CultureInfo.CurrentCulture, ErrorMessageString, name, Max);

        public override bool IsValid(object value)
            => value == null || (Number.TryRead(value, out var number) && number <= Max);
    }

    internal static class Number
    {
        /// <summary>
        /// Reads numbers and numeric strings (invariant culture) as double.
        /// </summary>
        public static bool TryRead(object value, out double number)
        {
            if (value is string text)
            {
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            }

            try
            {
                number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                number = 0;
                return false;
            }
        }
    }
}
