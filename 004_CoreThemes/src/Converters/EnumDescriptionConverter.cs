/*
 * Turns an enum value into display text: the DescriptionAttribute text on the value's field, or
 * else the value's name. Input that is not an enum yields null, and ConvertBack always returns an
 * empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Core.Themes.Converters
{
    public class EnumDescriptionConverter : IValueConverter
    {
        private string GetEnumDescription(Enum enumObj)
        {
            if (enumObj == null)
            {
                return string.Empty;
            }

            // Only the first attribute on the field counts; if it is not a DescriptionAttribute
            // the result is null, which Convert replaces with the name. For example, a member
            // marked [Description("Big")] shows as Big.
            object[] attrs = enumObj.GetType().GetField(enumObj.ToString())?.GetCustomAttributes(false) ?? new object[0];
            return attrs.Length == 0 ? enumObj.ToString() : (attrs[0] as DescriptionAttribute)?.Description;
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum e))
            {
                return null;
            }

            var description = GetEnumDescription(e);
            return string.IsNullOrEmpty(description) ? e.ToString() : description;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
