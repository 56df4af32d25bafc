// Replacement for the PointMap map library, written for this project from its callers.
using System;

namespace PointMap.Extensions
{
    /// <summary>Leaves the property out of the text written by ToCSV.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CSVIgnoreAttribute : Attribute
    {
    }
}
