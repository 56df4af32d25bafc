/*
 * Base for stored project objects. It carries identifying, descriptive and projection values and
 * reports their changes through INotifyPropertyChanged. Every setter returns early when the new
 * value equals the old one, so PropertyChanged fires only on a real change and bound views do not
 * refresh needlessly. Subclasses reuse OnPropertyChanged for their own properties, passing the
 * property name. The event's backing field is marked NonSerialized, so binary serialization copies
 * the values but not the subscribers, and a deserialized object starts with no handlers.
 */
using Core.Contract.Interfaces.Spitfire;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// Data contract object for spitfire project database object
    /// </summary>
    [Serializable]
    public abstract class BaseSpitfireDatabaseContractObject : IBaseSpitfireDatabaseContractObject, INotifyPropertyChanged
    {
        private int _numberOfItems;
        private string _name;
        private string _description;
        private int _headerId;
        private DateTime _createdOn;
        private bool _isActive;
        private Guid _guid;
        private int _internalProjection;
        private int _externalProjection;

        /// <summary>
        /// Default constructor
        /// </summary>
        protected BaseSpitfireDatabaseContractObject()
        {
            // Every instance receives a fresh Guid here. A loader that later assigns a stored Guid
            // replaces it and raises a notification, because the two values differ.
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// gets or sets the spitfire object name
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return _name; }
            set
            {
                // Ordinal comparison makes names that differ only in case count as different. Null
                // assigned over null counts as equal and raises nothing.
                if (String.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

				_name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (String.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }

				_description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// gets or sets the header id
        /// </summary>
        public int HeaderId
        {
            get { return _headerId; }
            set
            {
                // Like the other value-type setters, this uses plain equality. Setting 0 on a new
                // object matches the default and raises no notification.
                if (_headerId == value) return;
                _headerId = value;
                OnPropertyChanged("HeaderId");
            }
        }

        /// <summary>
        /// Gets or sets the created on.
        /// </summary>
        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set
            {
                // DateTime equality compares ticks only. Two times with the same ticks but a
                // different Kind count as equal, so the Kind of the stored value is kept and
                // nothing is raised.
                if (DateTime.Equals(_createdOn, value)) return;
                _createdOn = value;
                OnPropertyChanged("CreatedOn");
            }
        }

        /// <summary>
        /// Gets or sets the number of items.
        /// </summary>
        public int NumberOfItems
        {
            get { return _numberOfItems; }
            set
            {
                if (_numberOfItems == value) return;
                _numberOfItems = value;
                OnPropertyChanged("NumberOfItems");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        public Guid Guid
        {
            get { return _guid; }
            set
            {
                // Guid equality compares the full value. Assigning an equal Guid, even one parsed
                // again from text, raises nothing.
                if (_guid == value) return;
                _guid = value;
                OnPropertyChanged("Guid");
            }
        }

        /// <summary>
        /// internal Projection of spitfire.
        /// </summary>
        public int InternalProjection
        {
            get { return _internalProjection; }
            set
            {
                // Projection codes are stored as given. No range or known-code check is made here,
                // and the external projection follows the same rule.
                if (_internalProjection == value) return;
                _internalProjection = value;
                OnPropertyChanged("InternalProjection");
            }
        }

        /// <summary>
        /// External Projection of spitfire.
        /// </summary>
        public int ExternalProjection
        {
            get { return _externalProjection; }
            set
            {
                if (_externalProjection == value) return;
                _externalProjection = value;
                OnPropertyChanged("ExternalProjection");
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => OnPropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // The null-conditional call reads the handler once, so an object with no subscribers,
            // such as one just deserialized, raises nothing. CallerMemberName fills in the
            // caller's name when the argument is omitted, although the setters here pass it
            // explicitly.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged Members

    }
}
