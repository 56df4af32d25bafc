// Replacement for the PointMap map library's string extensions, written for this project from its callers.
using System.Globalization;

namespace PointMap
{
    /// <summary>Text helpers.</summary>
    public static class StringExtensions
    {
        /// <summary>Proper case: each word starts upper case, the rest lower case ("ROAD name" gives "Road Name").</summary>
        public static string ToProper(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLowerInvariant());
        }
    }
}
