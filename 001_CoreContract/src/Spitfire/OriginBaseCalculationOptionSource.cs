/*
 * Options for an origin-based accessibility calculation, kept as observable properties that notify
 * only on real changes. Choosing an access mode through AccessibilityType drives the rest. It
 * refreshes the derived routing flags, forces average impedance for walking, cycling and public
 * transport with road, and resets the extent buffer from application settings or a per-mode
 * default. The mode-taking constructor seeds working defaults, while the parameterless one leaves
 * every field at its type default.
 */
using System;
using Core.Common.Enumerations;
using GalaSoft.MvvmLight;
using Spitfire.Contract;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public abstract class OriginBaseCalculationOptionSource : BaseCalculationOptionSource
    {
        /// <summary>
        /// Backing field for the overridden AccessibilityType. The routing flags below read it
        /// through the property and have no fields of their own.
        /// </summary>
        private AccessibilityType _accessibilityType;
        private bool              _applyExtentBuffer;
        private CalculationType   _calculationType;
        private string            _description;
        private int               _distanceCatchment;
        private double            _extentBuffer;
        private bool              _hasDistanceCatchment;
        private bool              _hasRoadNetwork;
        private bool              _hasTimeCatchment;
        private int               _ignoreValue;
        private double            _maxODCrowFliesDistance;
        /// <summary>
        /// Unsigned, so negative distances cannot be held here; ResultHeaderContract stores a
        /// property of the same name as int.
        /// </summary>
        private uint              _maxExternalConnectionDistance;
        private string            _name;
        private int               _originCount;
        private string            _originExtent;
        private int               _originHeaderId;
        private bool              _returnAccessibleResultOnly;
        private int               _roadNetworkId;
        private uint              _stopFrequencyPerHour;
        private int               _timeCatchment;
        private double            _walkSpeedWhenNotOnNetwork;
        private double            _walkVarianceWhenNotOnNetwork;
        private bool              _destinationsContainHansenWeighting;

        /// <summary>
        /// Leaves all fields at their type defaults: zero numbers, false flags, null strings and
        /// zero-valued enums.
        /// </summary>
        protected OriginBaseCalculationOptionSource()
        {
        }

        /// <summary>
        /// Values go through the property setters, so each one that differs from its default raises
        /// a notification; ApplyExtentBuffer = false matches the default and raises none.
        /// AccessibilityType is not set here, so ExtentBuffer keeps 5 until the mode changes.
        /// </summary>
        protected OriginBaseCalculationOptionSource(CalculationMode mode)
        {
            WalkSpeedWhenNotOnNetwork    = 4.8;
            WalkVarianceWhenNotOnNetwork = 1.2;
            Name                         = "Result 1";
            MaxODCrowFliesDistance       = 100d;
            ApplyExtentBuffer            = false;
            ExtentBuffer                 = 5d;
            TimeCatchment                = 60;
            DistanceCatchment            = 600;
            // The class applies no check that catchments or IgnoreValue are positive; these are
            // just starting numbers.
            IgnoreValue                  = 10000000;
            CalculationMode              = mode;
        }

        #region Properties

        /// <summary>
        /// Every setter here shares one pattern: return early when equal, store, then notify.
        /// String checks use ==, which is ordinal and case-sensitive.
        /// </summary>
        public bool             ApplyExtentBuffer                  { get { return _applyExtentBuffer;                  } set { if (_applyExtentBuffer                  == value) return; _applyExtentBuffer                  = value; NotifyPropertyChanged(() => ApplyExtentBuffer); } }
        public CalculationType  CalculationType                    { get { return _calculationType;                    } set { if (_calculationType                    == value) return; _calculationType                    = value; NotifyPropertyChanged(() => CalculationType); } }
        public string           Description                        { get { return _description;                        } set { if (_description                       == value) return; _description                       = value; NotifyPropertyChanged(() => Description); } }
        public int              DistanceCatchment                  { get { return _distanceCatchment;                  } set { if (_distanceCatchment                 == value) return; _distanceCatchment                 = value; NotifyPropertyChanged(() => DistanceCatchment); } }
        public double           ExtentBuffer                       { get { return _extentBuffer;                       } set { if (_extentBuffer                      == value) return; _extentBuffer                      = value; NotifyPropertyChanged(() => ExtentBuffer); } }
        public bool             HasDistanceCatchment               { get { return _hasDistanceCatchment;               } set { if (_hasDistanceCatchment              == value) return; _hasDistanceCatchment              = value; NotifyPropertyChanged(() => HasDistanceCatchment); } }
        public bool             HasRoadNetwork                     { get { return _hasRoadNetwork;                     } set { if (_hasRoadNetwork                    == value) return; _hasRoadNetwork                    = value; NotifyPropertyChanged(() => HasRoadNetwork);} }
        public bool             HasTimeCatchment                   { get { return _hasTimeCatchment;                   } set { if (_hasTimeCatchment                  == value) return; _hasTimeCatchment                  = value; NotifyPropertyChanged(() => HasTimeCatchment); } }
        public int              IgnoreValue                        { get { return _ignoreValue;                        } set { if (_ignoreValue                       == value) return; _ignoreValue                       = value; NotifyPropertyChanged(() => IgnoreValue); } }
        /// <summary>
        /// A double here, defaulting to 100 from the constructor; nothing in this class bounds it.
        /// </summary>
        public double           MaxODCrowFliesDistance             { get { return _maxODCrowFliesDistance;             } set { if (_maxODCrowFliesDistance            == value) return; _maxODCrowFliesDistance            = value; NotifyPropertyChanged(() => MaxODCrowFliesDistance); } }
        public uint             MaxExternalConnectionDistance      { get { return _maxExternalConnectionDistance;      } set { if (_maxExternalConnectionDistance     == value) return; _maxExternalConnectionDistance     = value; NotifyPropertyChanged(() => MaxExternalConnectionDistance); } }
        public string           Name                               { get { return _name;                               } set { if (_name                              == value) return; _name                              = value; NotifyPropertyChanged(() => Name); } }
        public int              OriginCount                        { get { return _originCount;                        } set { if (_originCount                       == value) return; _originCount                       = value; NotifyPropertyChanged(() => OriginCount); } }
        public string           OriginExtent                       { get { return _originExtent;                       } set { if (_originExtent                      == value) return; _originExtent                      = value; NotifyPropertyChanged(() => OriginExtent);} }
        public int              OriginHeaderId                     { get { return _originHeaderId;                     } set { if (_originHeaderId                    == value) return; _originHeaderId                    = value; NotifyPropertyChanged(() => OriginHeaderId); } }
        public bool             ReturnAccessibleResultOnly         { get { return _returnAccessibleResultOnly;         } set { if (_returnAccessibleResultOnly        == value) return; _returnAccessibleResultOnly        = value; NotifyPropertyChanged(() => ReturnAccessibleResultOnly); } }
        public int              RoadNetworkId                      { get { return _roadNetworkId;                      } set { if (_roadNetworkId                     == value) return; _roadNetworkId                     = value; NotifyPropertyChanged(() => RoadNetworkId); } }
        /// <summary>
        /// Unsigned like MaxExternalConnectionDistance. Neither is seeded by the constructor, so
        /// both start at 0.
        /// </summary>
        public uint             StopFrequencyPerHour               { get { return _stopFrequencyPerHour;               } set { if (_stopFrequencyPerHour              == value) return; _stopFrequencyPerHour              = value; NotifyPropertyChanged(() => StopFrequencyPerHour); } }
        public int              TimeCatchment                      { get { return _timeCatchment;                      } set { if (_timeCatchment                     == value) return; _timeCatchment                     = value; NotifyPropertyChanged(() => TimeCatchment); } }
        /// <summary>
        /// Also notifies the derived metres-per-second property, which has no setter and would
        /// otherwise stay stale in bindings.
        /// </summary>
        public double           WalkSpeedWhenNotOnNetwork          { get { return _walkSpeedWhenNotOnNetwork;          } set { if (_walkSpeedWhenNotOnNetwork         == value) return; _walkSpeedWhenNotOnNetwork         = value; NotifyPropertyChanged(() => WalkSpeedWhenNotOnNetworkByMeterPerSec); NotifyPropertyChanged(() => WalkSpeedWhenNotOnNetwork); } }
        public double           WalkVarianceWhenNotOnNetwork       { get { return _walkVarianceWhenNotOnNetwork;       } set { if (_walkVarianceWhenNotOnNetwork       == value) return; _walkVarianceWhenNotOnNetwork      = value; NotifyPropertyChanged(() => WalkVarianceWhenNotOnNetwork); } }

        public override AccessibilityType AccessibilityType
        {
            get { return _accessibilityType; }
            set
            {
                if (value == _accessibilityType) return;
                _accessibilityType = value;

                // The derived flags are notified before the mode's side effects run. ExtentBuffer
                // is announced here while it still holds its old value, and again by its own
                // setter below if the value changes.
                NotifyPropertyChanged(() => IsWalkBaseRouting);
                NotifyPropertyChanged(() => IsRoadRouting);
                NotifyPropertyChanged(() => UseRoadNetwork);
                NotifyPropertyChanged(() => IsPTRouting);
                NotifyPropertyChanged(() => ExtentBuffer);
                NotifyPropertyChanged(() => AccessibilityType);

                // These three modes always switch CalculationType to AverageImpedance. Other modes
                // keep the CalculationType they already had.
                if (_accessibilityType == AccessibilityType.WalkingRoad ||
                    _accessibilityType == AccessibilityType.Cycling ||
                    _accessibilityType == AccessibilityType.PublicTransportWithRoad)
                {
                    CalculationType = CalculationType.AverageImpedance;
                }

                // Application settings win when their ApplyExtentBuffer is true, and their
                // ExtentBuffer must then hold a value or .Value throws InvalidOperationException.
                // Otherwise WalkingRoad gives 1, Cycling 2 and every other mode 5. For example,
                // switching to Cycling with the setting off sets ExtentBuffer to 2.
                ExtentBuffer = ApplicationLifeTimeService.CurrentSettings.ODCalculationSettings.ApplyExtentBuffer
                                   ? ApplicationLifeTimeService.CurrentSettings.ODCalculationSettings.ExtentBuffer.Value
                                   : _accessibilityType == AccessibilityType.WalkingRoad ? 1
                                   : _accessibilityType == AccessibilityType.Cycling ? 2 : 5;
            }
        }

        /// <summary>
        /// PublicTransportWithRoad makes both IsPTRouting and UseRoadNetwork true, so the two flags
        /// are not exclusive.
        /// </summary>
        public bool IsPTRouting
        {
            get { return AccessibilityType == AccessibilityType.PublicTransport || AccessibilityType == AccessibilityType.PublicTransportWithRoad; }
        }

        /// <summary>
        /// True for WalkingRoad, Cycling and Driving.
        /// </summary>
        public bool IsRoadRouting
        {
            get { return IsWalkBaseRouting || AccessibilityType == AccessibilityType.Driving; }
        }

        public bool IsWalkBaseRouting
        {
            get { return AccessibilityType == AccessibilityType.WalkingRoad || AccessibilityType == AccessibilityType.Cycling; }
        }

        /// <summary>
        /// Widens IsRoadRouting with PublicTransportWithRoad; PublicTransport on its own leaves it
        /// false.
        /// </summary>
        public bool UseRoadNetwork
        {
            get { return IsRoadRouting || AccessibilityType == AccessibilityType.PublicTransportWithRoad; }
        }

        /// <summary>
        /// Recomputed on every read by dividing the km/h value by a coefficient from application
        /// settings. A change to that setting raises no notification here.
        /// </summary>
        public double WalkSpeedWhenNotOnNetworkByMeterPerSec
        {
            get
            {
                return WalkSpeedWhenNotOnNetwork / Contract.Properties.Settings.Default.ConvertKMHtoMSCoefficient; ;
            }
        }

        /// <summary>
        /// Neither constructor sets this flag, so it starts false.
        /// </summary>
        public bool DestinationsContainHansenWeighting
        {
            get { return _destinationsContainHansenWeighting; }
            set
            {
                if (_destinationsContainHansenWeighting == value)
                {
                    return;
                }
                _destinationsContainHansenWeighting = value;
                NotifyPropertyChanged(() => DestinationsContainHansenWeighting);
            }
        }

        #endregion
    }
}
