/*
 * Pairs a value string with a Style; ValueStyle holds a list of these next to a column name.
 */
using System;

namespace Core.Contract.Styles
{
    [Serializable]
    public class ValueItem
    {
        public ValueItem(string value, Style style)
        {
            Value = value;
            Style = style;
        }

        public string Value { get; set; }
        public Style Style { get; set; }
    }
}
