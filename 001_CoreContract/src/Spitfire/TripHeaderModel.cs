/*
 * Holds one timetable trip as a bindable model. Each setter stores its value and raises
 * PropertyChanged only when the value really changes. The seven weekday flags are the single store
 * behind both the combined DayOfOperation flags and its letter string. CheckBackwardsTiming walks
 * TripTimes, clears and then sets the invalid flags on each stop time, and sets the trip-level
 * HasInvalidTime. CalculateTotalTripDistance reads the same list together with the weekday flags
 * to fill TotalTripDistance. Both methods need TripTimes to be set before they are called.
 * Equality rests on UniqueCode alone.
 */
using Core.Common.Enum;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Core.Contract.Spitfire;
using Basemap.IO.Contract.CIF.Lite;

namespace Core.Contract.Spitfire
{

    public class TripHeaderModel : IEquatable<TripHeaderModel>, INotifyPropertyChanged
    {
		public TripHeaderModel()
		{

		}

        private string _code;
        /// <summary>
        /// Every setter in this class follows the same pattern: it returns early when the new value
        /// equals the stored one, so PropertyChanged fires only on a real change. Strings compare
        /// ordinally, so a change in letter case alone still counts as a change.
        /// </summary>
        public string Code
        {
            get { return _code; }
            set
            {
                if (string.Equals(_code, value, StringComparison.Ordinal))
                    return;
                _code = value;
                OnPropertyChanged(ci.Code);
            }
        }

        private int _columnIndex;
        public int ColumnIndex
        {
            get { return _columnIndex; }
            set
            {
                if (_columnIndex == value)
                    return;
                _columnIndex = value;
                OnPropertyChanged(ci.ColumnIndex);
            }
        }

        /// <summary>
        /// Computed from the seven weekday booleans rather than stored, so it always matches them;
        /// with no day set it is 0.
        /// </summary>
        public DaysEnum DayOfOperation
        {
            get
            {
                DaysEnum daysOfOperation = 0;
                if (Monday)
                    daysOfOperation |= DaysEnum.Mon;
                if (Tuesday)
                    daysOfOperation |= DaysEnum.Tue;
                if (Wednesday)
                    daysOfOperation |= DaysEnum.Wed;
                if (Thursday)
                    daysOfOperation |= DaysEnum.Thu;
                if (Friday)
                    daysOfOperation |= DaysEnum.Fri;
                if (Saturday)
                    daysOfOperation |= DaysEnum.Sat;
                if (Sunday)
                    daysOfOperation |= DaysEnum.Sun;

                return daysOfOperation;
            }
            set
            {
                // Comparing first avoids a burst of events when nothing changes. Each day setter
                // below raises its own three events, so changing Mon to Mon|Tue raises Tuesday's
                // events, then the two below; Monday is unchanged and stays silent. Bits outside
                // the seven days are ignored.
                if (DayOfOperation == value)
                    return;
                Monday = value.HasFlag(DaysEnum.Mon);
                Tuesday = value.HasFlag(DaysEnum.Tue);
                Wednesday = value.HasFlag(DaysEnum.Wed);
                Thursday = value.HasFlag(DaysEnum.Thu);
                Friday = value.HasFlag(DaysEnum.Fri);
                Saturday = value.HasFlag(DaysEnum.Sat);
                Sunday = value.HasFlag(DaysEnum.Sun);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.DayOfOperation);
            }
        }
        /// <summary>
        /// Builds one character per nonzero DaysEnum member, in ascending value order. Each slot
        /// holds the member name's first letter if that day runs, otherwise an underscore. Tue and
        /// Thu both show T, and Sat and Sun both show S, so only the position tells those days
        /// apart.
        /// </summary>
        public string DayOfOperationReadOnly
        {
            get
            {
                // special non-exist character
                const char nonExistChar = '_';
                return string.Join("", Enum
                    .GetValues(typeof(DaysEnum))
                    .Cast<DaysEnum>()
                    .Where(s => (int)s != 0)
                    .Select(s => DayOfOperation.HasFlag(s) ? s.ToString()[0] : nonExistChar));

            }
        }

