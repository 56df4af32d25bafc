// Replacement for the Basemap.IO library, written for this project from its callers.
using System.Collections.Generic;
using System.Linq;

namespace Basemap.IO.Contract.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>True when the sequence is not null and has at least one item.</summary>
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }
    }
}
