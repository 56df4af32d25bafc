// Replacement for the PointMap map library's object extensions, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using PointMap.Extensions;

namespace PointMap
{
    /// <summary>Deep copy, XML files and CSV text for any object.</summary>
    public static class ObjectExtensions
    {
        /// <summary>A deep copy made by binary serialization; the object's types must be [Serializable].</summary>
        public static T Clone<T>(this T source)
        {
            if (source == null)
            {
                return default;
            }

            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>Writes the object to the file with an XmlSerializer for <paramref name="type"/>.</summary>
        public static void SaveAsXML(this object source, Type type, string filename)
        {
            using (var writer = new StreamWriter(filename, false, Encoding.UTF8))
            {
                new XmlSerializer(type).Serialize(writer, source);
            }
        }

        /// <summary>
        /// Reads an object of <paramref name="type"/> from the XML file; <paramref name="source"/> is not changed.
        /// A malformed file throws the XmlSerializer's InvalidOperationException.
        /// </summary>
        public static object ImportFromXML(this object source, string filename, Type type)
        {
            using (var reader = new StreamReader(filename))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        /// <summary>
        /// CSV text: a header row of the public property names, then one row per item, each cell in
        /// double quotes. Properties marked [CSVIgnore] are left out.
        /// </summary>
        public static StringBuilder ToCSV<T>(this IEnumerable<T> items)
        {
            var properties = typeof(T).GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(CSVIgnoreAttribute), true))
                .ToList();
            var csv = new StringBuilder();
            csv.AppendLine(string.Join(",", properties.Select(p => "\"" + p.Name + "\"")));
            foreach (var item in items)
            {
                csv.AppendLine(string.Join(",", properties.Select(p =>
                    "\"" + Convert.ToString(p.GetValue(item), CultureInfo.InvariantCulture) + "\"")));
            }

            return csv;
        }
    }
}
