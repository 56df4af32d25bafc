namespace Core.Common
{
    public static class NumericExtensions
    {
        /// <summary>
        /// True when the value lies between min and max, both included.
        /// </summary>
        public static bool IsBetween(this double value, double min, double max)
        {
            return value >= min && value <= max;
        }
    }
}
