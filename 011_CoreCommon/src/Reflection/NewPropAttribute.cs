using System;

namespace Core.Common.Reflection
{
    /// <summary>
    /// Marks a property whose value is exposed as another type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NewPropAttribute : Attribute
    {
        public NewPropAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
