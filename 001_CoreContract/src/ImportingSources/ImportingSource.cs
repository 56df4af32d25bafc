/*
 * Base state for one import job, bound to a view through property change notifications. It holds
 * the preview table, importer, target data holder, header texts, import mode and coordinate column
 * names. Every setter ignores a value equal to the current one and notifies only on change.
 * Subclasses are recognised by type checks, which drive IsPointBase and IsSpitfireLayer, and
 * MatchUpColumns is the hook where subclasses fill column names once PreviewRows is loaded.
 */
using System;
using System.Data;
using Basemap.IO.Core.Importers.Tabular;
using Core.Common.Enumerations;
using Core.Contract.Helpers;
using Core.Contract.Importers;

namespace Core.Contract.ImportingSources
{
    [Serializable]
    public abstract class ImportingSource : PointMap.Wpf.ObservableObject
    {
        #region Constructor

        /// <summary>
        /// The type check sees the runtime type, so it is true for every point-based subclass even
        /// though it runs in the base constructor. Header fields start enabled and the import mode
        /// selector starts hidden.
        /// </summary>
        protected ImportingSource()
        {
            Type = ImportType.None;
            IsPointBase = this is ImportingPointBaseSource;
            ShowImportMode = false;
            HeaderNameOrDescriptionCanBeEnabled = true;
        }

        #endregion Constructor

        #region Fields

		/// <summary>
		/// Left out of serialization, so a deserialized source has no preview table until one is
		/// assigned again.
		/// </summary>
		[NonSerialized]
		private DataTable _previewRows;

        private string _headerName;

        private string _headerDescription;

        private bool _headerNameOrDescriptionCanBeEnabled;

        private bool _showImportMode;

        private PTNetworkImportMode _selectedImportType;

        private bool _makeActive = false;

        private string _xCoord;

        private string _yCoord;

        #endregion Fields

        #region Properties

        public DataTable PreviewRows
        {
            get => _previewRows;
            set
            {
                 if (Equals(_previewRows, value))
                    return;
                _previewRows = value;
                // Like the header properties, this notifies through both OnPropertyChanged and the
                // expression form of RaisePropertyChanged.
                OnPropertyChanged(nameof(PreviewRows));
                RaisePropertyChanged(() => PreviewRows);
            }
        }

        private ImporterBase _importer;

        public ImporterBase Importer
        {
            get => _importer;
            set
            {
                if (Equals(_importer, value))
                    return;
                _importer = value;
                // IsTabularFileImporter and NeedDataProjectionChange are computed from Importer,
                // so they are notified here too. Both become true for any importer that is not a
                // SpatialFileImporter, including null, because the is test fails on null.
                OnPropertyChanged(nameof(IsTabularFileImporter));
                OnPropertyChanged(nameof(NeedDataProjectionChange));
                OnPropertyChanged(nameof(Importer));
            }
        }

        private string _selectedDataHolder;

        public string SelectedDataHolder
        {
            get => _selectedDataHolder;
            set
            {
                // string.Equals treats two nulls as equal and compares ordinally, so only a real
                // text change notifies.
                if (string.Equals(_selectedDataHolder, value))
                    return;

                _selectedDataHolder = value;
                OnPropertyChanged(nameof(SelectedDataHolder));
            }
        }

        private string _dataHolderName;

        public string DataHolderName
        {
            get => _dataHolderName;
            set
            {
                if (string.Equals(_dataHolderName, value))
                    return;

                _dataHolderName = value;
                OnPropertyChanged(nameof(DataHolderName));
            }
        }

        private string _postcodeColumn;

        public string PostcodeColumn
        {
            get => _postcodeColumn;
            set
            {
                if (string.Equals(_postcodeColumn, value))
                    return;

                _postcodeColumn = value;
                OnPropertyChanged(nameof(PostcodeColumn));
            }
        }

        public bool IsTabularFileImporter => !(Importer is SpatialFileImporter);

