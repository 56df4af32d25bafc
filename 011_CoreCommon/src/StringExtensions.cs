using System.Text;

namespace Core.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Splits joined words: "MetroOrTram:" becomes "Metro Or Tram:". A run of capitals stays
        /// together, so "DRTBus" becomes "DRT Bus".
        /// </summary>
        public static string AddSpacesBeforeCapitalLetter(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var result = new StringBuilder(text.Length * 2);
            result.Append(text[0]);
            for (var i = 1; i < text.Length; i++)
            {
                var current = text[i];
                var previous = text[i - 1];
                if (char.IsUpper(current) && previous != ' '
                    && (char.IsLower(previous) || char.IsDigit(previous)
                        || (char.IsUpper(previous) && i + 1 < text.Length && char.IsLower(text[i + 1]))))
                {
                    result.Append(' ');
                }

                result.Append(current);
            }

            return result.ToString();
        }
    }
}
