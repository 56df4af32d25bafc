using System.Web.Script.Serialization;

namespace Core.Common.Extensions
{
    public static class JsonExtensions
    {
        /// <summary>
        /// The object's public properties as JSON text; "null" for null.
        /// </summary>
        public static string ToJson(this object source)
        {
            return new JavaScriptSerializer().Serialize(source);
        }
    }
}
