/*
 * Holds the configuration for a destination import: it fixes the import type at construction and
 * stores ten column names (one description column plus three string, three float and three date
 * slots). Each name is set through a property whose setter does nothing if the value is unchanged
 * under ordinal comparison. Otherwise it stores the value and raises OnPropertyChanged, so
 * anything bound to the object sees only real changes.
 */
using Spitfire.Contract.Model;
using Spitfire.Contract.Tables;
using Core.Common.Enumerations;
using System;

namespace Core.Contract.ImportingSources
{
    /// <summary>
    /// Because of [Serializable], runtime serialization writes the private backing fields below, so
    /// field-based serializers record the field names, not the property names.
    /// </summary>
    [Serializable]
    public class DestinationImportingSource : ODImportingSource
    {

        #region Fields

        /// <summary>
        /// Each field holds a source column name and stays null until assigned. Nothing here checks
        /// that the name exists in any data.
        /// </summary>
        private string _descriptionColumn;
        private string _str1Column;
        private string _str2Column;
        private string _str3Column;
        private string _float1Column;
        private string _float2Column;
        private string _float3Column;
        private string _date1Column;
        private string _date2Column;
        private string _date3Column;
    

        #endregion

        #region Constructor


        /// <summary>
        /// The constructor stamps the import type, so every new instance reports
        /// ImportType.Destination without the caller setting it.
        /// </summary>
        public DestinationImportingSource()
        {
            Type = ImportType.Destination;
        }
        #endregion

        #region Properties
        public string DescriptionColumn
        {
            get { return _descriptionColumn; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "Name" to "name" counts as a
                // change and raises the event. Assigning null over null is equal and returns
                // silently.
                if (string.Equals(_descriptionColumn, value, StringComparison.Ordinal))
                    return;
                _descriptionColumn = value;
                // The event is raised after the field is stored, so a handler that reads
                // DescriptionColumn sees the new value.
                OnPropertyChanged(nameof(DescriptionColumn));
            }
        }

        /// <summary>
        /// Str1Column through Date3Column repeat the DescriptionColumn setter pattern exactly, each
        /// notifying under its own property name.
        /// </summary>
        public string Str1Column
        {
            get { return _str1Column; }
            set
            {
                if (string.Equals(_str1Column, value, StringComparison.Ordinal))
                    return;
                _str1Column = value;
                OnPropertyChanged(nameof(Str1Column));
            }
        }

        public string Str2Column
        {
            get { return _str2Column; }
            set
            {
                if (string.Equals(_str2Column, value, StringComparison.Ordinal))
                    return;
                _str2Column = value;
                OnPropertyChanged(nameof(Str2Column));
            }
        }

        public string Str3Column
        {
            get { return _str3Column; }
            set
            {
                if (string.Equals(_str3Column, value, StringComparison.Ordinal))
                    return;
                _str3Column = value;
                OnPropertyChanged(nameof(Str3Column));
            }
        }

        public string Float1Column
        {
            get { return _float1Column; }
            set
            {
                if (string.Equals(_float1Column, value, StringComparison.Ordinal))
                    return;
                _float1Column = value;
                OnPropertyChanged(nameof(Float1Column));
            }
        }

        public string Float2Column
        {
            get { return _float2Column; }
            set
            {
                if (string.Equals(_float2Column, value, StringComparison.Ordinal))
                    return;
                _float2Column = value;
                OnPropertyChanged(nameof(Float2Column));
            }
        }

        public string Float3Column
        {
            get { return _float3Column; }
            set
            {
                if (string.Equals(_float3Column, value, StringComparison.Ordinal))
                    return;
                _float3Column = value;
                OnPropertyChanged(nameof(Float3Column));
            }
        }

        public string Date1Column
        {
            get { return _date1Column; }
            set
            {
                if (string.Equals(_date1Column, value, StringComparison.Ordinal))
                    return;
                _date1Column = value;
                OnPropertyChanged(nameof(Date1Column));
            }
        }

        public string Date2Column
        {
            get { return _date2Column; }
            set
            {
                if (string.Equals(_date2Column, value, StringComparison.Ordinal))
                    return;
                _date2Column = value;
                OnPropertyChanged(nameof(Date2Column));
            }
        }

        public string Date3Column
        {
            get { return _date3Column; }
            set
            {
                if (string.Equals(_date3Column, value, StringComparison.Ordinal))
                    return;
                _date3Column = value;
                OnPropertyChanged(nameof(Date3Column));
            }
        }
 
        #endregion
    }
}