        private List<TripTimeModel> _tripTimes;
        public List<TripTimeModel> TripTimes
        {
            get { return _tripTimes; }
            set
            {
                // Lists compare by reference here. Assigning the same instance raises nothing, and
                // adding or removing items in place never raises a TripTimes change.
                if (object.Equals(TripTimes, value))
                    return;
                _tripTimes = value;
                OnPropertyChanged(ci.TripTimes);
            }
        }

        private DateTime? _endDate;
        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                // Nullable.Equals treats two nulls as equal, while null against a date counts as a
                // change.
                if (Nullable.Equals(EndDate, value))
                    return;
                _endDate = value;
                OnPropertyChanged(ci.EndDate);
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged(ci.IsSelected);
            }
        }

        private int _ptNetworkId;
        public int PTNetworkId
        {
            get { return _ptNetworkId; }
            set
            {
                if (_ptNetworkId == value)
                    return;
                _ptNetworkId = value;
                OnPropertyChanged(ci.PTNetworkId);
            }
        }

        private int? _routeHeaderId;
        public int? RouteHeaderId
        {
            get { return _routeHeaderId; }
            set
            {
                if (Nullable.Equals(RouteHeaderId, value))
                    return;
                _routeHeaderId = value;
                OnPropertyChanged(ci.RouteHeaderId);
            }
        }

        private string _serviceNumber;
        public string ServiceNumber
        {
            get { return _serviceNumber; }
            set
            {
                if (string.Equals(_serviceNumber, value, StringComparison.Ordinal))
                    return;
                _serviceNumber = value;
                OnPropertyChanged(ci.ServiceNumber);
            }
        }

        private DateTime? _startDate;
        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                if (Nullable.Equals(StartDate, value))
                    return;
                _startDate = value;
                OnPropertyChanged(ci.StartDate);
            }
        }

        private bool _Saturday;
        public bool Saturday
        {
            get { return _Saturday; }
            set
            {
                if (_Saturday == value)
                    return;
                _Saturday = value;
                // Each day flag also announces DayOfOperation and DayOfOperationReadOnly, because
                // both are computed from these flags and a bound view would otherwise keep showing
                // the old value.
                OnPropertyChanged(ci.DayOfOperation);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.Saturday);
            }
        }

        private bool _Sunday;
        public bool Sunday
        {
            get { return _Sunday; }
            set
            {
                if (_Sunday == value)
                    return;
                _Sunday = value;
                OnPropertyChanged(ci.DayOfOperation);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.Sunday);
            }
        }

        private bool _Monday;
        public bool Monday
        {
            get { return _Monday; }
            set
            {
                if (_Monday == value)
                    return;
                _Monday = value;
                OnPropertyChanged(ci.DayOfOperation);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.Monday);
            }
        }

        private bool _Tuesday;
        public bool Tuesday
        {
            get { return _Tuesday; }
            set
            {
                if (_Tuesday == value)
                    return;
                _Tuesday = value;
                OnPropertyChanged(ci.DayOfOperation);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.Tuesday);
            }
        }

        private bool _Wednesday;
        public bool Wednesday
        {
            get { return _Wednesday; }
            set
            {
                if (_Wednesday == value)
                    return;
                _Wednesday = value;
                OnPropertyChanged(ci.DayOfOperation);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.Wednesday);
            }
        }

        private bool _Thursday;
        public bool Thursday
        {
            get { return _Thursday; }
            set
            {
                if (_Thursday == value)
                    return;
                _Thursday = value;
                OnPropertyChanged(ci.DayOfOperation);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.Thursday);
            }
        }

        private bool _Friday;
        public bool Friday
        {
            get { return _Friday; }
            set
            {
                if (_Friday == value)
                    return;
                _Friday = value;
                OnPropertyChanged(ci.DayOfOperation);
                OnPropertyChanged(ci.DayOfOperationReadOnly);
                OnPropertyChanged(ci.Friday);
            }
        }

        private bool _Suspended;
        public bool Suspend
        {
            get { return _Suspended; }
            set
            {
                if (_Suspended == value)
                    return;
                _Suspended = value;
                OnPropertyChanged(ci.Suspend);
            }
        }

        private int _tripHeaderId;
        public int TripHeaderId
        {
            get { return _tripHeaderId; }
            set
            {
                if (_tripHeaderId == value)
                    return;
                _tripHeaderId = value;
                OnPropertyChanged(ci.TripHeaderId);
            }
        }

        private string _uniqueCode;
        public string UniqueCode
        {
            get { return _uniqueCode; }
            set
            {
                if (string.Equals(_uniqueCode, value, StringComparison.Ordinal))
                    return;
                _uniqueCode = value;
                OnPropertyChanged(ci.UniqueCode);
            }
        }

        private VehicleType _vehicleType;
        public VehicleType VehicleType
        {
            get { return _vehicleType; }
            set
            {
                if (_vehicleType == value)
                    return;
                _vehicleType = value;
                OnPropertyChanged(ci.VehicleType);
            }
        }

        private double _totalTripDistance;
        public double TotalTripDistance
        {
            get { return _totalTripDistance; }
            set
            {
                if (_totalTripDistance == value)
                    return;
                _totalTripDistance = value;
                OnPropertyChanged(ci.TotalTripDistance);
            }
        }

        private bool _hasInvalidTime;
        public bool HasInvalidTime
        {
            get { return _hasInvalidTime; }
            set
            {
                if (_hasInvalidTime == value)
                    return;
                _hasInvalidTime = value;
                OnPropertyChanged(ci.HasInvalidTime);
            }
        }

        /// <summary>
        /// Returns true and sets HasInvalidTime when any stop time is out of order. It first clears
        /// every stop's invalid flags so results from an earlier run do not linger, then runs up to
        /// two passes. Throws if TripTimes is null.
        /// </summary>
        public bool CheckBackwardsTiming(bool showArrivalTimes)
        {
            bool result = false;
            HasInvalidTime = false;
            TripTimes.ForEach(t => { t.InvalidArrivalTime = false; t.InvalidDepartureTime = false; });

            // normal backwards timing check, both arrival and departure times are shown
            if (showArrivalTimes)
            {
                // First pass: a stop gets both flags if its arrival or departure is missing, or if
                // it arrives later than it departs, for example arriving at 10:05 and departing at
                // 10:00.
                foreach (var stoptime in TripTimes)
                {
                    if (stoptime.ArrivalTime == null || stoptime.DepartureTime == null ||
                        stoptime.ArrivalTime > stoptime.DepartureTime)
                    {
                        result = true;
                        stoptime.InvalidArrivalTime = true;
                        stoptime.InvalidDepartureTime = true;
                    }
                }
                // Any first-pass failure returns here, so the between-stop pass below runs only
                // when every stop is complete and in order.
                if (result)
                {
                    HasInvalidTime = true;
                    return true;
                }
            }
            // only departure time is shown
            else
            {
                // set arrival time to departure time so the invalid time will only be tested against departure time
                TripTimes.ForEach(t => t.ArrivalTime = t.DepartureTime);
            }

            // nigth run needs special handling, it could have both backwards time check issue and nigth run at the same time,
            // 2 blue exclamation sign should be displayed in this case, so we should check night run after normal timing, no else clause
            // the end time will never be early then start time if there is only 1 time point
            var tripTime = TripTimes.Where(
                tripTimeModel => tripTimeModel.ArrivalTime != null && tripTimeModel.DepartureTime != null)
                .ToList();
            // Second pass compares each kept stop's arrival with the previous kept stop's arrival;
            // stops lacking either time were filtered out and are skipped over. When only
            // departures are shown, arrivals were overwritten with departures above, so this
            // compares departures. The stop times keep those copied arrivals after the call.
            for (int i = 1; i < tripTime.Count; i++)
            {
                // Negative minutes mean the clock went backwards. A drop of under twelve hours,
                // such as 10:30 then 10:20 giving -10, is flagged. A drop of twelve hours or more,
                // such as 23:50 then 00:10 giving -1420, is taken as passing midnight and left
                // alone. Only the later stop of the pair is flagged.
                double timeDiff = (tripTime[i].ArrivalTime.Value - tripTime[i - 1].ArrivalTime.Value).TotalMinutes;
                // backwards timing happens, and it is not a night run
                if (timeDiff < 0 && Math.Abs(timeDiff) < twelveHoursInMinutes)
                {
                    result = true;
                    tripTime[i].InvalidArrivalTime = true;
                    tripTime[i].InvalidDepartureTime = true;
                }
            }

            // Overwrites HasInvalidTime with the final result, so a clean run clears a flag left
            // by an earlier run.
            HasInvalidTime = result;
            return result;
        }

        private int _tripHeaderAssistanceServiceId;
        public int TripHeaderAssistanceServiceId
        {
            get { return _tripHeaderAssistanceServiceId; }
            set
            {
                if (_tripHeaderAssistanceServiceId == value)
                    return;
                _tripHeaderAssistanceServiceId = value;

                OnPropertyChanged(ci.TripHeaderAssistanceServiceId);
            }
        }

        private int _tripHeaderServiceFacilitySetId;
        public int TripHeaderServiceFacilitySetId
        {
            get { return _tripHeaderServiceFacilitySetId; }
            set
            {
                if (_tripHeaderServiceFacilitySetId == value)
                    return;
                _tripHeaderServiceFacilitySetId = value;

                OnPropertyChanged(ci.TripHeaderServiceFacilitySetId);
            }
        }

        public override bool Equals(object obj)
        {
            // Only an object of exactly the same runtime type can be equal, so a derived instance
            // never equals a base instance.
            return obj != null && obj.GetType() == GetType() && Equals((TripHeaderModel)obj);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes UniqueCode alone, matching Equals, so equal models share a hash.
                return UniqueCode != null ? UniqueCode.GetHashCode() : 0;
            }
        }
        public bool Equals(TripHeaderModel other)
        {
            // Identity rests on UniqueCode alone, compared ordinally. A model whose UniqueCode is
            // null is never equal to anything through this method, not even to itself.
            return other != null && other.UniqueCode == UniqueCode && other.UniqueCode != null;
        }
        /// <summary>
        /// Boundary in CheckBackwardsTiming between a backwards timing error and a run past
        /// midnight.
        /// </summary>
        private const int twelveHoursInMinutes = 720; // 12 * 60

        /// <summary>
        /// Only stops with a departure count. The distance is the last such stop's cumulative
        /// TotalDistance minus the first one's, divided by 1000 and rounded to two decimals, then
        /// multiplied by the number of operating days. For example, 1500 and 13750 give 12.25, and
        /// with Monday to Friday set the result is 61.25. Rounding happens before the multiply. No
        /// day set counts as one day. No timing point, or a missing RouteStop, counts as 0.
        /// TotalTripDistance is assigned twice, so listeners may see the one-day figure first.
        /// </summary>
        public void CalculateTotalTripDistance()
        {
            // Only timing points matter for mileage calculation
            var timingPoints = TripTimes
                .Where(x => x.DepartureTime.HasValue)
                .ToArray();

            double dStart = timingPoints.FirstOrDefault()?.RouteStop?.TotalDistance ?? 0;
            double dEnd = timingPoints.LastOrDefault()?.RouteStop?.TotalDistance ?? 0;

            // Get total distance on route in kms
            TotalTripDistance = Math.Round((dEnd - dStart) / 1000, 2);

            // Calculate total trip distance x number of days operating
            var daysOfOp = GetOperatingDaysCount();

            TotalTripDistance = TotalTripDistance * (daysOfOp == 0 ? 1 : daysOfOp);
        }

        /// <summary>
        /// Counts the set weekday flags, giving 0 to 7, which fits in a byte.
        /// </summary>
        private byte GetOperatingDaysCount()
        {
            byte count = 0;
            if (Saturday) count++;
            if (Sunday) count++;
            if (Monday) count++;
            if (Tuesday) count++;
            if (Wednesday) count++;
            if (Thursday) count++;
            if (Friday) count++;
            return count;
        }

        /// <summary>
        /// The field: target puts the attribute on the event's backing delegate field, so
        /// subscribed handlers are left out when the object goes through binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional call makes raising with no subscribers a no-op. It also reads
            // the delegate only once, so a handler removed on another thread cannot cause a call
            // on null.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
