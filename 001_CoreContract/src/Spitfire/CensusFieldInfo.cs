/*
 * Pairs a census field name with the census name and census header id it belongs to, and raises a
 * change notification through ObservableObject when any of them changes. Each setter returns early
 * when the value is equal, and strings are compared ordinally, so case matters.
 */
using PointMap.Wpf;
using System;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// Census field info.
    /// </summary>
    public class CensusFieldInfo : ObservableObject
    {
        /// <summary>
        /// The census header identifier.
        /// </summary>
        private int _censusHeaderId;
        /// <summary>
        /// The field name.
        /// </summary>
        private string _fieldName;
        /// <summary>
        /// Name of the census.
        /// </summary>
        private string _censusName;

        /// <summary>
        /// Gets or sets the census header identifier.
        /// </summary>
        public int CensusHeaderId
        {
            get { return _censusHeaderId; }
            set
            {
                // Zero, the default, is accepted like any other id. Setting zero on a new object
                // raises no notification because it equals the stored default.
                if (_censusHeaderId == value) return;
                _censusHeaderId = value;
                OnPropertyChanged(ci.CensusHeaderId);
            }
        }

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
            set
            {
                // The comparison is ordinal and case-sensitive: changing "Pop" to "pop" notifies,
                // while assigning null over null does not.
                if (String.Equals(_fieldName, value, StringComparison.Ordinal)) return;
                _fieldName = value;
                OnPropertyChanged(ci.FieldName);
            }
        }

        /// <summary>
        /// Gets or sets the name of the census.
        /// </summary>
        public string CensusName
        {
            get { return _censusName; }
            set
            {
                if (String.Equals(_censusName, value, StringComparison.Ordinal)) return;
                _censusName = value;
                OnPropertyChanged(ci.CensusName);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CensusFieldInfo(string censusname, string censusFieldName, int censusHeaderId)
        {
            // Values go through the properties, so each argument that differs from the defaults
            // raises a notification. A null name or a header id of 0 matches the default and
            // raises none.
            CensusName = censusname;
            FieldName = censusFieldName;
            CensusHeaderId = censusHeaderId;
        }
    }
}
