/*
 * Carries the header details of a saved item: type, id, connection string, extra key-value info,
 * name, description, projection and sharing flags, owner and database location. It implements
 * change notification itself: each setter returns early when the value is unchanged, then raises a
 * notice by name through RaisePropertyChanged. Two read-only Visibility properties let WPF views
 * show or collapse parts of the display; their setters re-raise them whenever the value they
 * depend on is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Core.Common.Enumerations;

namespace Core.Contract.Spitfire.ObservableObjects
{
    public class SpitfirerHeaderInformation : INotifyPropertyChanged
    {
        private SpitfireExtensions _type;
        private string _id;
        private string _connectionString;
        private Dictionary<string, string> _OtherInfoes;
        private string _name;
        private string _description;
        private bool _hasSameProjection;
        private bool _isShared;
        private bool _canBeShared;
        private string _ownerName;
        private string _databaseLocation;

        public SpitfirerHeaderInformation()
        {
            // Starts with an empty dictionary so MorInfoVisibility can call Any() without a null
            // check.
            OtherInfoes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Visible when the dictionary has at least one entry, otherwise Collapsed, which takes no
        /// layout space. Entries added to the existing dictionary raise no notice, so this only
        /// refreshes when OtherInfoes is replaced.
        /// </summary>
        public Visibility MorInfoVisibility => OtherInfoes.Any() ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Only the DemographicResult type shows the projection part; every other type collapses
        /// it.
        /// </summary>
        public Visibility HasSameProjectionVisibility => Type == SpitfireExtensions.DemographicResult ? Visibility.Visible : Visibility.Collapsed;

        public SpitfireExtensions Type
        {
            get => _type;
            set
            {
                // The derived visibility is raised before Type so both refresh on one change.
                if (_type == value) return;
                _type = value;
                RaisePropertyChanged(nameof(HasSameProjectionVisibility));
                RaisePropertyChanged(nameof(Type));
            }
        }

        public string Id
        {
            get => _id;
            set
            {
                // string.Equals here is ordinal and case-sensitive, and two nulls count as equal,
                // so changing only the letter case still notifies.
                if (string.Equals(_id, value)) return;
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public string ConnectionString
        {
            get => _connectionString;
            set
            {
                if (string.Equals(_connectionString, value)) return;
                _connectionString = value;
                RaisePropertyChanged(nameof(ConnectionString));
            }
        }

        public Dictionary<string, string> OtherInfoes
        {
            get => _OtherInfoes;
            set
            {
                // Reference comparison: assigning a different dictionary with the same entries
                // still notifies, and MorInfoVisibility is re-raised with it.
                if (Equals(OtherInfoes, value)) return;
                _OtherInfoes = value;
                RaisePropertyChanged(nameof(MorInfoVisibility));
                RaisePropertyChanged(nameof(OtherInfoes));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value)) return;
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value)) return;
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public bool HasSameProjection
        {
            get => _hasSameProjection;
            set
            {
                if (_hasSameProjection == value) return;
                _hasSameProjection = value;
                RaisePropertyChanged(nameof(HasSameProjection));
            }
        }

        public bool IsShared
        {
            get => _isShared;
            set
            {
                if (_isShared == value) return;
                _isShared = value;
                RaisePropertyChanged(nameof(IsShared));
            }
        }

        public bool CanBeShared
        {
            get => _canBeShared;
            set
            {
                if (_canBeShared == value) return;
                _canBeShared = value;
                RaisePropertyChanged(nameof(CanBeShared));
            }
        }

        public string OwnerName
        {
            get => _ownerName;
            set
            {
                if (string.Equals(_ownerName, value)) return;
                _ownerName = value;
                RaisePropertyChanged(nameof(OwnerName));
            }
        }

        public string DatabaseLocation
        {
            get => _databaseLocation;
            set
            {
                if (string.Equals(_databaseLocation, value)) return;
                _databaseLocation = value;
                RaisePropertyChanged(nameof(DatabaseLocation));
            }
        }

        /// <summary>
        /// The attribute targets the compiler-generated delegate field, so subscribers are not
        /// serialized along with the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers PropertyChanged is null and the call is skipped. Callers pass nameof
        /// so renamed properties stay in step.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
