/*
 * Models an access-vehicle equipment record as a bindable object. Each value lives in a private
 * backing field behind a property whose setter writes the field and then raises a change
 * notification. Id and PTNetworkId are integers compared with ==. Every other property is a string
 * compared with the static string.Equals, which is ordinal, case-sensitive and treats two nulls as
 * equal. No setter validates, parses or links values, so measurements, the seven weekday entries,
 * the times and the day offset are stored exactly as given, in any order the caller chooses.
 */
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// There is no constructor logic, so every string starts as null and both integer keys start at
    /// 0 until set. OnPropertyChanged is not declared in this non-partial class, so it comes from
    /// the ObservableObject base.
    /// </summary>
    public class AccessVehicleEquipmentContract : ObservableObject
    {
        /// <summary>
        /// Integer record key. Assigning the value it already holds, including the default 0 on a
        /// fresh instance, raises nothing.
        /// </summary>
        private int _id;
        /// <summary>
        /// Backing fields for the string properties below start as null and are written only
        /// through their property setters in this class.
        /// </summary>
        private string _lowFloor;
        private string _hoist;
        private string _hoistOperatingRadius;
        private string _ramp;
        private string _rampBearingCapacity;
        private string _numberOfSteps;
        private string _boardingHeight;
        private string _gapToPlatform;
        private string _widthOfAccessArea;
        private string _heightOfAccessArea;
        private string _automaticDoors;
        private string _suitableFor;
        private string _assistanceNeeded;
        private string _assistedBoardingLocation;
        private string _guideDogsAllowed;
        private string _name;
        private string _monday;
        private string _tuesday;
        private string _wednesday;
        private string _thursday;
        private string _friday;
        private string _saturday;
        private string _sunday;
        private string _startTime;
        private string _endTime;
        private string _dayOffset;
        private int _pTNetworkId;

        public int Id
        {
            get { return _id; }
            set
            {
                // The early return keeps listeners quiet when the value is unchanged. Without it,
                // every assignment of an equal value would notify and could re-trigger dependent
                // updates.
                if (_id == value) return;
                _id = value;
                // The notification name comes from the same-named member of the instance returned
                // by UtilityHelper.GetComponentInstance(), not from a literal. Every setter here
                // follows this pattern and raises only after the field is written, so handlers
                // that read the property see the new value.
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Id);
            }
        }

        public string LowFloor
        {
            get { return _lowFloor; }
            set
            {
                // The comparison is ordinal: changing "Yes" to "yes" notifies. Changing null to an
                // empty string also notifies, because the two are unequal, while null to null
                // returns early.
                if (string.Equals(_lowFloor, value)) return;
                _lowFloor = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LowFloor);
            }
        }

        public string Hoist
        {
            get { return _hoist; }
            set
            {
                if (string.Equals(_hoist, value)) return;
                _hoist = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Hoist);
            }
        }

        public string HoistOperatingRadius
        {
            get { return _hoistOperatingRadius; }
            set
            {
                // Measurement-like values such as this radius are kept as text, so "2" and "2.0"
                // are different values and switching between them raises a notification. No unit
                // or number check is made.
                if (string.Equals(_hoistOperatingRadius, value)) return;
                _hoistOperatingRadius = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().HoistOperatingRadius);
            }
        }

        public string Ramp
        {
            get { return _ramp; }
            set
            {
                if (string.Equals(_ramp, value)) return;
                _ramp = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Ramp);
            }
        }

        public string RampBearingCapacity
        {
            get { return _rampBearingCapacity; }
            set
            {
                if (string.Equals(_rampBearingCapacity, value)) return;
                _rampBearingCapacity = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().RampBearingCapacity);
            }
        }

        /// <summary>
        /// A count is also held as a string. Any text, including one that cannot be parsed as a
        /// number, is stored unchanged, and callers that need arithmetic must parse it themselves.
        /// </summary>
        public string NumberOfSteps
        {
            get { return _numberOfSteps; }
            set
            {
                if (string.Equals(_numberOfSteps, value)) return;
                _numberOfSteps = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().NumberOfSteps);
            }
        }

        public string BoardingHeight
        {
            get { return _boardingHeight; }
            set
            {
                if (string.Equals(_boardingHeight, value)) return;
                _boardingHeight = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().BoardingHeight);
            }
        }

        public string GapToPlatform
        {
            get { return _gapToPlatform; }
            set
            {
                if (string.Equals(_gapToPlatform, value)) return;
                _gapToPlatform = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().GapToPlatform);
            }
        }

        public string WidthOfAccessArea
        {
            get { return _widthOfAccessArea; }
            set
            {
                if (string.Equals(_widthOfAccessArea, value)) return;
                _widthOfAccessArea = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().WidthOfAccessArea);
            }
        }

        public string HeightOfAccessArea
        {
            get { return _heightOfAccessArea; }
            set
            {
                if (string.Equals(_heightOfAccessArea, value)) return;
                _heightOfAccessArea = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().HeightOfAccessArea);
            }
        }

        public string AutomaticDoors
        {
            get { return _automaticDoors; }
            set
            {
                if (string.Equals(_automaticDoors, value)) return;
                _automaticDoors = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().AutomaticDoors);
            }
        }

        public string SuitableFor
        {
            get { return _suitableFor; }
            set
            {
                if (string.Equals(_suitableFor, value)) return;
                _suitableFor = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().SuitableFor);
            }
        }

        public string AssistanceNeeded
        {
            get { return _assistanceNeeded; }
            set
            {
                if (string.Equals(_assistanceNeeded, value)) return;
                _assistanceNeeded = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().AssistanceNeeded);
            }
        }

        public string AssistedBoardingLocation
        {
            get { return _assistedBoardingLocation; }
            set
            {
                if (string.Equals(_assistedBoardingLocation, value)) return;
                _assistedBoardingLocation = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().AssistedBoardingLocation);
            }
        }

        public string GuideDogsAllowed
        {
            get { return _guideDogsAllowed; }
            set
            {
                if (string.Equals(_guideDogsAllowed, value)) return;
                _guideDogsAllowed = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().GuideDogsAllowed);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value)) return;
                _name = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Name);
            }
        }

        /// <summary>
        /// Monday through Sunday are seven independent string fields. Setting one never touches
        /// another, so a weekly pattern is only consistent if the caller writes all seven.
        /// </summary>
        public string Monday
        {
            get { return _monday; }
            set
            {
                if (string.Equals(_monday, value)) return;
                _monday = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Monday);
            }
        }

        public string Tuesday
        {
            get { return _tuesday; }
            set
            {
                if (string.Equals(_tuesday, value)) return;
                _tuesday = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Tuesday);
            }
        }

        public string Wednesday
        {
            get { return _wednesday; }
            set
            {
                if (string.Equals(_wednesday, value)) return;
                _wednesday = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Wednesday);
            }
        }

        public string Thursday
        {
            get { return _thursday; }
            set
            {
                if (string.Equals(_thursday, value)) return;
                _thursday = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Thursday);
            }
        }

        public string Friday
        {
            get { return _friday; }
            set
            {
                if (string.Equals(_friday, value)) return;
                _friday = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Friday);
            }
        }

        public string Saturday
        {
            get { return _saturday; }
            set
            {
                if (string.Equals(_saturday, value)) return;
                _saturday = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Saturday);
            }
        }

        public string Sunday
        {
            get { return _sunday; }
            set
            {
                if (string.Equals(_sunday, value)) return;
                _sunday = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Sunday);
            }
        }

        /// <summary>
        /// StartTime and EndTime are free text with no parsing. The class keeps no relation between
        /// them or with DayOffset, so any combination can be stored.
        /// </summary>
        public string StartTime
        {
            get { return _startTime; }
            set
            {
                if (string.Equals(_startTime, value)) return;
                _startTime = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().StartTime);
            }
        }

        public string EndTime
        {
            get { return _endTime; }
            set
            {
                if (string.Equals(_endTime, value)) return;
                _endTime = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().EndTime);
            }
        }

        public string DayOffset
        {
            get { return _dayOffset; }
            set
            {
                // DayOffset is compared ordinally like the other strings, so "1" and "+1" count as
                // different values and switching between them notifies.
                if (string.Equals(_dayOffset, value)) return;
                _dayOffset = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().DayOffset);
            }
        }

        /// <summary>
        /// Integer network key. Like Id, it defaults to 0 and notifies only when the new integer
        /// differs from the stored one.
        /// </summary>
        public int PTNetworkId
        {
            get { return _pTNetworkId; }
            set
            {
                if (_pTNetworkId == value) return;
                _pTNetworkId = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().PTNetworkId);
            }
        }
    }
}
