/*
 * Markup extension that returns every value of the given enum type as a new List<Enum> on each
 * call. The constructor throws an ArgumentException for any type that is not an enum.
 */
using System;
using System.Linq;
using System.Windows.Markup;

namespace Core.Themes.Converters
{
    public class GetEnumListProvider : MarkupExtension
    {
        private readonly Type _enumType;

        public GetEnumListProvider(Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException(string.Format("{0} should be type of enum", enumType));
            }

            _enumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _enumType.GetEnumValues().OfType<Enum>().ToList();
        }
    }
}
