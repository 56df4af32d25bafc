/*
 * Holds a column name and a list of ValueItem pairs that map a value to a Style. Unlike the other
 * styles, its setters notify only through OnPropertyChanged.
 */
using Core.Contract.Properties;
using Core.Themes;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Core.Contract.Styles
{
    [Serializable]
    public class ValueStyle : Style
    {
        #region Private Properties
        private string _columnName;
        private IList<ValueItem> _valueItems;
        #endregion

        #region Constructors
        public ValueStyle(string columnName, IList<ValueItem> valueItems)
        {
            // Because the constructor assigns through the properties, non-null arguments raise
            // notifications during construction; a null columnName matches the null field and
            // raises none.
            ColumnName = columnName;
            ValueItems = valueItems;
        }
        #endregion
        /// <summary>
        /// Gets or Sets the ColumnName for the layers
        /// </summary>
        public string ColumnName
        {
            get { return _columnName; }
            set
            {
                if (String.Equals(_columnName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _columnName = value;
                OnPropertyChanged(ci.ColumnName);
            }
        }

        public IList<ValueItem> ValueItems
        {
            get { return _valueItems; }
            set
            {
                // For List<T>, object.Equals is reference equality. A new list holding the same
                // items still notifies, and adding to or removing from the current list raises
                // nothing.
                if (Equals(ValueItems, value))
                {
                    return;
                }
                _valueItems = value;
                OnPropertyChanged(ci.ValueItems);
            }
        }
    }
}
