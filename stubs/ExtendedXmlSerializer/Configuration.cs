// Replacement for the ExtendedXmlSerializer library (configuration side), written for this project from its callers.
using System;
using System.Collections.Generic;
using ExtendedXmlSerializer.ExtensionModel;

namespace ExtendedXmlSerializer.Configuration
{
    /// <summary>
    /// Holds the serializer options; Create builds a serializer from them.
    /// </summary>
    public interface IConfigurationContainer
    {
        IExtendedXmlSerializer Create();
    }

    public class ConfigurationContainer : IConfigurationContainer
    {
        /// <summary>
        /// Types written and read by their simple name, without a type attribute.
        /// </summary>
        internal List<Type> ImplicitTypes { get; } = new List<Type>();

        /// <summary>
        /// Non-public parameterless constructors (and, failing those, none) may be used to create instances.
        /// </summary>
        internal bool AllConstructors { get; set; }

        /// <summary>
        /// An object met twice is written once with an identity and then as a reference to it.
        /// </summary>
        internal bool References { get; set; }

        /// <summary>
        /// Elements that match no property are skipped instead of failing the read.
        /// </summary>
        internal bool ContinueOnUnknownContent { get; set; }

        /// <summary>
        /// Namespace declarations are written once on the root element (this serializer always does so).
        /// </summary>
        internal bool OptimizedNamespaces { get; set; }

        public IExtendedXmlSerializer Create() => new ExtendedSerializer(this);
    }
}

namespace ExtendedXmlSerializer
{
    using ExtendedXmlSerializer.Configuration;

    /// <summary>
    /// Fluent options of a configuration container.
    /// </summary>
    public static class ExtensionMethodsForConfiguration
    {
        public static IConfigurationContainer EnableImplicitTyping(this IConfigurationContainer @this, params Type[] types)
        {
            Container(@this).ImplicitTypes.AddRange(types);
            return @this;
        }

        public static IConfigurationContainer EnableAllConstructors(this IConfigurationContainer @this)
        {
            Container(@this).AllConstructors = true;
            return @this;
        }

        public static IConfigurationContainer EnableReferences(this IConfigurationContainer @this)
        {
            Container(@this).References = true;
            return @this;
        }

        public static UnknownContentContext WithUnknownContent(this IConfigurationContainer @this)
            => new UnknownContentContext(Container(@this));

        internal static ConfigurationContainer Container(IConfigurationContainer container)
            => container as ConfigurationContainer
                ?? throw new ArgumentException("Only ConfigurationContainer is supported.", nameof(container));
    }
}

namespace ExtendedXmlSerializer.ExtensionModel
{
    using ExtendedXmlSerializer.Configuration;

    /// <summary>
    /// Chooses what a read does with content that matches no member.
    /// </summary>
    public class UnknownContentContext
    {
        private readonly ConfigurationContainer _container;

        internal UnknownContentContext(ConfigurationContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Skips unknown elements and goes on reading.
        /// </summary>
        public IConfigurationContainer Continue()
        {
            _container.ContinueOnUnknownContent = true;
            return _container;
        }
    }
}

namespace ExtendedXmlSerializer.ExtensionModel.Xml
{
    using ExtendedXmlSerializer.Configuration;

    public static class ExtensionMethodsForXml
    {
        public static IConfigurationContainer UseOptimizedNamespaces(this IConfigurationContainer @this)
        {
            ExtensionMethodsForConfiguration.Container(@this).OptimizedNamespaces = true;
            return @this;
        }
    }
}
