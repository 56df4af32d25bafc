/*
 * Observable project settings. Each property writes its backing field and raises a change
 * notification only when the new value differs; strings are compared ordinally, so a change of
 * letter case alone counts as a change. The constructor fills defaults for the name, units, file
 * path, projection flag and owner. Equality under IEquatable rests on the Guid alone. Connection
 * is derived on demand from ConnectionString, so setting the string also raises a notification for
 * Connection.
 */
using System;
using GARLELIO.Services.Data.Contract.Metadata;
using PointMap.Wpf;
using ThinkGeo.Core;
using System.Data.SqlClient;
using Core.Common.Enumerations;

namespace Core.Contract
{
    [Serializable]
    public class Project : ObservableObject, IEquatable<Project>
    {
        #region Fields
        private string _connectionString;
        private string _country;
        private DateTime _createdOn;
        private string _databaseLocation;
        private string _databaseVersion;
        private bool _fileHasSameProjection;
        private string _filePath;
        /// <summary>
        /// Sole basis of Equals(Project), so two projects with the same Guid are equal even when
        /// every other field differs.
        /// </summary>
        private Guid _guid;
        private bool _isShared;
        private GeographyUnit _mapUnit;
        private string _name;
        private string _description;
        private int _projection;
        private ProjectOwner _projectOwner;
        private SpeedUnit _speedUnit;
        private SqlServerVersion _sqlServerVersion;
        #endregion

        #region Ctors
        /// <summary>
        /// Defaults are the name "Project 1", meters, Kph, an empty file path, the same projection
        /// assumed and a new owner. Guid stays Guid.Empty until it is assigned.
        /// </summary>
        public Project()
        {
            Name = "Project 1";
            MapUnit = GeographyUnit.Meter;
            SpeedUnit = SpeedUnit.Kph;
            FilePath = string.Empty;
            FileHasSameProjection = true;
            this.ProjectOwner = new ProjectOwner();
        }
        #endregion

        #region Properties

        /// <summary>
        /// A new builder is created from ConnectionString on every read, so edits made to the
        /// returned builder are not written back to ConnectionString.
        /// </summary>
        public SqlConnectionStringBuilder Connection { get { return new SqlConnectionStringBuilder(ConnectionString); } }

        public string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                if (string.Equals(_connectionString, value, StringComparison.Ordinal))
                {
                    return;
                }
                _connectionString = value;
                // Connection is raised along with ConnectionString because its value is computed
                // from the string.
                OnPropertyChanged(nameof(Connection));
                OnPropertyChanged(nameof(ConnectionString));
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

        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set
            {
                // DateTime equality compares ticks only. Two values that differ only in Kind count
                // as equal, so no notification is raised.
                if (DateTime.Equals(_createdOn, value))
                {
                    return;
                }
                _createdOn = value;
                OnPropertyChanged(nameof(CreatedOn));
            }
        }

        public string DatabaseLocation
        {
            get { return _databaseLocation; }
            set
            {
                if (string.Equals(_databaseLocation, value, StringComparison.Ordinal))
                {
                    return;
                }
                _databaseLocation = value;
                OnPropertyChanged(nameof(DatabaseLocation));
            }
        }

        public string DatabaseVersion
        {
            get { return _databaseVersion; }
            set
            {
                if (string.Equals(_databaseVersion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _databaseVersion = value;
                OnPropertyChanged(nameof(DatabaseVersion));
            }
        }

        public bool FileHasSameProjection
        {
            get { return _fileHasSameProjection; }
            set
            {
                if (_fileHasSameProjection == value)
                {
                    return;
                }
                _fileHasSameProjection = value;
                OnPropertyChanged(nameof(FileHasSameProjection));
            }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (string.Equals(_filePath, value, StringComparison.Ordinal))
                {
                    return;
                }
                _filePath = value;
                OnPropertyChanged(nameof(FilePath));
            }
        }

        public Guid Guid
        {
            get { return _guid; }
            set
            {
                if (_guid == value)
                {
                    return;
                }
                _guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public bool IsShared
        {
            get { return _isShared; }
            set
            {
                if (_isShared == value)
                {
                    return;
                }
                _isShared = value;
                OnPropertyChanged(nameof(IsShared));
            }
        }

        public GeographyUnit MapUnit
        {
            get { return _mapUnit; }
            set
            {
                if (_mapUnit == value)
                {
                    return;
                }
                _mapUnit = value;
                OnPropertyChanged(nameof(MapUnit));
            }
        }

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

        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public int Projection
        {
            get { return _projection; }
            set
            {
                if (_projection == value)
                {
                    return;
                }
                _projection = value;
                OnPropertyChanged(nameof(Projection));
            }
        }

        public ProjectOwner ProjectOwner
        {
            get { return _projectOwner; }
            set
            {
                // The static Equals calls the owner's own Equals when both are non-null. An equal
                // but different owner instance is therefore not stored and raises nothing.
                if (Equals(_projectOwner, value))
                {
                    return;
                }
                _projectOwner = value;
                OnPropertyChanged(nameof(ProjectOwner));
            }
        }

        public SpeedUnit SpeedUnit
        {
            get { return _speedUnit; }
            set
            {
                if (_speedUnit == value)
                {
                    return;
                }
                _speedUnit = value;
                OnPropertyChanged(nameof(SpeedUnit));
            }
        }

        public SqlServerVersion SqlServerVersion
        {
            get { return _sqlServerVersion; }
            set
            {
                if (_sqlServerVersion == value)
                {
                    return;
                }
                _sqlServerVersion = value;
                OnPropertyChanged(nameof(SqlServerVersion));
            }
        }
        #endregion

        #region IEquatable

        /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(Project other)
        {
            // Null compares as unequal. Two projects whose Guid was never set both hold Guid.Empty
            // and so count as equal.
            if (other == null) return false;
            return this.Guid == other.Guid;
        }
        #endregion
    }
}