        public bool NeedDataProjectionChange => !(Importer is SpatialFileImporter);

        private bool _isPoinbase;

        public bool IsPointBase
        {
            get => _isPoinbase;
            set
            {
                if (_isPoinbase == value)
                    return;

                _isPoinbase = value;
                OnPropertyChanged(nameof(IsPointBase));
            }
        }

        /// <summary>
        /// Only OD sources and PT network CSV sources, with subclasses such as origin sources,
        /// count as Spitfire layers.
        /// </summary>
        public bool IsSpitfireLayer => this is ODImportingSource || this is PTNetworkCSVImportingSource;

        private ImportType _type;

        public ImportType Type
        {
            get => _type;
            set
            {
                if (_type == value)
                    return;

                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        public string HeaderName
        {
            get => _headerName;
            set
            {
                if (string.Equals(_headerName, value))
                    return;

                _headerName = value;
                OnPropertyChanged(nameof(HeaderName));
                RaisePropertyChanged(() => HeaderName);
            }
        }

        public string HeaderDescription
        {
            get => _headerDescription;
            set
            {
                if (string.Equals(_headerDescription, value))
                    return;

                _headerDescription = value;
                OnPropertyChanged(nameof(HeaderDescription));
                RaisePropertyChanged(() => HeaderDescription);
            }
        }

        public bool HeaderNameOrDescriptionCanBeEnabled
        {
            get => _headerNameOrDescriptionCanBeEnabled;
            set
            {
                if (_headerNameOrDescriptionCanBeEnabled == value)
                    return;

                _headerNameOrDescriptionCanBeEnabled = value;
                OnPropertyChanged(nameof(HeaderNameOrDescriptionCanBeEnabled));
                RaisePropertyChanged(() => HeaderNameOrDescriptionCanBeEnabled);
            }
        }

        public bool ShowImportMode
        {
            get => _showImportMode;
            set
            {
                if (_showImportMode == value)
                    return;

                _showImportMode = value;
                OnPropertyChanged(nameof(ShowImportMode));
                RaisePropertyChanged(() => ShowImportMode);
            }
        }

        public PTNetworkImportMode SelectedImportType
        {
            get => _selectedImportType;
            set
            {
                if (value == _selectedImportType)
                    return;

                // The header flag is refreshed after the mode is stored and notified, and its own
                // setter notifies only if the flag really flips.
                _selectedImportType = value;
                OnPropertyChanged(nameof(SelectedImportType));

                //Set HeaderName and Header Description fields disabled when import mode [Append] or [Update] is selected.
                HeaderNameOrDescriptionCanBeEnabled = _selectedImportType == PTNetworkImportMode.Create;
            }
        }

        /// <summary>
        /// Holds the name of the preview column read as X; null or empty means no column is chosen
        /// yet, which is what lets MatchUpColumns fill it.
        /// </summary>
        public string XColumn
        {
            get => _xCoord;
            set
            {
                if (string.Equals(_xCoord, value))
                    return;

                _xCoord = value;
                OnPropertyChanged(nameof(XColumn));
            }
        }

        public string YColumn
        {
            get => _yCoord;
            set
            {
                if (string.Equals(_yCoord, value))
                    return;

                _yCoord = value;
                OnPropertyChanged(nameof(YColumn));
            }
        }

        #endregion Properties

        public bool MakeActive
        {
            get => _makeActive;
            set
            {
                if (_makeActive == value)
                    return;
                _makeActive = value;
                // MakeActive is the only property here notified solely through
                // RaisePropertyChanged by name.
                RaisePropertyChanged(nameof(MakeActive));
            }
        }

        /// <summary>
        /// Empty in the base, so sources that do not override it keep whatever column names were
        /// set already; ImportingPointBaseSource calls this before its own matching.
        /// </summary>
        public virtual void MatchUpColumns()
        {
            // Do nothing
        }
    }
}
