/*
 * Holds the choices for importing a public-transport network, each as a notifying property that
 * ignores a value equal to its current one. Some setters drive others. Picking the import mode
 * sets DeduplicateServices and may clear the selected network. Picking a network copies its
 * description, and setting the start date resets the end date to a week later. The constructor
 * gives a PtNetworkAddArgsValidator to the base and sets the start to today, which also fills the
 * end date. Because of these chains, set the import mode before the network, and the start date
 * before the end date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Basemap.IO.Contract.CIF.Lite;

using Core.Common.Enumerations;
using Core.Contract.Validators.PtNetwork;

namespace Core.Contract.Spitfire.Args
{
    public class PTNetworkAddingArgs : ArgsWithValidationBase<PTNetworkAddingArgs>
    {
        private SpitfirePTNetwork _selectedPtNetwork;
        private PTNetworkImportMode _selectedImportType;
        private DateTime _startDate;
        private string _description;
        /// <summary>
        /// The initial name; a caller that assigns the same text leaves it unchanged without
        /// notifying.
        /// </summary>
        private string _name = "PTNetwork 1";
        private IList<GTFSVehicleMapper> _gtfsVehicleTypeMapper;
        private ObservableCollection<Pair<Pair<string, string>, VehicleType>> _txcVehicleTypeMapper;
        private DateTime _endDate;
        private bool _makeActive;
        private bool _exactRouteMatching, _deduplicateServices;
        private string _path;
        private string[] _filesPaths;
        private VehicleType _vehicle = VehicleType.Bus;
        private PTNetworkImportActionType _selectedActionType;
        private PTNetworkSource _sourceFileType;
        private string _txcVersion;
        private bool _schemaValidation;
        private bool _applyProjection;
        private bool _replaceExistingData;

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                // Ordinal comparison, so a change only in letter case still counts as new.
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Description is also written by the SelectedPTNetwork setter, so a typed
                // description is replaced whenever the selected network changes.
                Set(ref _description, value);
                RaisePropertyChanged("Description");
            }
        }

        public bool MakeActive
        {
            get
            {
                return _makeActive;
            }
            set
            {
                if (_makeActive == value)
                {
                    return;
                }

                _makeActive = value;
                RaisePropertyChanged("MakeActive");
            }
        }

        public bool ExactRouteMatching
        {
            get
            {
                return _exactRouteMatching;
            }
            set
            {
                if (_exactRouteMatching == value)
                {
                    return;
                }

                _exactRouteMatching = value;
                RaisePropertyChanged("ExactRouteMatching");
            }
        }

        public bool DeduplicateServices
        {
            get
            {
                return _deduplicateServices;
            }
            set
            {
                if (_deduplicateServices == value)
                {
                    return;
                }

                _deduplicateServices = value;
                RaisePropertyChanged("DeduplicateServices");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                // Paths compare ordinally, so a path differing only by case counts as a change and
                // notifies.
                if (string.Equals(_path, value, StringComparison.Ordinal))
                {
                    return;
                }

                _path = value;
                RaisePropertyChanged("Path");
            }
        }

        public string[] FilesPaths
        {
            get
            {
                return _filesPaths;
            }
            set
            {
                // Arrays compare by reference. A new array with the same paths still notifies,
                // while editing the current array in place raises nothing.
                if (Equals(FilesPaths, value))
                {
                    return;
                }
                _filesPaths = value;
                RaisePropertyChanged("FilesPaths");
            }
        }

        public PTNetworkImportActionType SelectedActionType
        {
            get
            {
                return _selectedActionType;
            }

            set
            {
                if (_selectedActionType == value)
                {
                    return;
                }

                _selectedActionType = value;
                RaisePropertyChanged("SelectedActionType");
            }
        }

        public PTNetworkImportMode SelectedImportType
        {
            get
            {
                return _selectedImportType;
            }

            set
            {
                // Assigning the value already held, including the initial default, returns before
                // DeduplicateServices or SelectedPTNetwork are touched.
                if (value == _selectedImportType)
                {
                    return;
                }

                _selectedImportType = value;
                RaisePropertyChanged("SelectedImportType");
                // Deduplication is switched on for an existing network and off for any other mode,
                // overwriting a value set by hand.
                DeduplicateServices = _selectedImportType == PTNetworkImportMode.ExistingNetwork;

                // Switching to a new network clears the selection, which in turn sets Description
                // to an empty string through the SelectedPTNetwork setter.
                if (_selectedImportType == PTNetworkImportMode.NewNetwork)
                {
                    SelectedPTNetwork = null;
                }
            }
        }

        public SpitfirePTNetwork SelectedPTNetwork
        {
            get
            {
                return _selectedPtNetwork;
            }
            set
            {
                // Uses object.Equals, so the match follows whatever equality SpitfirePTNetwork
                // defines; null against null returns early.
                if (Equals(_selectedPtNetwork, value))
                {
                    return;
                }

                Set(ref _selectedPtNetwork, value);
                // Copies the network's description, or an empty string when the network or its
                // description is null. This goes through the Description setter and its own
                // notification.
                Description = _selectedPtNetwork?.Description ?? string.Empty;
                RaisePropertyChanged("SelectedPTNetwork");
            }
        }

        public VehicleType SelectedVehicleType
        {
            get
            {
                return _vehicle;
            }
            set
            {
                if (_vehicle == value)
                {
                    return;
                }

                _vehicle = value;
                RaisePropertyChanged("SelectedVehicleType");
            }
        }

        public PTNetworkSource SourceFileType
        {
            get
            {
                return _sourceFileType;
            }
            set
            {
                if (_sourceFileType == value)
                {
                    return;
                }

                _sourceFileType = value;
                RaisePropertyChanged("SourceFileType");
            }
        }

        public string TXCVersion
        {
            get
            {
                return _txcVersion;
            }
            set
            {
                if (string.Equals(_txcVersion, value, StringComparison.Ordinal))
                {
                    // The version is kept as free text; nothing in this class checks its format.
                    return;
                }

                _txcVersion = value;
                RaisePropertyChanged("TXCVersion");
            }
        }

        public bool SchemaValidation
        {
            get
            {
                return _schemaValidation;
            }
            set
            {
                if (_schemaValidation == value)
                {
                    return;
                }

                _schemaValidation = value;
                RaisePropertyChanged("SchemaValidation");
            }
        }

        public IList<GTFSVehicleMapper> GTFSVehicleTypeMapper
        {
            get
            {
                return _gtfsVehicleTypeMapper;
            }

            set
            {
                // Reference comparison on the list. Replacing it with a list of equal content
                // still notifies, while adding or removing items in the current list raises
                // nothing here.
                if (Equals(GTFSVehicleTypeMapper, value))
                {
                    return;
                }

                Set(ref _gtfsVehicleTypeMapper, value);
                RaisePropertyChanged(nameof(GTFSVehicleTypeMapper));
            }
        }

        public ObservableCollection<Pair<Pair<string, string>, VehicleType>> TXCVehicleTypeMapper
        {
            get
            {
                return _txcVehicleTypeMapper;
            }

            set
            {
                // Same reference check as the GTFS mapper; changes to items surface only through
                // the ObservableCollection's own collection events.
                if (Equals(TXCVehicleTypeMapper, value))
                {
                    return;
                }

                Set(ref _txcVehicleTypeMapper, value);
                RaisePropertyChanged(nameof(TXCVehicleTypeMapper));
            }
        }

        public bool ApplyProjection
        {
            get
            {
                return _applyProjection;
            }
            set
            {
                if (_applyProjection == value)
                {
                    return;
                }

                _applyProjection = value;
                RaisePropertyChanged(nameof(ApplyProjection));
            }
        }

        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }

            set
            {
                // DateTime.Equals compares ticks only, so the same instant with a different Kind
                // counts as unchanged.
                if (DateTime.Equals(_startDate, value))
                {
                    return;
                }

                Set(ref _startDate, value);
                // Each new start date resets the end to exactly seven days later at the same time
                // of day, discarding any end date set earlier. Set EndDate after StartDate to keep
                // a custom range.
                EndDate = StartDate.AddDays(7);
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }

            set
            {
                if (DateTime.Equals(_endDate, value))
                {
                    return;
                }

                Set(ref _endDate, value);
                RaisePropertyChanged("EndDate");
            }
        }

        public bool ReplaceExistingData
        {
            get
            {
                return _replaceExistingData;
            }

            set
            {
                if (_replaceExistingData == value)
                {
                    return;
                }

                _replaceExistingData = value;
                RaisePropertyChanged(nameof(ReplaceExistingData));
            }
        }

        /// <summary>
        /// The import validator is handed to the base before any property is set.
        /// </summary>
        public PTNetworkAddingArgs()
            : base(new PtNetworkAddArgsValidator())
        {
            // _startDate begins at DateTime.MinValue, so this always passes the equality check:
            // the start becomes today at midnight and the end becomes today plus seven days.
            StartDate = DateTime.Today;
        }
    }
}
