// Replacement for the PointMap map library, written for this project from its callers.
namespace PointMap.Helpers
{
    /// <summary>Reads properties by name.</summary>
    public static class PropertyReflectionHelper
    {
        /// <summary>The value of the public property <paramref name="propertyName"/> of <paramref name="source"/>.</summary>
        public static object GetPropValue(object source, string propertyName)
        {
            return source.GetType().GetProperty(propertyName).GetValue(source, null);
        }
    }
}
