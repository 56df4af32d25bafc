// Replacement for the ExtendedXmlSerializer library (serializer side), written for this project from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ExtendedXmlSerializer.Configuration;

namespace ExtendedXmlSerializer
{
    /// <summary>
    /// Writes an object tree to XML and reads it back.
    /// </summary>
    public interface IExtendedXmlSerializer
    {
        void Serialize(XmlWriter writer, object instance);

        object Deserialize(XmlReader reader);
    }

    /// <summary>
    /// Stream shortcuts of IExtendedXmlSerializer.
    /// </summary>
    public static class ExtensionMethodsForSerialization
    {
        /// <summary>
        /// Writes instance to stream as indented UTF-8 XML; the stream stays open.
        /// </summary>
        public static void Serialize(this IExtendedXmlSerializer @this, Stream stream, object instance)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false), CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                @this.Serialize(writer, instance);
            }
        }

        /// <summary>
        /// Reads a T from the XML in stream.
        /// </summary>
        public static T Deserialize<T>(this IExtendedXmlSerializer @this, Stream stream)
        {
            var settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, IgnoreProcessingInstructions = true, CloseInput = false };
            using (var reader = XmlReader.Create(stream, settings))
            {
                return @this is ExtendedSerializer serializer
                    ? (T)serializer.Deserialize(reader, typeof(T))
                    : (T)@this.Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// Reflection-based serializer. Each object is an element; each public read/write property not
    /// marked [XmlIgnore] is a child element named after it ([XmlAttribute] simple properties are
    /// attributes); null properties are left out. Values with a string TypeConverter (numbers,
    /// enums, dates, colours, ...) are text. Arrays and lists hold one element per item, named after
    /// the item's type. A value whose type differs from the declared one carries exs:type (the
    /// simple name for implicit types), unless it is a list item of an implicit type. With
    /// references enabled, objects carry exs:identity and repeats are written as exs:reference.
    /// </summary>
    internal class ExtendedSerializer : IExtendedXmlSerializer
    {
        /// <summary>
        /// The exs namespace here is not the one ExtendedXmlSerializer writes, so this stub does
        /// not recognise exs:type, exs:identity or exs:reference in XML that library wrote, and the
        /// library does not recognise them in XML this stub wrote.
        /// </summary>
        private const string Ns = "urn:extendedxmlserializer";

        private readonly ConfigurationContainer _configuration;
        private readonly Dictionary<string, Type> _implicitTypes;

        public ExtendedSerializer(ConfigurationContainer configuration)
        {
            _configuration = configuration;
            _implicitTypes = new Dictionary<string, Type>();
            foreach (var type in configuration.ImplicitTypes)
            {
                _implicitTypes[ElementName(type)] = type;
            }
        }

        public void Serialize(XmlWriter writer, object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            var type = instance.GetType();
            writer.WriteStartDocument();
            writer.WriteStartElement(ElementName(type));
            writer.WriteAttributeString("xmlns", "exs", null, Ns);
            if (!_implicitTypes.ContainsValue(type))
            {
                // The root's type goes into an exs:type attribute, holding the full type name and
                // assembly name, or the element name for implicit types. ExtendedXmlSerializer
                // instead names the root's type through the root element's clr-namespace XML
                // namespace. A root that the library wrote therefore has no exs:type here. It
                // resolves only through an implicit type or the type passed to Deserialize<T>, and
                // through Deserialize(XmlReader) it fails as object.
                writer.WriteAttributeString("type", Ns, TypeName(type));
            }

            WriteContent(writer, instance, new WriteContext());
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        public object Deserialize(XmlReader reader) => Deserialize(reader, typeof(object));

        internal object Deserialize(XmlReader reader, Type expectedType)
        {
            reader.MoveToContent();
            var type = ResolveType(reader, expectedType, true) ?? throw new XmlException($"Unknown type '{reader.GetAttribute("type", Ns)}'.");
            return ReadValue(reader, type, new Dictionary<string, object>());
        }

        private class WriteContext
        {
            public readonly Dictionary<object, string> Identities = new Dictionary<object, string>(ReferenceComparer.Instance);
            public readonly HashSet<object> Path = new HashSet<object>(ReferenceComparer.Instance);
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }

        #region Writing

        private void WriteElement(XmlWriter writer, string name, object value, Type declaredType, bool isItem, WriteContext context)
        {
            var type = value.GetType();
            writer.WriteStartElement(name);
            if (type != (Nullable.GetUnderlyingType(declaredType) ?? declaredType) && !(isItem && _implicitTypes.ContainsValue(type)))
            {
                writer.WriteAttributeString("type", Ns, TypeName(type));
            }

            WriteContent(writer, value, context);
            writer.WriteEndElement();
        }

        private void WriteContent(XmlWriter writer, object value, WriteContext context)
        {
            var type = value.GetType();
            if (IsSimple(type))
            {
                writer.WriteString(ToText(value));
                return;
            }

            var itemType = ItemType(type);
            if (itemType != null)
            {
                foreach (var item in (IEnumerable)value)
                {
                    if (item == null)
                    {
                        writer.WriteStartElement(ElementName(itemType));
                        writer.WriteAttributeString("nil", Ns, "true");
                        writer.WriteEndElement();
                    }
                    else
                    {
                        WriteElement(writer, ElementName(item.GetType()), item, itemType, true, context);
                    }
                }

                return;
            }

            if (context.Identities.TryGetValue(value, out var identity))
            {
                writer.WriteAttributeString("reference", Ns, identity);
                return;
            }

            if (_configuration.References)
            {
                identity = (context.Identities.Count + 1).ToString(CultureInfo.InvariantCulture);
                context.Identities.Add(value, identity);
                writer.WriteAttributeString("identity", Ns, identity);
            }
            else if (!context.Path.Add(value))
            {
                throw new InvalidOperationException($"{type} refers back to itself; enable references to serialize it.");
            }

            var properties = Properties(type);
            foreach (var property in properties.Where(p => p.IsAttribute))
            {
                var propertyValue = property.Info.GetValue(value);
                if (propertyValue != null)
                {
                    writer.WriteAttributeString(property.Info.Name, ToText(propertyValue));
                }
            }

            foreach (var property in properties.Where(p => !p.IsAttribute))
            {
                var propertyValue = property.Info.GetValue(value);
                if (propertyValue != null)
                {
                    WriteElement(writer, property.Info.Name, propertyValue, property.Info.PropertyType, false, context);
                }
            }

            context.Path.Remove(value);
        }

        #endregion

        #region Reading

        /// <summary>
        /// The type of the element at reader: its exs:type (null when no such type is loaded), else
        /// (for list items and the root) the implicit type named like the element, else the declared type.
        /// </summary>
        private Type ResolveType(XmlReader reader, Type declaredType, bool byElementName)
        {
            var typeName = reader.GetAttribute("type", Ns);
            if (typeName != null)
            {
                return FindType(typeName);
            }

            if (byElementName && _implicitTypes.TryGetValue(reader.LocalName, out var type) && declaredType.IsAssignableFrom(type))
            {
                return type;
            }

            return declaredType;
        }

        /// <summary>
        /// Reads the element at reader as declaredType (or the type it names); when its type is
        /// unknown or can't be created, or its text doesn't parse, skips it if unknown content may
        /// be passed over and returns false, else throws.
        /// </summary>
        private bool TryReadElement(XmlReader reader, Type declaredType, bool byElementName, Dictionary<string, object> identities, out object value)
        {
            value = null;
            var type = ResolveType(reader, declaredType, byElementName);
            var unknown = type == null || (type.IsAbstract || type.IsInterface || type == typeof(object))
                && reader.GetAttribute("reference", Ns) == null && reader.GetAttribute("nil", Ns) == null;
            if (!unknown)
            {
                if (!_configuration.ContinueOnUnknownContent || !IsSimple(Nullable.GetUnderlyingType(type) ?? type))
                {
                    value = ReadValue(reader, type, identities);
                    return true;
                }

                try
                {
                    value = ReadValue(reader, type, identities);
                    return true;
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is NotSupportedException)
                {
                    return false;
                }
            }

            if (!_configuration.ContinueOnUnknownContent)
            {
                throw new XmlException($"Element '{reader.LocalName}' names no type that can be created ({declaredType}).");
            }

            reader.Skip();
            return false;
        }

        /// <summary>
        /// Reads the element at reader (and moves past it) as a value of type.
        /// </summary>
        private object ReadValue(XmlReader reader, Type type, Dictionary<string, object> identities)
        {
            if (reader.GetAttribute("nil", Ns) == "true")
            {
                reader.Skip();
                return null;
            }

            var reference = reader.GetAttribute("reference", Ns);
            if (reference != null)
            {
                reader.Skip();
                return identities.TryGetValue(reference, out var referenced)
                    ? referenced
                    : throw new XmlException($"Unknown reference '{reference}'.");
            }

            type = Nullable.GetUnderlyingType(type) ?? type;
            if (IsSimple(type))
            {
                return FromText(reader.ReadElementContentAsString(), type);
            }

            var itemType = ItemType(type);
            if (itemType != null)
            {
                var items = new List<object>();
                ReadChildren(reader, () =>
                {
                    if (TryReadElement(reader, itemType, true, identities, out var item))
                    {
                        items.Add(item);
                    }
                });
                return ToCollection(items, type, itemType);
            }

            if (type.IsAbstract || type.IsInterface || type == typeof(object))
            {
                throw new XmlException($"Element '{reader.LocalName}' names no type that can be created ({type}).");
            }

            var instance = Create(type);
            var identity = reader.GetAttribute("identity", Ns);
            if (identity != null)
            {
                identities[identity] = instance;
            }

            var properties = Properties(type).ToDictionary(p => p.Info.Name);
            foreach (var property in properties.Values.Where(p => p.IsAttribute))
            {
                var text = reader.GetAttribute(property.Info.Name);
                if (text != null)
                {
                    property.Info.SetValue(instance, FromText(text, Nullable.GetUnderlyingType(property.Info.PropertyType) ?? property.Info.PropertyType));
                }
            }

            ReadChildren(reader, () =>
            {
                if (properties.TryGetValue(reader.LocalName, out var property) && !property.IsAttribute)
                {
                    if (TryReadElement(reader, property.Info.PropertyType, false, identities, out var value))
                    {
                        property.Info.SetValue(instance, value);
                    }
                }
                else if (_configuration.ContinueOnUnknownContent)
                {
                    reader.Skip();
                }
                else
                {
                    throw new XmlException($"Unknown element '{reader.LocalName}' in {type}.");
                }
            });
            return instance;
        }

        /// <summary>
        /// Calls readChild for each child element of the element at reader (readChild consumes it),
        /// skips other content, and moves past the end of the element.
        /// </summary>
        private static void ReadChildren(XmlReader reader, Action readChild)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    readChild();
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.Read();
        }

        private object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }

            var flags = BindingFlags.Instance | BindingFlags.Public | (_configuration.AllConstructors ? BindingFlags.NonPublic : 0);
            var constructor = type.GetConstructor(flags, null, Type.EmptyTypes, null);
            if (constructor != null)
            {
                return constructor.Invoke(null);
            }

            return _configuration.AllConstructors
                ? FormatterServices.GetUninitializedObject(type)
                : throw new XmlException($"{type} has no public parameterless constructor.");
        }

        private static object ToCollection(List<object> items, Type type, Type itemType)
        {
            if (type.IsArray)
            {
                var array = Array.CreateInstance(itemType, items.Count);
                for (var i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }

                return array;
            }

            var listType = type.IsInterface || type.IsAbstract ? typeof(List<>).MakeGenericType(itemType) : type;
            var list = (IList)Activator.CreateInstance(listType);
            foreach (var item in items)
            {
                list.Add(item);
            }

            return list;
        }

        #endregion

        #region Types and values

        private class Property
        {
            public PropertyInfo Info;
            public bool IsAttribute;
        }

        /// <summary>
        /// Public instance properties with public get and set, no index and no [XmlIgnore]; the
        /// most derived one wins where names repeat.
        /// </summary>
        private static List<Property> Properties(Type type)
        {
            var result = new List<Property>();
            var names = new HashSet<string>();
            foreach (var info in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .OrderBy(p => p.DeclaringType == type ? 0 : 1))
            {
                if (info.GetIndexParameters().Length > 0 || info.GetGetMethod() == null || info.GetSetMethod() == null
                    || info.IsDefined(typeof(XmlIgnoreAttribute), true) || !names.Add(info.Name))
                {
                    continue;
                }

                var isAttribute = info.IsDefined(typeof(XmlAttributeAttribute), true)
                    && IsSimple(Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType);
                result.Add(new Property { Info = info, IsAttribute = isAttribute });
            }

            return result;
        }

        /// <summary>
        /// The item type of arrays and IList types, null for anything else.
        /// </summary>
        private static Type ItemType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }

            if (type == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(type) && !type.IsInterface)
            {
                return null;
            }

            // Only arrays and IList types count as collections in this stub. A Dictionary gives
            // null here and is handled as a plain object through its public read-write properties.
            // It has none, so it is written as an empty element and read back empty.
            // ExtendedXmlSerializer, by contrast, writes and reads each entry of a dictionary.
            var generic = (type.IsInterface ? new[] { type } : new Type[0]).Concat(type.GetInterfaces())
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (generic == null)
            {
                return typeof(IList).IsAssignableFrom(type) ? typeof(object) : null;
            }

            var itemType = generic.GetGenericArguments()[0];
            var isList = type.IsInterface
                ? type.IsAssignableFrom(typeof(List<>).MakeGenericType(itemType))
                : typeof(IList).IsAssignableFrom(type);
            return isList ? itemType : null;
        }

        private static bool IsSimple(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                return true;
            }

            var converter = TypeDescriptor.GetConverter(type);
            return converter.GetType() != typeof(TypeConverter) && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string));
        }

        private static string ToText(object value)
        {
            switch (value)
            {
                case string s:
                    return s;
                case bool b:
                    return XmlConvert.ToString(b);
                case double d:
                    return d.ToString("R", CultureInfo.InvariantCulture);
                case float f:
                    return f.ToString("R", CultureInfo.InvariantCulture);
                case DateTime dt:
                    return XmlConvert.ToString(dt, XmlDateTimeSerializationMode.RoundtripKind);
                case DateTimeOffset dto:
                    return XmlConvert.ToString(dto);
                case TimeSpan ts:
                    return XmlConvert.ToString(ts);
                case Enum e:
                    return e.ToString();
                case IConvertible c:
                    return c.ToString(CultureInfo.InvariantCulture);
                default:
                    return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
            }
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }

            text = text.Trim();
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }

            if (type == typeof(bool))
            {
                return XmlConvert.ToBoolean(text);
            }

            if (type == typeof(DateTime))
            {
                return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            }

            if (type == typeof(DateTimeOffset))
            {
                return XmlConvert.ToDateTimeOffset(text);
            }

            if (type == typeof(TimeSpan))
            {
                return XmlConvert.ToTimeSpan(text);
            }

            if (type == typeof(Guid))
            {
                return new Guid(text);
            }

            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }

            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static string ElementName(Type type)
        {
            var name = type.IsArray ? "ArrayOf" + ElementName(type.GetElementType()) : type.Name;
            var tick = name.IndexOf('`');
            return XmlConvert.EncodeLocalName(tick < 0 ? name : name.Substring(0, tick));
        }

        private string TypeName(Type type)
            => _implicitTypes.TryGetValue(ElementName(type), out var known) && known == type
                ? ElementName(type)
                : type.FullName + ", " + type.Assembly.GetName().Name;

        private Type FindType(string name)
        {
            if (_implicitTypes.TryGetValue(name, out var type))
            {
                return type;
            }

            type = Type.GetType(name, false);
            if (type != null)
            {
                return type;
            }

            var fullName = name.Split(',')[0].Trim();
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
        }

        #endregion
    }
}
