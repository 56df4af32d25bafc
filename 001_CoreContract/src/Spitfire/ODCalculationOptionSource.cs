/*
 * Holds the options for an origin–destination matrix calculation as properties that raise change
 * notifications, so a bound view stays in step with them. The settings constructor first applies
 * fixed defaults. It then copies values from an ODCalculationSettings object, works out the extent
 * buffer, and builds the car speed columns with labels from the current application settings,
 * selecting the first. Derived read-only properties (ODPairsCount, SelectedDRTServices,
 * CanSelectCarSpeedColumn) have no backing field, so the setters of their inputs also raise
 * notifications for them. Initiate appends the network's non-suspended DRT services to
 * DRTServices, which only the settings constructor creates.
 */
using PointMap.Extensions;
using PointMap.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using GARLELIO.Services.Data.Entities;
using Core.Common.Enumerations;
using Spitfire.Contract;
using DataAnnotationsExtensions;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class ODCalculationOptionSource : OriginBaseCalculationOptionSource
    {
        /// <summary>
        /// Backing value for InterchangePenalty, whose setter raises incoming values below 1 to 1.
        /// </summary>
        private uint _interchangePenalty;
        /// <summary>
        /// Backing value for SelectedSpeedColumn; the getter may overwrite it depending on
        /// AccessibilityType.
        /// </summary>
        private Pair<SpeedColumn, string> _selectedSpeedColumn;
        /// <summary>
        /// Backing value for MaxNumberOfInterchanges, kept in the range 0 to 10 by its setter.
        /// </summary>
        int _maxNumberOfInterchanges;

        /// <summary>
        /// Sets only the calculation mode; unlike the settings constructor it creates neither
        /// DRTServices nor SpeedColumns and copies no settings.
        /// </summary>
        public ODCalculationOptionSource() : base(CalculationMode.ODMatrixOnly)
        {
        }

        public ODCalculationOptionSource(ODCalculationSettings odCalculationSettings) : base(CalculationMode.ODMatrixOnly)
        {
            // Fixed defaults that the settings object does not supply; Direction is always
            // ManyToMany in this constructor.
            HasStopFrequency = false;
            DRTServices = new ObservableCollection<SelectionItem<DRTServiceContract>>();
            AccessibilityType = AccessibilityType.General;
            CalculationType = CalculationType.ArrivalTimeCalculation;
            Direction = CalculationDirection.ManyToMany;  //as of now never use One to Many
            UseRoadNetworkForInternalInterchange = true;
            // HasTimeCatchment, IsNumberOfDestinationPerOriginLimited and HasStopClustering are
            // assigned again from the settings further down, so the settings' values are the ones
            // kept; NormalizeRoads stays false.
            HasTimeCatchment = false;
            IsNumberOfDestinationPerOriginLimited = false;
            HasStopClustering = false;
            NormalizeRoads = false;

            // Each setting read through .Value below must hold a value for construction to
            // complete.
            WorkingPeriodWeekDay = odCalculationSettings.WorkingPeriodWeekDay;
            WorkingPeriodDepartureTime = odCalculationSettings.WorkingPeriodDepartureTime.Value;
            WorkingPeriodArrivalTime = odCalculationSettings.WorkingPeriodArrivalTime.Value;
            WalkSpeedWhenNotOnNetwork = odCalculationSettings.WalkSpeedWhenNotOnNetwork.Value;
            WalkVarianceWhenNotOnNetwork = odCalculationSettings.WalkVarianceWhenNotOnNetwork.Value;
            MaxODCrowFliesDistance = odCalculationSettings.MaxODCrowFliesDistance.Value;

            // Assigned through the property setter, so the floor of 1 on InterchangePenalty
            // applies to the configured value.
            InterchangePenalty = odCalculationSettings.InterchangePenalty.Value;
            StopHoppingPenalty = odCalculationSettings.StopHoppingPenalty.Value;
            MaxInternalConnectionDistance = odCalculationSettings.MaxInternalConnectionDistance.Value;
            MaxExternalConnectionDistance = odCalculationSettings.MaxExternalConnectionDistance.Value;
            StopFrequencyPerHour = odCalculationSettings.StopFrequencyPerHour.Value;

            MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad = odCalculationSettings.MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad.Value;
            MaxNumberOfFirstStops = odCalculationSettings.MaxNumberOfFirstStops.Value;
            MaxNumberOfODPairsOnPathReport = odCalculationSettings.MaxNumberOfODPairsOnPathReport.Value;
            // The settings' MaxConcurrentProcess feeds the property spelled MaxConcurrentProccess.
            MaxConcurrentProccess = odCalculationSettings.MaxConcurrentProcess.Value;
            TimeCatchment = odCalculationSettings.TimeCatchment.Value;
            ReturnAccessibleResultOnly = odCalculationSettings.ReturnAccessibleResultOnly;
            MaxNumberOfDestinationPerOrigin = odCalculationSettings.MaxNumberOfDestinationPerOrigin.Value;

            // With ApplyExtentBuffer set, the configured buffer is used; otherwise the buffer
            // follows AccessibilityType: 1 for walk, 2 for cycle, 5 for anything else.
            // AccessibilityType was set to General above, so with ApplyExtentBuffer false this
            // resolves to 5.
            ExtentBuffer = odCalculationSettings.ApplyExtentBuffer ? odCalculationSettings.ExtentBuffer.Value : AccessibilityType == AccessibilityType.AccessToOpportunitiesByWalk ? 1 : AccessibilityType == AccessibilityType.AccessToOpportunitiesByCycle ? 2 : 5;
            StopClusteringAccuracy = odCalculationSettings.StopClusteringAccuracy.Value;

            ApplyExtentBuffer = odCalculationSettings.ApplyExtentBuffer;
            IsNumberOfDestinationPerOriginLimited = odCalculationSettings.IsNumberOfDestinationPerOriginLimited;
            HasStopClustering = odCalculationSettings.HasStopClustering;
            HasTimeCatchment = odCalculationSettings.HasTimeCatchment;

            ApplyMaxNumberOfFirstStops = odCalculationSettings.ApplyMaxNumberOfFirstStops;

            ApplyMaxNumberOfInterchanges = odCalculationSettings.ApplyMaxNumberOfInterchanges;
            // The setter clamps to 0..10, so a configured 15 is stored as 10 and -1 as 0.
            MaxNumberOfInterchanges = odCalculationSettings.MaxNumberOfInterchanges.Value;

            // Assigned through the setter, which also raises notifications for SelectedSpeedColumn
            // and CanSelectCarSpeedColumn.
            SpeedColumns = new List<Pair<SpeedColumn, string>>();

            // Distinct drops the duplicate values that enum aliases would produce from GetValues.
            // Only Car and CarClass3 to CarClass7 get an entry, added in enum value order; any
            // other member, such as Walk or Cycle, is left out of the list.
            foreach (SpeedColumn speedColumn in Enum.GetValues(typeof(SpeedColumn)).Cast<SpeedColumn>().Distinct())
            {
                // Labels are offset from the class numbers: Car takes CarSpeedLabel, CarClass3
                // takes CarSpeedLabel2, and so on up to CarClass7, which takes CarSpeedLabel6.
                switch (speedColumn)
                {
                    case SpeedColumn.Car:
                        SpeedColumns.Add(new Pair<SpeedColumn, string>(speedColumn, ApplicationLifeTimeService.CurrentSettings.RoadEditingSettings.CarSpeedLabel));
                        break;
                    case SpeedColumn.CarClass3:
                        SpeedColumns.Add(new Pair<SpeedColumn, string>(speedColumn, ApplicationLifeTimeService.CurrentSettings.RoadEditingSettings.CarSpeedLabel2));
                        break;
                    case SpeedColumn.CarClass4:
                        SpeedColumns.Add(new Pair<SpeedColumn, string>(speedColumn, ApplicationLifeTimeService.CurrentSettings.RoadEditingSettings.CarSpeedLabel3));
                        break;
                    case SpeedColumn.CarClass5:
                        SpeedColumns.Add(new Pair<SpeedColumn, string>(speedColumn, ApplicationLifeTimeService.CurrentSettings.RoadEditingSettings.CarSpeedLabel4));
                        break;
                    case SpeedColumn.CarClass6:
                        SpeedColumns.Add(new Pair<SpeedColumn, string>(speedColumn, ApplicationLifeTimeService.CurrentSettings.RoadEditingSettings.CarSpeedLabel5));
                        break;
                    case SpeedColumn.CarClass7:
                        SpeedColumns.Add(new Pair<SpeedColumn, string>(speedColumn, ApplicationLifeTimeService.CurrentSettings.RoadEditingSettings.CarSpeedLabel6));
                        break;
                }
            }

            // First throws if no member matched, so the enum must contain at least one of the
            // listed car columns; the starting selection is whichever matched member has the
            // lowest enum value.
            SelectedSpeedColumn = SpeedColumns.First();
        }

        private bool _applyMaxNumberOfFirstStops;

        public bool ApplyMaxNumberOfFirstStops
        {
            get { return _applyMaxNumberOfFirstStops; }
            set
            {
                // The equality guard keeps an unchanged value from raising PropertyChanged; the
                // other simple setters in this class follow the same pattern.
                if (_applyMaxNumberOfFirstStops == value)
                    return;
                _applyMaxNumberOfFirstStops = value;
                OnPropertyChanged(() => ApplyMaxNumberOfFirstStops);
            }
        }

        private bool _applyMaxNumberOfInterchanges;
        public bool ApplyMaxNumberOfInterchanges
        {
            get { return _applyMaxNumberOfInterchanges; }
            set
            {
                if (_applyMaxNumberOfInterchanges == value)
                    return;
                _applyMaxNumberOfInterchanges = value;
                OnPropertyChanged(() => ApplyMaxNumberOfInterchanges);
            }
        }

        private CsvResultFormat _csvResultFormat;
        public CsvResultFormat CsvResultFormat
        {
            get { return _csvResultFormat; }
            set
            {
                if (_csvResultFormat == value)
                    return;
                _csvResultFormat = value;
                OnPropertyChanged(() => CsvResultFormat);
            }
        }

        private int _destinationCount;

        public int DestinationCount
        {
            get { return _destinationCount; }
            set
            {
                if (_destinationCount == value)
                    return;
                _destinationCount = value;
                // ODPairsCount is computed from this value, so its notification is raised as well.
                OnPropertyChanged(() => ODPairsCount);
                OnPropertyChanged(() => DestinationCount);
            }
        }

        private string _destinationExtent;

        public string DestinationExtent
        {
            get { return _destinationExtent; }
            set
            {
                // The comparison is ordinal, so strings that differ only in case count as a change
                // and notify.
                if (string.Equals(_destinationExtent, value, StringComparison.Ordinal))
                    return;
                _destinationExtent = value;
                OnPropertyChanged(() => DestinationExtent);
            }
        }

        private int _destinationHeaderId;

        public int DestinationHeaderId
        {
            get { return _destinationHeaderId; }
            set
            {
                if (_destinationHeaderId == value)
                    return;
                _destinationHeaderId = value;
                OnPropertyChanged(() => DestinationHeaderId);
            }
        }

        private CalculationDirection _direction;
        public CalculationDirection Direction
        {
            get { return _direction; }
            set
            {
                if (_direction == value)
                    return;
                _direction = value;
                OnPropertyChanged(() => Direction);
            }
        }

        private ObservableCollection<SelectionItem<DRTServiceContract>> _drtServices;
        public ObservableCollection<SelectionItem<DRTServiceContract>> DRTServices
        {
            get { return _drtServices; }
            set
            {
                // ObservableCollection does not override Equals, so this compares references.
                // Assigning a different instance always notifies, while adding or removing items
                // is reported only through the collection's own events. SelectedDRTServices is
                // notified because it is built from this collection.
                if (Equals(DRTServices, value))
                    return;
                _drtServices = value;
                OnPropertyChanged(() => SelectedDRTServices);
                OnPropertyChanged(() => DRTServices);
            }
        }

        private bool _enhancedOutput;
        public bool EnhancedOutput
        {
            get { return _enhancedOutput; }
            set
            {
                if (_enhancedOutput == value)
                    return;
                _enhancedOutput = value;
                OnPropertyChanged(() => EnhancedOutput);
            }
        }

        private bool _hasStopClustering;
        public bool HasStopClustering
        {
            get { return _hasStopClustering; }
            set
            {
                if (_hasStopClustering == value)
                    return;
                _hasStopClustering = value;
                OnPropertyChanged(() => HasStopClustering);
            }
        }

        private bool _hasStopFrequency;
        public bool HasStopFrequency
        {
            get { return _hasStopFrequency; }
            set
            {
                if (_hasStopFrequency == value)
                    return;
                _hasStopFrequency = value;
                OnPropertyChanged(() => HasStopFrequency);
            }
        }

        private bool _isNumberOfDestinationPerOriginLimited;
        public bool IsNumberOfDestinationPerOriginLimited
        {
            get { return _isNumberOfDestinationPerOriginLimited; }
            set
            {
                if (_isNumberOfDestinationPerOriginLimited == value)
                    return;
                _isNumberOfDestinationPerOriginLimited = value;
                OnPropertyChanged(() => IsNumberOfDestinationPerOriginLimited);
            }
        }

        private int _maxConcurrentProccess;
        public int MaxConcurrentProccess
        {
            get { return _maxConcurrentProccess; }
            set
            {
                if (_maxConcurrentProccess == value)
                    return;
                _maxConcurrentProccess = value;
                OnPropertyChanged(() => MaxConcurrentProccess);
            }
        }

        private int _maxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad;
        public int MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad
        {
            get { return _maxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad; }
            set
            {
                if (_maxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad == value)
                    return;
                _maxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad = value;
                OnPropertyChanged(() => MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad);
            }
        }

        private uint _maxInternalConnectionDistance;
        public uint MaxInternalConnectionDistance
        {
            get { return _maxInternalConnectionDistance; }
            set
            {
                if (_maxInternalConnectionDistance == value)
                    return;
                _maxInternalConnectionDistance = value;
                OnPropertyChanged(() => MaxInternalConnectionDistance);
            }
        }

        private int _maxNumberOfDestinationPerOrigin;
        public int MaxNumberOfDestinationPerOrigin
        {
            get { return _maxNumberOfDestinationPerOrigin; }
            set
            {
                if (_maxNumberOfDestinationPerOrigin == value)
                    return;
                _maxNumberOfDestinationPerOrigin = value;
                OnPropertyChanged(() => MaxNumberOfDestinationPerOrigin);
            }
        }

        private int _maxNumberOfFirstStops;

        public int MaxNumberOfFirstStops
        {
            get { return _maxNumberOfFirstStops; }
            set
            {
                if (_maxNumberOfFirstStops == value)
                    return;
                _maxNumberOfFirstStops = value;
                OnPropertyChanged(() => MaxNumberOfFirstStops);
            }
        }

        public int MaxNumberOfInterchanges
        {
            get { return _maxNumberOfInterchanges; }
            set
            {
                // The guard compares the incoming value before clamping, so assigning 12 while 10
                // is stored still raises a notification.
                if (_maxNumberOfInterchanges == value)
                    return;
                // Out-of-range values are clamped rather than rejected: -3 is stored as 0 and 12
                // as 10.
                if (value < 0)
                {
                    _maxNumberOfInterchanges = 0;
                    OnPropertyChanged(() => MaxNumberOfInterchanges);
                }
                else if (value > 10)
                {
                    _maxNumberOfInterchanges = 10;
                    OnPropertyChanged(() => MaxNumberOfInterchanges);
                }
                else
                {
                    _maxNumberOfInterchanges = value;
                    OnPropertyChanged(() => MaxNumberOfInterchanges);
                }
            }
        }

        private int _maxNumberOfODPairsOnPathReport;
        public int MaxNumberOfODPairsOnPathReport
        {
            get { return _maxNumberOfODPairsOnPathReport; }
            set
            {
                if (_maxNumberOfODPairsOnPathReport == value)
                    return;
                _maxNumberOfODPairsOnPathReport = value;
                OnPropertyChanged(() => MaxNumberOfODPairsOnPathReport);
            }
        }

        private bool _normalizeRoads;
        public bool NormalizeRoads
        {
            get { return _normalizeRoads; }
            set
            {
                if (_normalizeRoads == value)
                    return;
                _normalizeRoads = value;
                OnPropertyChanged(() => NormalizeRoads);
            }
        }

        private string _odPathFolder;
        public string ODPathFolder
        {
            get { return _odPathFolder; }
            set
            {
                if (string.Equals(_odPathFolder, value, StringComparison.Ordinal))
                    return;
                _odPathFolder = value;
                OnPropertyChanged(() => ODPathFolder);
            }
        }

        private bool _saveODPathReport;
        public bool SaveODPathReport
        {
            get { return _saveODPathReport; }
            set
            {
                if (_saveODPathReport == value)
                    return;
                _saveODPathReport = value;
                OnPropertyChanged(() => SaveODPathReport);
            }
        }

        private bool _includeWalkOnlyInPathReport;
        public bool IncludeWalkOnlyInPathReport
        {
            get { return _includeWalkOnlyInPathReport; }
            set
            {
                if (_includeWalkOnlyInPathReport == value)
                    return;
                _includeWalkOnlyInPathReport = value;
                OnPropertyChanged(() => IncludeWalkOnlyInPathReport);
            }
        }

        private bool _saveAsCsvOnly;
        public bool SaveAsCSVOnly
        {
            get { return _saveAsCsvOnly; }
            set
            {
                if (_saveAsCsvOnly == value)
                    return;
                _saveAsCsvOnly = value;
                OnPropertyChanged(() => SaveAsCSVOnly);
            }
        }

        private string _saveAsCsvPath;
        public string SaveAsCSVPath
        {
            get { return _saveAsCsvPath; }
            set
            {
                if (string.Equals(_saveAsCsvPath, value, StringComparison.Ordinal))
                    return;
                _saveAsCsvPath = value;
                OnPropertyChanged(() => SaveAsCSVPath);
            }
        }

        private List<Pair<SpeedColumn, string>> _speedColumns;
        public List<Pair<SpeedColumn, string>> SpeedColumns
        {
            get { return _speedColumns; }
            set
            {
                // Reference comparison, as for DRTServices. SelectedSpeedColumn and
                // CanSelectCarSpeedColumn are notified because both read from this list.
                if (Equals(SpeedColumns, value))
                    return;
                _speedColumns = value;
                OnPropertyChanged(() => SelectedSpeedColumn);
                OnPropertyChanged(() => CanSelectCarSpeedColumn);
                OnPropertyChanged(() => SpeedColumns);
            }
        }

        private int _stopClusteringAccuracy;
        public int StopClusteringAccuracy
        {
            get { return _stopClusteringAccuracy; }
            set
            {
                if (_stopClusteringAccuracy == value)
                    return;
                _stopClusteringAccuracy = value;
                OnPropertyChanged(() => StopClusteringAccuracy);
            }
        }

        private bool _useODMatching;
        public bool UseODMatching

        {
            get { return _useODMatching; }
            set
            {
                if (_useODMatching == value)
                    return;
                _useODMatching = value;
                // UseODMatching switches how ODPairsCount is computed, so that notification is
                // raised too.
                OnPropertyChanged(() => ODPairsCount);
                OnPropertyChanged(() => UseODMatching);
            }
        }

        private bool _canUseODMatching;
        public bool CanUseODMatching
        {
            get { return _canUseODMatching; }
            set
            {
                if (_canUseODMatching == value)
                    return;
                _canUseODMatching = value;
                OnPropertyChanged(() => CanUseODMatching);
            }
        }

        private bool _useRoadNetworkForInternalInterchange;
        public bool UseRoadNetworkForInternalInterchange
        {
            get { return _useRoadNetworkForInternalInterchange; }
            set
            {
                if (_useRoadNetworkForInternalInterchange == value)
                    return;
                _useRoadNetworkForInternalInterchange = value;
                OnPropertyChanged(() => UseRoadNetworkForInternalInterchange);
            }
        }

        public bool CanSelectCarSpeedColumn
        {
            // True only when road routing is on (IsRoadRouting comes from the base) and the
            // effective selection is neither Walk nor Cycle. It reads through the
            // SelectedSpeedColumn getter, so it sees any override forced by AccessibilityType.
            get { return IsRoadRouting && SelectedSpeedColumn.Key != SpeedColumn.Walk && SelectedSpeedColumn.Key != SpeedColumn.Cycle; }
        }

        public long ODPairsCount
        {
            // With OD matching the count equals DestinationCount; otherwise it is the full cross
            // product of origins and destinations. Example: 40 origins and 25 destinations give
            // 1000 pairs, or 25 with matching on.
            get { return UseODMatching ? DestinationCount : OriginCount * DestinationCount; }
        }

        public string SelectedDRTServices
        {
            // Joins the services of the selected items with ", ", each rendered through its
            // ToString; the result is an empty string when nothing is selected.
            get { return string.Join(@", ", DRTServices.Where(t => t.IsSelected).Select(t => t.Item)); }
        }

        public uint InterchangePenalty
        {
            get { return _interchangePenalty; }
            set
            {
                if (_interchangePenalty == value)
                    return;
                // Values below 1, which for this unsigned type means only 0, are raised to 1; the
                // guard above compares the incoming value before this floor is applied.
                _interchangePenalty = value >= 1 ? value : 1; ;
                OnPropertyChanged(() => InterchangePenalty);
            }
        }

        public Pair<SpeedColumn, string> SelectedSpeedColumn
        {
            // The getter enforces the accessibility mode. Cycle and walk accessibility replace the
            // stored pair with a fixed Cycle or Walk pair, and BBS accessibility swaps a stored
            // Walk or Cycle pair for the Car entry of SpeedColumns. Any replacement is written to
            // the backing field without raising a notification, and for any other type the stored
            // pair is returned unchanged.
            get
            {
                if (AccessibilityType == AccessibilityType.AccessToOpportunitiesByCycle)
                {
                    _selectedSpeedColumn = new Pair<SpeedColumn, string>(SpeedColumn.Cycle, "Cycle");
                }
                if (AccessibilityType == AccessibilityType.AccessToOpportunitiesByWalk)
                {
                    _selectedSpeedColumn = new Pair<SpeedColumn, string>(SpeedColumn.Walk, "Walk");
                }
                if (AccessibilityType == AccessibilityType.AccessToOpportunitiesByBBS && _selectedSpeedColumn != null)
                {
                    if (_selectedSpeedColumn.Key == SpeedColumn.Walk ||
                        _selectedSpeedColumn.Key == SpeedColumn.Cycle)
                    {
                        // First throws if SpeedColumns has no Car entry; the constructor adds one
                        // whenever the enum contains Car.
                        _selectedSpeedColumn = SpeedColumns.First(s => s.Key == SpeedColumn.Car);
                    }
                }

                return _selectedSpeedColumn;
            }
            set
            {
                // Compares against the getter's effective value. Under cycle or walk accessibility
                // the stored value is replaced again on the next read, whatever is assigned here.
                if (Equals(SelectedSpeedColumn, value))
                    return;
                _selectedSpeedColumn = value;
                OnPropertyChanged(() => CanSelectCarSpeedColumn);
                OnPropertyChanged(() => SelectedSpeedColumn);
            }
        }

        private uint _stopHoppingPenalty;
        /// <summary>
        /// These attributes act only when data-annotation validation is run on the object; the
        /// setter itself stores 0 without complaint.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [DataAnnotationsExtensions.Min(1, ErrorMessage = "Must be greater than 1.")]
        public uint StopHoppingPenalty
        {
            get { return _stopHoppingPenalty; }
            set
            {
                if (_stopHoppingPenalty == value)
                    return;
                _stopHoppingPenalty = value;
                OnPropertyChanged(() => StopHoppingPenalty);
            }
        }

        public override void Initiate(int ptNetworkId)
        {
            // The base initiation runs first. The DRT services registered for the given network
            // are then looked up and cast to DRTServiceContract.
            base.Initiate(ptNetworkId);
            var searchDrtService = PTNetworkService.SearchService(new DRTServiceContract()
            {
                PTNetworkId = ptNetworkId
            }, ServiceType.Website).Cast<DRTServiceContract>();

            // Services flagged Suspend are skipped. Each remaining one is appended as a
            // SelectionItem to the existing collection, which is not cleared first.
            foreach (var drtServiceContract in searchDrtService.Where(s => !s.Suspend))
            {
                DRTServices.Add(new SelectionItem<DRTServiceContract>(drtServiceContract));
            }
        }

        protected override void VtSelectionChanged(object sender, EventArgs e)
        {
            base.VtSelectionChanged(sender, e);

            // After the base handling, stop frequency keeps its current value only while
            // IsBusOnlySelectedVehicleType is true; any other vehicle selection forces it off.
            HasStopFrequency = IsBusOnlySelectedVehicleType ? HasStopFrequency : false;
        }
    }
}
