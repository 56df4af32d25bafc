/*
 * Carries one map projection record as a serializable object that notifies bound views: an
 * identifier string, country, name, EPSG and SRID codes, and a grid-based flag. Each setter
 * returns early when the value is unchanged. Otherwise it stores the value and calls
 * OnPropertyChanged with the property's name. The event is kept in an explicit delegate field
 * marked NonSerialized, so subscribers are not written out with the object and a deserialized copy
 * starts with none.
 */
using System;
using System.ComponentModel;

namespace Core.Contract.Spitfire
{
    /// <summary>
    ///     Class that acts as a Data Container for the Projection Database Entity.
    ///     It implements the INotifyPropertyChanged Interface to Notify views when there is a change to a property.
    /// </summary>
    [Serializable]
    public class ProjectionContract : INotifyPropertyChanged
    {
        private string _guid;
        private string _country;
        private string _name;
        private int _epsgNumber;
        private int _sridNumber;
        private bool _isGridBased;
        /// <summary>
        /// Without NonSerialized, binary serialization would try to write every subscribed handler,
        /// and the object it targets, along with this record.
        /// </summary>
        [NonSerialized] private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Custom accessors send subscriptions to the non-serialized field above instead of an
        /// ordinary event field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        public string Guid
        {
            get { return _guid; }
            set
            {
                // Ordinal comparison counts a case difference as a change. Assigning null over
                // null raises nothing.
                if (string.Equals(_guid, value, StringComparison.Ordinal))
                {
                    return;
                }
                _guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public string Country
        {
            get { return _country; }
            set
            {
                if (string.Equals(_country, value, StringComparison.Ordinal))
                {
                    return;
                }
                _country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        /// <summary>
        ///     Projection name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        ///     EPSG number, also known as OGC Well Known Text Identifier (WKID), of the projection
        /// </summary>
        public int EPSGNumber
        {
            get { return _epsgNumber; }
            set
            {
                if (_epsgNumber == value)
                {
                    return;
                }

                _epsgNumber = value;
                OnPropertyChanged(nameof(EPSGNumber));
            }
        }

        /// <summary>
        ///     Spatial Reference Identifier for the projection.
        /// </summary>
        public int SRIDNumber
        {
            get { return _sridNumber; }
            set
            {
                if (_sridNumber == value)
                {
                    return;
                }

                _sridNumber = value;
                OnPropertyChanged(nameof(SRIDNumber));
            }
        }

        public bool IsGridBased
        {
            get { return _isGridBased; }
            set
            {
                if (_isGridBased == value)
                {
                    return;
                }

                _isGridBased = value;
                OnPropertyChanged(nameof(IsGridBased));
            }
        }

        /// <summary>
        /// With no subscribers the delegate is null, and nothing is raised. The method is
        /// protected, so a derived class can announce its own properties.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
