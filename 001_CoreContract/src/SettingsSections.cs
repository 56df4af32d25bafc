/*
 * Holds the settings tree that the desktop tool saves and binds to. DefaultSettings owns one
 * object per settings area, creates each one in its constructor, and raises PropertyChanged
 * whenever a whole area object is replaced. HasError combines six of those areas into one flag.
 * DatabaseSettingsV2_1 keeps, for each of three SQL Server engine kinds, a list of named
 * connections and an active connection string, and ActiveConnectionType selects which active
 * string DefaultConnectionString returns. The remaining types are small records for project
 * owners, PTAL colour bands, scale entries and zoom levels with a fixed table of upper values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Core.Contract.Setting;
using Core.Contract.Setting.WMSMapSetting;
using GalaSoft.MvvmLight;
using GARLELIO.Services.Data.Contract;

namespace Core.Contract
{
    /// <summary>
    /// Root container for all settings areas. Each area property compares the incoming object with
    /// the stored one using static object.Equals, which falls back to reference equality unless the
    /// area type overrides Equals, so assigning the same instance again raises no event. Changes
    /// made inside an area object are not relayed from here; listeners must subscribe to the area
    /// object itself.
    /// </summary>
    [Serializable]
    public class DefaultSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the area properties; write them only through the properties so bound
        /// views are notified.
        /// </summary>
        private ContourSettings _ContourSettings;
        private CurrencySettings _CurrencySettings;
        private DataBaseSettings _DataBaseSettings;
        private DatabaseSettingsV2_1 _DatabaseSettingsV2_1;
        private GeneralSettings _GeneralSettings;
        private LACalculationSettings _LACalculationSettings;
        private MapTypeSettings _MapTypeSettings;
        private ODCalculationSettings _ODCalculationSettings;
        private RaptorCalculationSettings _RaptorCalculationSettings;
        private ODSettings _ODSettings;
        private PTALCalculationSettings _PTALCalculationSettings;
        private HansenCalculationSettings _HansenCalculationSettings;
        private PublishingSettings _PublishingSettings;
        private RoadEditingSettings _RoadEditingSettings;
        private RouteLineSettings _RouteLineSettings;
        private ScaleSettings _ScaleSettings;

        public DefaultSettings()
        {
            // Every area is assigned through its setter, so each one is non-null once construction
            // ends. HasError dereferences six of them without null checks and would throw
            // NullReferenceException if one were later set to null. No handler can be attached
            // yet, so these assignments raise events that nobody receives.
            ODCalculationSettings = new ODCalculationSettings();
            RaptorCalculationSettings = new RaptorCalculationSettings();
            PTALCalculationSettings = new PTALCalculationSettings();
            HansenCalculationSettings = new HansenCalculationSettings();
            LACalculationSettings = new LACalculationSettings();
            ContourSettings = new ContourSettings();
            PublishingSettings = new PublishingSettings();
            RoadEditingSettings = new RoadEditingSettings();
            RouteLineSettings = new RouteLineSettings();
            // BulkCopyChunkSize is set to 1000 here because DataBaseSettings has no constructor of
            // its own that sets it; otherwise it would stay 0.
            DataBaseSettings = new DataBaseSettings
            {
                BulkCopyChunkSize = 1000
            };
            // This object fills in its own chunk sizes and empty connection lists in its
            // constructor, so nothing more is set here.
            DatabaseSettingsV2_1 = new DatabaseSettingsV2_1();
            MapTypeSettings = new MapTypeSettings();
            ODSettings = new ODSettings();
            ScaleSettings = new ScaleSettings();
            GeneralSettings = new GeneralSettings();
            CurrencySettings = new CurrencySettings();
        }

        public ContourSettings ContourSettings
        {
            get { return _ContourSettings; }
            set
            {
                // This guard stops a redundant PropertyChanged when the same object is assigned
                // again.
                if (Equals(_ContourSettings, value)) return;

                _ContourSettings = value;
                OnPropertyChanged(nameof(ContourSettings));
            }
        }

        public CurrencySettings CurrencySettings
        {
            get { return _CurrencySettings; }
            set
            {
                if (Equals(_CurrencySettings, value)) return;

                _CurrencySettings = value;
                OnPropertyChanged(nameof(CurrencySettings));
            }
        }

        /// <summary>
        /// The Obsolete attribute gives new callers a compiler warning, yet the object is still
        /// created and kept alongside DatabaseSettingsV2_1.
        /// </summary>
        [Obsolete("Use DatabaseSettingsV2_1 instead.")]
        public DataBaseSettings DataBaseSettings
        {
            get { return _DataBaseSettings; }
            set
            {
                if (Equals(_DataBaseSettings, value)) return;

                _DataBaseSettings = value;
                OnPropertyChanged(nameof(DataBaseSettings));
            }
        }

        public DatabaseSettingsV2_1 DatabaseSettingsV2_1
        {
            get { return _DatabaseSettingsV2_1; }
            set
            {
                if (Equals(_DatabaseSettingsV2_1, value)) return;

                _DatabaseSettingsV2_1 = value;
                OnPropertyChanged(nameof(DatabaseSettingsV2_1));
            }
        }

        public GeneralSettings GeneralSettings
        {
            get { return _GeneralSettings; }
            set
            {
                if (Equals(_GeneralSettings, value)) return;

                _GeneralSettings = value;
                OnPropertyChanged(nameof(GeneralSettings));
            }
        }

        /// <summary>
        /// Computed on every read rather than stored. It is true when any of the six listed areas
        /// reports an error; contour, currency, general, map type, ODSettings, Hansen, publishing
        /// and scale settings are not consulted. Because nothing is cached, a bound view sees a new
        /// value only when PropertyChanged is raised for HasError. Here that happens only when one
        /// of the six area objects is replaced, not when an error appears inside an existing one.
        /// </summary>
        public bool HasError
        {
            get
            {
                return
                   ODCalculationSettings.HasError
                   || RaptorCalculationSettings.HasError
                   || LACalculationSettings.HasError
                   || RoadEditingSettings.HasError
                   || PTALCalculationSettings.HasError
                   || RouteLineSettings.HasError;
            }
        }

        public LACalculationSettings LACalculationSettings
        {
            get { return _LACalculationSettings; }
            set
            {
                if (Equals(_LACalculationSettings, value)) return;

                _LACalculationSettings = value;
                // HasError is raised together with the area name because the replaced object feeds
                // that aggregate. The other five setters that HasError reads raise the same pair.
                OnPropertyChanged(nameof(HasError));
                OnPropertyChanged(nameof(LACalculationSettings));
            }
        }

        public MapTypeSettings MapTypeSettings
        {
            get { return _MapTypeSettings; }
            set
            {
                if (Equals(_MapTypeSettings, value)) return;

                _MapTypeSettings = value;
                OnPropertyChanged(nameof(MapTypeSettings));
            }
        }

        public ODCalculationSettings ODCalculationSettings
        {
            get { return _ODCalculationSettings; }
            set
            {
                if (Equals(_ODCalculationSettings, value)) return;

                _ODCalculationSettings = value;
                OnPropertyChanged(nameof(HasError));
                OnPropertyChanged(nameof(ODCalculationSettings));
            }
        }

        public RaptorCalculationSettings RaptorCalculationSettings
        {
            get { return _RaptorCalculationSettings; }
            set
            {
                if (Equals(_RaptorCalculationSettings, value)) return;

                _RaptorCalculationSettings = value;
                OnPropertyChanged(nameof(HasError));
                OnPropertyChanged(nameof(RaptorCalculationSettings));
            }
        }

        public ODSettings ODSettings
        {
            get { return _ODSettings; }
            set
            {
                if (Equals(_ODSettings, value)) return;

                _ODSettings = value;
                OnPropertyChanged(nameof(ODSettings));
            }
        }

        public PTALCalculationSettings PTALCalculationSettings
        {
            get { return _PTALCalculationSettings; }
            set
            {
                if (Equals(_PTALCalculationSettings, value)) return;

                _PTALCalculationSettings = value;
                OnPropertyChanged(nameof(HasError));
                OnPropertyChanged(nameof(PTALCalculationSettings));
            }
        }

        /// <summary>
        /// Unlike the calculation areas that HasError reads, this setter raises only its own name,
        /// because HasError does not read the Hansen settings.
        /// </summary>
        public HansenCalculationSettings HansenCalculationSettings
        {
            get { return _HansenCalculationSettings; }
            set
            {
                if (Equals(_HansenCalculationSettings, value)) return;

                _HansenCalculationSettings = value;
                OnPropertyChanged(nameof(HansenCalculationSettings));
            }
        }

        public PublishingSettings PublishingSettings
        {
            get { return _PublishingSettings; }
            set
            {
                if (Equals(_PublishingSettings, value)) return;

                _PublishingSettings = value;
                OnPropertyChanged(nameof(PublishingSettings));
            }
        }

        public RoadEditingSettings RoadEditingSettings
        {
            get { return _RoadEditingSettings; }
            set
            {
                if (Equals(_RoadEditingSettings, value)) return;

                _RoadEditingSettings = value;
                OnPropertyChanged(nameof(HasError));
                OnPropertyChanged(nameof(RoadEditingSettings));
            }
        }

        public RouteLineSettings RouteLineSettings
        {
            get { return _RouteLineSettings; }
            set
            {
                if (Equals(_RouteLineSettings, value)) return;

                _RouteLineSettings = value;
                OnPropertyChanged(nameof(HasError));
                OnPropertyChanged(nameof(RouteLineSettings));
            }
        }

        public ScaleSettings ScaleSettings
        {
            get { return _ScaleSettings; }
            set
            {
                if (Equals(_ScaleSettings, value)) return;

                _ScaleSettings = value;
                OnPropertyChanged(nameof(ScaleSettings));
            }
        }

        /// <summary>
        /// The attribute applies to the compiler-generated delegate field behind the event, so
        /// binary serialization skips the subscriber list instead of trying to serialize bound
        /// views and view models.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call makes raising with no subscribers a no-op. It reads the
        /// delegate once, so a handler removed between the check and the call cannot cause a null
        /// dereference.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Older flat connection settings for a single database. Change notification goes through the
    /// base class's OnPropertyChanged overload that takes a PropertyChangedEventArgs.
    /// </summary>
    [Serializable]
    [Obsolete("Use DatabaseSettingsV2_1 instead.")]
    public class DataBaseSettings : PointMap.Wpf.ObservableObject
    {
        private int _BulkCopyChunkSize;
        private string _ConnectionString;
        private DataBaseType _DataBaseType;
        private string _InstanceName;
        private string _Password;
        private string _Username;

        public int BulkCopyChunkSize
        {
            get { return _BulkCopyChunkSize; }
            set
            {
                // Value types compare with ==, so writing the current number again raises nothing.
                if (_BulkCopyChunkSize == value) return;

                _BulkCopyChunkSize = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BulkCopyChunkSize)));
            }
        }

        public string ConnectionString
        {
            get { return _ConnectionString; }
            set
            {
                // string.Equals is an ordinal, case-sensitive comparison that also treats two
                // nulls as equal. Changing only the letter case therefore raises a change, while
                // writing null over null does not.
                if (string.Equals(_ConnectionString, value)) return;

                _ConnectionString = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ConnectionString)));
            }
        }

        public DataBaseType DataBaseType
        {
            get { return _DataBaseType; }
            set
            {
                if (_DataBaseType == value) return;

                _DataBaseType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DataBaseType)));
            }
        }

        public string InstanceName
        {
            get { return _InstanceName; }
            set
            {
                if (string.Equals(_InstanceName, value)) return;

                _InstanceName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(InstanceName)));
            }
        }

        public string Password
        {
            get { return _Password; }
            set
            {
                if (string.Equals(_Password, value)) return;

                _Password = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Password)));
            }
        }

        public string Username
        {
            get { return _Username; }
            set
            {
                if (string.Equals(_Username, value)) return;

                _Username = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Username)));
            }
        }
    }

    /// <summary>
    /// Connection settings grouped by engine kind: SQL Server engine, LocalDB and remote SQL
    /// Server. Each kind has a list of saved SqlConnectionInfo entries, an active connection string
    /// and a bulk copy chunk size. Only the engine and LocalDB kinds also store a default database
    /// location.
    /// </summary>
    [Serializable]
    public class DatabaseSettingsV2_1 : INotifyPropertyChanged
    {
        private DatabaseConnectionType _activeConnectionType;
        private string _activeSqlServerEngineConnection;
        private string _activeSqlServerLocalDbEngineConnection;
        private int _sqlServerEngineBulkCopyChunkSize;
        private List<SqlConnectionInfo> _sqlServerEngineConnections;
        private string _sqlServerEngineDefaultDbLocation;
        private int _SqlServerLocalDbEngineBulkCopyChunkSize;
        private List<SqlConnectionInfo> _SqlServerLocalDbEngineConnections;
        private string _sqlServerLocalDbEngineDefaultDbLocation;
        private string _activeRemoteSqlServerEngineConnection;
        private int _SqlServerRemoteEngineBulkCopyChunkSize;
        private List<SqlConnectionInfo> _SqlServerRemoteDbEngineConnections;

        /// <summary>
        /// Each engine kind starts with a chunk size of 1000 and an empty connection list, so
        /// GetConnectionName can search the lists right after construction without null checks.
        /// </summary>
        public DatabaseSettingsV2_1()
        {
            SqlServerEngineBulkCopyChunkSize = 1000;
            SqlServerLocalDbEngineBulkCopyChunkSize = 1000;
            SqlServerRemoteEngineBulkCopyChunkSize = 1000;

            SqlServerEngineConnections = new List<SqlConnectionInfo>();
            SqlServerLocalDbEngineConnections = new List<SqlConnectionInfo>();
            SqlServerRemoteDbEngineConnections = new List<SqlConnectionInfo>();
        }

        public DatabaseConnectionType ActiveConnectionType
        {
            get { return _activeConnectionType; }
            set
            {
                // Changing the kind changes which string DefaultConnectionString returns, so that
                // derived property is raised first and the kind itself second.
                if (_activeConnectionType == value)
                    return;

                _activeConnectionType = value;
                OnPropertyChanged(nameof(DefaultConnectionString));
                OnPropertyChanged(nameof(ActiveConnectionType));
            }
        }

        /// <summary>
        /// Derived from ActiveConnectionType and the three active strings on each read, so it is
        /// excluded from XML output and never stored.
        /// </summary>
        [XmlIgnore]
        public string DefaultConnectionString
        {
            get
            {
                // For example, with ActiveConnectionType set to SqlServerRemoteEngineConnection,
                // the value of ActiveRemoteSqlServerEngineConnection is returned, even if that
                // string is null. Any enum value outside the three cases, such as an undefined
                // integer cast to the enum, falls through to the throw below.
                switch (ActiveConnectionType)
                {
                    case DatabaseConnectionType.SqlServerLocalDbEngineConnection:
                        return ActiveSqlServerLocalDbEngineConnection;
                    case DatabaseConnectionType.SqlServerEngineConnection:
                        return ActiveSqlServerEngineConnection;
                    case DatabaseConnectionType.SqlServerRemoteEngineConnection:
                        return ActiveRemoteSqlServerEngineConnection;
                }

                // The exception carries no message; a caller reading this property needs
                // ActiveConnectionType to hold one of the three handled kinds.
                throw new InvalidOperationException();
            }
        }

        public string ActiveSqlServerEngineConnection
        {
            get { return _activeSqlServerEngineConnection; }

            set
            {
                if (string.Equals(_activeSqlServerEngineConnection, value))
                    return;

                _activeSqlServerEngineConnection = value;
                // DefaultConnectionString is raised even when another engine kind is active;
                // bindings then re-read it and get an unchanged value.
                OnPropertyChanged(nameof(DefaultConnectionString));
                OnPropertyChanged(nameof(ActiveSqlServerEngineConnection));
            }
        }

        public string ActiveSqlServerLocalDbEngineConnection
        {
            get { return _activeSqlServerLocalDbEngineConnection; }

            set
            {
                if (string.Equals(_activeSqlServerLocalDbEngineConnection, value))
                    return;

                _activeSqlServerLocalDbEngineConnection = value;
                OnPropertyChanged(nameof(DefaultConnectionString));
                OnPropertyChanged(nameof(ActiveSqlServerLocalDbEngineConnection));
            }
        }

        /// <summary>
        ///     Gets the count size for each chunk of a SQL Server Engine data.
        /// </summary>
        public int SqlServerEngineBulkCopyChunkSize
        {
            get { return _sqlServerEngineBulkCopyChunkSize; }

            set
            {
                if (_sqlServerEngineBulkCopyChunkSize == value)
                    return;

                _sqlServerEngineBulkCopyChunkSize = value;
                OnPropertyChanged(nameof(SqlServerEngineBulkCopyChunkSize));
            }
        }

        public List<SqlConnectionInfo> SqlServerEngineConnections
        {
            get { return _sqlServerEngineConnections; }

            set
            {
                // List<T> does not override Equals, so this is a reference check. A new list with
                // identical entries still replaces the old one and raises an event, while Add or
                // Remove on the current list raises nothing because List<T> is not observable.
                if (Equals(SqlServerEngineConnections, value))
                    return;

                _sqlServerEngineConnections = value;
                OnPropertyChanged(nameof(SqlServerEngineConnections));
            }
        }

        /// <summary>
        /// Stored and notified only; nothing in this class reads it.
        /// </summary>
        public string SqlServerEngineDefaultDbLocation
        {
            get { return _sqlServerEngineDefaultDbLocation; }

            set
            {
                if (string.Equals(_sqlServerEngineDefaultDbLocation, value))
                    return;

                _sqlServerEngineDefaultDbLocation = value;
                OnPropertyChanged(nameof(SqlServerEngineDefaultDbLocation));
            }
        }

        /// <summary>
        ///     Gets the count size for each chunk of a SQL Server Local Db Engine data.
        /// </summary>
        public int SqlServerLocalDbEngineBulkCopyChunkSize
        {
            get { return _SqlServerLocalDbEngineBulkCopyChunkSize; }

            set
            {
                if (_SqlServerLocalDbEngineBulkCopyChunkSize == value)
                    return;

                _SqlServerLocalDbEngineBulkCopyChunkSize = value;
                OnPropertyChanged(nameof(SqlServerLocalDbEngineBulkCopyChunkSize));
            }
        }

        public List<SqlConnectionInfo> SqlServerLocalDbEngineConnections
        {
            get { return _SqlServerLocalDbEngineConnections; }

            set
            {
                if (Equals(SqlServerLocalDbEngineConnections, value))
                    return;

                _SqlServerLocalDbEngineConnections = value;
                OnPropertyChanged(nameof(SqlServerLocalDbEngineConnections));
            }
        }

        public string SqlServerLocalDbEngineDefaultDbLocation
        {
            get { return _sqlServerLocalDbEngineDefaultDbLocation; }

            set
            {
                if (string.Equals(_sqlServerLocalDbEngineDefaultDbLocation, value))
                    return;

                _sqlServerLocalDbEngineDefaultDbLocation = value;
                OnPropertyChanged(nameof(SqlServerLocalDbEngineDefaultDbLocation));
            }
        }

        public string ActiveRemoteSqlServerEngineConnection
        {
            get { return _activeRemoteSqlServerEngineConnection; }
            set
            {
                if (string.Equals(_activeRemoteSqlServerEngineConnection, value))
                    return;

                _activeRemoteSqlServerEngineConnection = value;
                OnPropertyChanged(nameof(DefaultConnectionString));
                OnPropertyChanged(nameof(ActiveRemoteSqlServerEngineConnection));
            }
        }

        /// <summary>
        ///     Gets the count size for each chunk of a SQL Server remote db data.
        /// </summary>
        public int SqlServerRemoteEngineBulkCopyChunkSize
        {
            get { return _SqlServerRemoteEngineBulkCopyChunkSize; }

            set
            {
                if (_SqlServerRemoteEngineBulkCopyChunkSize == value)
                    return;

                _SqlServerRemoteEngineBulkCopyChunkSize = value;
                OnPropertyChanged(nameof(SqlServerRemoteEngineBulkCopyChunkSize));
            }
        }

        public List<SqlConnectionInfo> SqlServerRemoteDbEngineConnections
        {
            get { return _SqlServerRemoteDbEngineConnections; }

            set
            {
                if (Equals(SqlServerRemoteDbEngineConnections, value))
                    return;

                _SqlServerRemoteDbEngineConnections = value;
                OnPropertyChanged(nameof(SqlServerRemoteDbEngineConnections));
            }
        }

        /// <summary>
        /// Maps a connection string back to its display name. The engine list is searched before
        /// the LocalDB list, and the first entry whose ConnectionString matches with ordinal ==
        /// wins, so a string saved in both lists returns the engine entry's name. The remote list
        /// is searched last, and any string with no match yields string.Empty.
        /// </summary>
        public string GetConnectionName(string connectionString)
        {
            var engineConnection =
                SqlServerEngineConnections.FirstOrDefault(
                    x => x.ConnectionString == connectionString);
            if (engineConnection != null) return engineConnection.ConnectionName;
            var localDbConnection =
                SqlServerLocalDbEngineConnections.FirstOrDefault(
                    x => x.ConnectionString == connectionString);
            if (localDbConnection != null) return localDbConnection.ConnectionName;
            var remoteConnection =
                SqlServerRemoteDbEngineConnections.FirstOrDefault(
                    x => x.ConnectionString == connectionString);
            if (remoteConnection != null) return remoteConnection.ConnectionName;
            return string.Empty;
        }

        #region Implementation of INotifyPropertyChanged

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// One saved connection: a display name paired with its connection string. Instances sit in the
    /// DatabaseSettingsV2_1 lists, where GetConnectionName looks them up by ConnectionString.
    /// </summary>
    [Serializable]
    public class SqlConnectionInfo : INotifyPropertyChanged
    {
        private string _connectionName;
        private string _connectionString;

        public string ConnectionName
        {
            get { return _connectionName; }
            set
            {
                if (string.Equals(_connectionName, value))
                    return;

                _connectionName = value;
                OnPropertyChanged(nameof(ConnectionName));
            }
        }

        public string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                if (string.Equals(_connectionString, value))
                    return;

                _connectionString = value;
                OnPropertyChanged(nameof(ConnectionString));
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Owner identity for a project. It notifies through the MVVM Light ObservableObject base,
    /// whose RaisePropertyChanged overload used here takes the property name from the lambda
    /// expression.
    /// </summary>
    [Serializable]
    public class ProjectOwner : ObservableObject
    {
        private Guid _ownerId;
        private string _ownerName;

        public ProjectOwner()
        {
            // The field already holds Guid.Empty by default, so the setter returns early and no
            // event is raised; this line only makes the starting value explicit.
            OwnerId = Guid.Empty;
        }

        public Guid OwnerId
        {
            get { return _ownerId; }
            set
            {
                if (_ownerId == value) return;

                _ownerId = value;
                RaisePropertyChanged(() => OwnerId);
            }
        }

        public string OwnerName
        {
            get { return _ownerName; }
            set
            {
                if (string.Equals(_ownerName, value)) return;

                _ownerName = value;
                RaisePropertyChanged(() => OwnerName);
            }
        }
    }

    /// <summary>
    ///     Struct PTALIndexConverterSetting.
    /// </summary>
    public struct PTALIndexConverterSetting
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PTALIndexConverterSetting" /> struct.
        /// </summary>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        /// <param name="ptal">The ptal.</param>
        /// <param name="color">The color.</param>
        public PTALIndexConverterSetting(double min, double max, string ptal, string color)
        {
            // One PTAL band made of a numeric range, a label and a colour string. Values are
            // stored as given, with no check that min is below max. The properties are get-only,
            // so a band cannot change after construction, and copies of the struct carry the same
            // four values.
            Min = min;
            Max = max;
            PTAL = ptal;
            Color = color;
        }

        /// <summary>
        ///     Gets the color.
        /// </summary>
        /// <value>The color.</value>
        public string Color { get; }

        /// <summary>
        ///     Gets the max.
        /// </summary>
        /// <value>The maximum.</value>
        public double Max { get; }

        /// <summary>
        ///     Gets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        public double Min { get; }

        /// <summary>
        ///     Gets the ptal.
        /// </summary>
        /// <value>The ptal index.</value>
        public string PTAL { get; }
    }

    /// <summary>
    ///     Class ScaleItem.
    /// </summary>
    public class ScaleItem
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ScaleItem" /> class.
        /// </summary>
        public ScaleItem()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ScaleItem" /> class.
        /// </summary>
        /// <param name="levelName">Name of the level.</param>
        /// <param name="value">The value.</param>
        public ScaleItem(string levelName, double value)
        {
            // The parameterless constructor leaves LevelName null and Value 0, while this one
            // fills both. Both properties stay writable afterwards.
            LevelName = levelName;
            Value = value;
        }

        /// <summary>
        ///     Gets or sets the name of the level.
        /// </summary>
        /// <value>The name of the level.</value>
        public string LevelName { get; set; }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value { get; set; }
    }

    /// <summary>
    ///     Class ZoomLevelItem.
    /// </summary>
    public class ZoomLevelItem
    {
        /// <summary>
        /// Fixed upper values shared by all instances, keyed only for Level2 to Level5.
        /// </summary>
        private static readonly Dictionary<Common.Enumerations.ZoomLevel, double> s_zoomLevelValues = new Dictionary<Common.Enumerations.ZoomLevel, double>
        {
            { Common.Enumerations.ZoomLevel.Level2, 590591790 },
            { Common.Enumerations.ZoomLevel.Level3, 36978669.4300 },
            { Common.Enumerations.ZoomLevel.Level4, 9244667.3600 },
            { Common.Enumerations.ZoomLevel.Level5, 2311166.8400 }
        };

        /// <summary>
        ///     Initializes a new instance of the <see cref="ZoomLevelItem" /> class.
        /// </summary>
        public ZoomLevelItem()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ZoomLevelItem" /> class.
        /// </summary>
        /// <param name="zoomLevel">The zoom level.</param>
        public ZoomLevelItem(Common.Enumerations.ZoomLevel zoomLevel)
        {
            ZoomLevel = zoomLevel;
        }

        /// <summary>
        ///     Gets or sets the zoom level.
        /// </summary>
        /// <value>The zoom level.</value>
        public Common.Enumerations.ZoomLevel ZoomLevel { get; set; }

        /// <summary>
        /// Looks the level up on every read, and any ZoomLevel other than Level2 to Level5 throws
        /// KeyNotFoundException. The parameterless constructor leaves ZoomLevel at the enum's zero
        /// value, so UpperValue then works only if that value is one of the four keys.
        /// </summary>
        public double UpperValue => s_zoomLevelValues[ZoomLevel];

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Two items are equal when both are ZoomLevelItem and share the same ZoomLevel. The as
            // cast yields null for a null argument or any other type, which gives false.
            var otherItem = obj as ZoomLevelItem;
            return otherItem != null
                   && ZoomLevel == otherItem.ZoomLevel;
        }
    }
}
