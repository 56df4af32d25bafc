/*
 * Holds one editable row of the mass-editing timetable and reports every change to bindings
 * through INotifyPropertyChanged. Persisted columns (times, day strings, dates, route, trip and
 * stop ids, suspension flags) sit beside unmapped working state such as the group's last times,
 * update counts, coordinates, location text and selection. Every setter returns early when the
 * value is unchanged, and otherwise stores it and calls OnPropertyChanged, so setting the same
 * value twice raises only one notification. Modified and LocationGeometry have no storage of their
 * own, so the TimeSaving and LocationString setters raise their names as well. CalculationSummary
 * nests further rows of this same type, keyed by int.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Microsoft.SqlServer.Types;

namespace Core.Contract.MassEditingTimetable
{
    /// <summary>
    /// Marked serializable so whole rows can be copied by .NET serialization; every field goes with
    /// the row, including each nested row held in calculationSummary, while PropertyChanged
    /// subscribers are kept out by the attribute on the event below.
    /// </summary>
    [Serializable]
    public class MassEditingTimetableStopInformation : INotifyPropertyChanged
    {
        public MassEditingTimetableStopInformation()
        {
            // Starts as an empty dictionary so callers can add entries straight after construction
            // without a null check; the setter still accepts null later, after which readers have
            // to check again.
            CalculationSummary = new Dictionary<int, List<MassEditingTimetableStopInformation>>();
        }

        /// <summary>
        /// Nullable so a row can carry no arrival time at all, which is a different state from a
        /// time of zero.
        /// </summary>
        private short? arrivalTime;

        /// <summary>
        ///     Gets or sets the arrival time.
        /// </summary>
        public short? ArrivalTime
        {
            get { return arrivalTime; }
            set
            {
                // object.Equals on the boxed nullables treats two nulls as equal and null against
                // a value as different; for example, going from null to 0 gives Equals(null, 0)
                // false, so the 0 is stored and ArrivalTime is raised.
                if (Equals(ArrivalTime, value)) { return; }
                arrivalTime = value;
                OnPropertyChanged(nameof(ArrivalTime));
            }
        }

        private string bankHoliday;

        /// <summary>
        ///     Gets or sets the bank holiday.
        /// </summary>
        public string BankHoliday
        {
            get { return bankHoliday; }
            set
            {
                // Ordinal comparison is case-sensitive and ignores culture, so a change from "y"
                // to "Y" raises a notification, and null and the empty string count as different
                // values.
                if (string.Equals(bankHoliday, value, StringComparison.Ordinal)) { return; }
                bankHoliday = value;
                OnPropertyChanged(nameof(BankHoliday));
            }
        }

        private short? departureTime;

        /// <summary>
        ///     Gets or sets the departure time.
        /// </summary>
        public short? DepartureTime
        {
            get { return departureTime; }
            set
            {
                // Compared the same way as ArrivalTime; the two times are stored independently and
                // neither setter checks one against the other.
                if (Equals(DepartureTime, value)) { return; }
                departureTime = value;
                OnPropertyChanged(nameof(DepartureTime));
            }
        }

        /// <summary>
        /// Not mapped, so Entity Framework neither loads nor saves it; a row read from the database
        /// holds null here until code assigns the group's last departure.
        /// </summary>
        private short? lastDepartureTime;

        /// <summary>
        ///     Gets or sets the last time of departure in the group.
        /// </summary>
        [NotMapped]
        public short? LastDepartureTime
        {
            get { return lastDepartureTime; }
            set
            {
                if (Equals(LastDepartureTime, value)) { return; }
                lastDepartureTime = value;
                OnPropertyChanged(nameof(LastDepartureTime));
            }
        }

        /// <summary>
        /// A working value only, like LastDepartureTime, and paired with it by nothing in this
        /// class; setting one leaves the other untouched.
        /// </summary>
        private short? lastArrivalTime;

        /// <summary>
        ///     Gets or sets the last time of arrival in the group.
        /// </summary>
        [NotMapped]
        public short? LastArrivalTime
        {
            get { return lastArrivalTime; }
            set
            {
                if (Equals(LastArrivalTime, value)) { return; }
                lastArrivalTime = value;
                OnPropertyChanged(nameof(LastArrivalTime));
            }
        }

        /// <summary>
        /// Compared via Equals on DateTime?, which for two values compares ticks only, so dates
        /// that differ only in DateTimeKind count as the same and raise nothing.
        /// </summary>
        private DateTime? endDate;

        /// <summary>
        ///     Gets or sets the end date.
        /// </summary>
        public DateTime? EndDate
        {
            get { return endDate; }
            set
            {
                if (Equals(EndDate, value)) { return; }
                endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }

        /// <summary>
        /// The weekday columns are free strings that no setter restricts, and each changes on its
        /// own, so a bulk edit of several days raises one notification per day.
        /// </summary>
        private string friday;

        /// <summary>
        ///     Gets or sets the friday.
        /// </summary>
        public string Friday
        {
            get { return friday; }
            set
            {
                if (string.Equals(friday, value, StringComparison.Ordinal)) { return; }
                friday = value;
                OnPropertyChanged(nameof(Friday));
            }
        }

        private string monday;

        /// <summary>
        ///     Gets or sets the monday.
        /// </summary>
        public string Monday
        {
            get { return monday; }
            set
            {
                if (string.Equals(monday, value, StringComparison.Ordinal)) { return; }
                monday = value;
                OnPropertyChanged(nameof(Monday));
            }
        }

        /// <summary>
        /// Unmapped counter that starts at 0 on a new row; assigning 0 there returns at the guard
        /// and raises nothing.
        /// </summary>
        private int noOfTripsUpdated;

        /// <summary>
        ///     Gets or sets the no of trips updated.
        /// </summary>
        [NotMapped]
        public int NoOfTripsUpdated
        {
            get { return noOfTripsUpdated; }
            set
            {
                if (noOfTripsUpdated == value) { return; }
                noOfTripsUpdated = value;
                OnPropertyChanged(nameof(NoOfTripsUpdated));
            }
        }

        /// <summary>
        /// Kept separately from NoOfTripsUpdated; neither count is derived from the other or from
        /// the rows in CalculationSummary.
        /// </summary>
        private int noOfStopsUpdated;

        /// <summary>
        ///     Gets or sets the no of stops updated.
        /// </summary>
        [NotMapped]
        public int NoOfStopsUpdated
        {
            get { return noOfStopsUpdated; }
            set
            {
                if (noOfStopsUpdated == value) { return; }
                noOfStopsUpdated = value;
                OnPropertyChanged(nameof(NoOfStopsUpdated));
            }
        }

        /// <summary>
        /// The @ prefix lets the keyword operator serve as a field name.
        /// </summary>
        private string @operator;

        /// <summary>
        ///     Gets or sets the operator.
        /// </summary>
        public string Operator
        {
            get { return @operator; }
            set
            {
                if (string.Equals(@operator, value, StringComparison.Ordinal)) { return; }
                @operator = value;
                OnPropertyChanged(nameof(Operator));
            }
        }

        /// <summary>
        /// A plain int, so a new row reports 0 until a network id is assigned, and assigning 0 then
        /// raises nothing.
        /// </summary>
        private int ptNetworkId;

        /// <summary>
        ///     Gets or sets the PT Network Id.
        /// </summary>
        public int PTNetworkId
        {
            get { return ptNetworkId; }
            set
            {
                if (ptNetworkId == value) { return; }
                ptNetworkId = value;
                OnPropertyChanged(nameof(PTNetworkId));
            }
        }

        private string ptNetworkName;

        /// <summary>
        ///     Gets or sets the PT Network name.
        /// </summary>
        public string PTNetworkName
        {
            get { return ptNetworkName; }
            set
            {
                if (string.Equals(ptNetworkName, value, StringComparison.Ordinal)) { return; }
                ptNetworkName = value;
                OnPropertyChanged(nameof(PTNetworkName));
            }
        }
        /// <summary>
        /// The route direction is kept both as text here and as RouteDirectionId below; the two
        /// setters do not update each other.
        /// </summary>
        private string routeDirection;
        public string RouteDirection
        {
            get { return routeDirection; }
            set
            {
                if (string.Equals(routeDirection, value, StringComparison.Ordinal)) { return; }
                routeDirection = value;
                OnPropertyChanged(nameof(RouteDirection));
            }
        }

        private int? routeDirectionId;

        /// <summary>
        ///     Gets or sets the route direction id.
        /// </summary>
        public int? RouteDirectionId
        {
            get { return routeDirectionId; }
            set
            {
                if (Equals(RouteDirectionId, value)) { return; }
                routeDirectionId = value;
                OnPropertyChanged(nameof(RouteDirectionId));
            }
        }

        /// <summary>
        /// The route header code and RouteHeaderId likewise change independently, so code that sets
        /// one must set the other itself.
        /// </summary>
        private string routeHeaderCode;

        /// <summary>
        ///     Gets or sets the route header code.
        /// </summary>
        public string RouteHeaderCode
        {
            get { return routeHeaderCode; }
            set
            {
                if (string.Equals(routeHeaderCode, value, StringComparison.Ordinal)) { return; }
                routeHeaderCode = value;
                OnPropertyChanged(nameof(RouteHeaderCode));
            }
        }

        private int? routeHeaderId;

        /// <summary>
        ///     Gets or sets the route header id.
        /// </summary>
        public int? RouteHeaderId
        {
            get { return routeHeaderId; }
            set
            {
                if (Equals(RouteHeaderId, value)) { return; }
                routeHeaderId = value;
                OnPropertyChanged(nameof(RouteHeaderId));
            }
        }

        /// <summary>
        /// Unlike the nullable header and stop ids, the route stop id is a plain int that always
        /// has a value, 0 on a new row.
        /// </summary>
        private int routeStopId;

        /// <summary>
        ///     Gets or sets the route stop id.
        /// </summary>
        public int RouteStopId
        {
            get { return routeStopId; }
            set
            {
                if (routeStopId == value) { return; }
                routeStopId = value;
                OnPropertyChanged(nameof(RouteStopId));
            }
        }

        private string saturday;

        /// <summary>
        ///     Gets or sets the saturday.
        /// </summary>
        public string Saturday
        {
            get { return saturday; }
            set
            {
                if (string.Equals(saturday, value, StringComparison.Ordinal)) { return; }
                saturday = value;
                OnPropertyChanged(nameof(Saturday));
            }
        }

        private int? serviceId;

        /// <summary>
        ///     Gets or sets the service id.
        /// </summary>
        public int? ServiceId
        {
            get { return serviceId; }
            set
            {
                if (Equals(ServiceId, value)) { return; }
                serviceId = value;
                OnPropertyChanged(nameof(ServiceId));
            }
        }

        private string serviceNumber;
        public string ServiceNumber
        {
            get { return serviceNumber; }
            set
            {
                if (string.Equals(serviceNumber, value, StringComparison.Ordinal)) { return; }
                serviceNumber = value;
                OnPropertyChanged(nameof(ServiceNumber));
            }
        }

        /// <summary>
        /// No setter compares StartDate with EndDate; each accepts any value on its own.
        /// </summary>
        private DateTime? startDate;

        /// <summary>
        ///     Gets or sets the start date.
        /// </summary>
        public DateTime? StartDate
        {
            get { return startDate; }
            set
            {
                if (Equals(StartDate, value)) { return; }
                startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        private string stopCode;

        /// <summary>
        ///     Gets or sets the stop code.
        /// </summary>
        public string StopCode
        {
            get { return stopCode; }
            set
            {
                if (string.Equals(stopCode, value, StringComparison.Ordinal)) { return; }
                stopCode = value;
                OnPropertyChanged(nameof(StopCode));
            }
        }

        private int? stopId;

        /// <summary>
        ///     Gets or sets the stop id.
        /// </summary>
        public int? StopId
        {
            get { return stopId; }
            set
            {
                if (Equals(StopId, value)) { return; }
                stopId = value;
                OnPropertyChanged(nameof(StopId));
            }
        }

        private string stopName;


        /// <summary>
        ///     Gets or sets the stop name.
        /// </summary>
        public string StopName
        {
            get { return stopName; }
            set
            {
                if (string.Equals(stopName, value, StringComparison.Ordinal)) { return; }
                stopName = value;
                OnPropertyChanged(nameof(StopName));
            }
        }

        /// <summary>
        /// Nullable, so a row may carry no position in the stop order; null compares equal to null
        /// and raises nothing.
        /// </summary>
        private int? stopSequence;

        /// <summary>
        ///     Gets or sets the stop sequence.
        /// </summary>
        public int? StopSequence
        {
            get { return stopSequence; }
            set
            {
                if (Equals(StopSequence, value)) { return; }
                stopSequence = value;
                OnPropertyChanged(nameof(StopSequence));
            }
        }

        /// <summary>
        /// Stop-level suspension flag, kept apart from TripHeaderSuspended; changing one never
        /// changes the other.
        /// </summary>
        private bool stopSuspended;

        /// <summary>
        ///     Gets or sets a value indicating whether stop suspended.
        /// </summary>
        public bool StopSuspended
        {
            get { return stopSuspended; }
            set
            {
                if (stopSuspended == value) { return; }
                stopSuspended = value;
                OnPropertyChanged(nameof(StopSuspended));
            }
        }

        private string sunday;

        /// <summary>
        ///     Gets or sets the sunday.
        /// </summary>
        public string Sunday
        {
            get { return sunday; }
            set
            {
                if (string.Equals(sunday, value, StringComparison.Ordinal)) { return; }
                sunday = value;
                OnPropertyChanged(nameof(Sunday));
            }
        }

        private string thursday;

        /// <summary>
        ///     Gets or sets the thursday.
        /// </summary>
        public string Thursday
        {
            get { return thursday; }
            set
            {
                if (string.Equals(thursday, value, StringComparison.Ordinal)) { return; }
                thursday = value;
                OnPropertyChanged(nameof(Thursday));
            }
        }

        private string tripHeaderCode;

        /// <summary>
        ///     Gets or sets the trip header code.
        /// </summary>
        public string TripHeaderCode
        {
            get { return tripHeaderCode; }
            set
            {
                if (string.Equals(tripHeaderCode, value, StringComparison.Ordinal)) { return; }
                tripHeaderCode = value;
                OnPropertyChanged(nameof(TripHeaderCode));
            }
        }

        /// <summary>
        /// Plain int trip header id, 0 on a new row; TripHeaderCode is stored separately and this
        /// class does not keep the two in step.
        /// </summary>
        private int tripHeaderId;

        /// <summary>
        ///     Gets or sets the trip header id.
        /// </summary>
        public int TripHeaderId
        {
            get { return tripHeaderId; }
            set
            {
                if (tripHeaderId == value) { return; }
                tripHeaderId = value;
                OnPropertyChanged(nameof(TripHeaderId));
            }
        }

        private bool tripHeaderSuspended;

        /// <summary>
        ///     Gets or sets a value indicating whether trip header suspended.
        /// </summary>
        public bool TripHeaderSuspended
        {
            get { return tripHeaderSuspended; }
            set
            {
                if (tripHeaderSuspended == value) { return; }
                tripHeaderSuspended = value;
                OnPropertyChanged(nameof(TripHeaderSuspended));
            }
        }

        /// <summary>
        /// Plain int like TripHeaderId; the guard compares by value, so assigning the same id again
        /// raises nothing.
        /// </summary>
        private int tripTimeId;
        public int TripTimeId
        {
            get { return tripTimeId; }
            set
            {
                if (tripTimeId == value) { return; }
                tripTimeId = value;
                OnPropertyChanged(nameof(TripTimeId));
            }
        }

        private string tuesday;

        /// <summary>
        ///     Gets or sets the tuesday.
        /// </summary>
        public string Tuesday
        {
            get { return tuesday; }
            set
            {
                if (string.Equals(tuesday, value, StringComparison.Ordinal)) { return; }
                tuesday = value;
                OnPropertyChanged(nameof(Tuesday));
            }
        }

        /// <summary>
        /// VehicleTypeId and VehicleType are two separate fields; neither setter updates the other,
        /// so code that changes one must set the other itself.
        /// </summary>
        private int vehicleTypeId;

        /// <summary>
        ///     Gets or sets the vehicle type id.
        /// </summary>
        public int VehicleTypeId
        {
            get { return vehicleTypeId; }
            set
            {
                if (vehicleTypeId == value) { return; }
                vehicleTypeId = value;
                OnPropertyChanged(nameof(VehicleTypeId));
            }
        }
        /// <summary>
        /// Gets or Sets the vehicle type
        /// </summary>
        private VehicleType vehicleType;
        public VehicleType VehicleType
        {
            get { return vehicleType; }
            set
            {
                if (vehicleType == value) { return; }
                vehicleType = value;
                OnPropertyChanged(nameof(VehicleType));
            }
        }

        private string wednesday;

        /// <summary>
        ///     Gets or sets the wednesday.
        /// </summary>
        public string Wednesday
        {
            get { return wednesday; }
            set
            {
                if (string.Equals(wednesday, value, StringComparison.Ordinal)) { return; }
                wednesday = value;
                OnPropertyChanged(nameof(Wednesday));
            }
        }

        /// <summary>
        /// The only storage behind Modified; any nonzero value marks the row as changed.
        /// </summary>
        private short timeSaving;

        /// <summary>
        ///     Gets or sets the saving of the row.
        /// </summary>
        public short TimeSaving
        {
            get { return timeSaving; }
            set
            {
                if (timeSaving == value) { return; }
                timeSaving = value;
                // Modified is computed, so this setter raises it; without this call a binding on
                // Modified would keep its old value. It is raised on every real change, even one
                // that leaves Modified the same, such as 5 to -3.
                OnPropertyChanged(nameof(Modified));
                OnPropertyChanged(nameof(TimeSaving));
            }
        }

        /// <summary>
        ///     Gets a value indicating whether modified.
        /// </summary>
        public bool Modified
        {
            // Worked: with TimeSaving 0 this gives false, set to 5 it gives true, set back to 0 it
            // gives false again, so undoing a saving to zero clears the modified state.
            get { return TimeSaving != 0; }
        }
        /// <summary>
        /// The error flag and BackwardTimingErrorItemString below are set separately; clearing the
        /// flag does not clear the text.
        /// </summary>
        private bool backwardTimingError;

        /// <summary>
        ///     Gets or sets a value indicating whether backward timing error.
        /// </summary>
        public bool BackwardTimingError
        {
            get { return backwardTimingError; }
            set
            {
                if (backwardTimingError == value) { return; }
                backwardTimingError = value;
                OnPropertyChanged(nameof(BackwardTimingError));
            }
        }

        private string backwardTimingErrorItemString;

        /// <summary>
        ///     Gets or sets the backward timing error item string.
        /// </summary>
        public string BackwardTimingErrorItemString
        {
            get { return backwardTimingErrorItemString; }
            set
            {
                if (string.Equals(backwardTimingErrorItemString, value, StringComparison.Ordinal)) { return; }
                backwardTimingErrorItemString = value;
                OnPropertyChanged(nameof(BackwardTimingErrorItemString));
            }
        }

        /// <summary>
        /// A plain flag with no link to TimeSaving; setting a time saving does not set it.
        /// </summary>
        private bool isTimeOffsetApplied;

        /// <summary>
        ///     Gets or sets a value indicating whether is time offset applied.
        /// </summary>
        public bool IsTimeOffsetApplied
        {
            get { return isTimeOffsetApplied; }
            set
            {
                if (isTimeOffsetApplied == value) { return; }
                isTimeOffsetApplied = value;
                OnPropertyChanged(nameof(IsTimeOffsetApplied));
            }
        }

        private Dictionary<int, List<MassEditingTimetableStopInformation>> calculationSummary;
        [NotMapped]
        public Dictionary<int, List<MassEditingTimetableStopInformation>> CalculationSummary
        {
            get { return calculationSummary; }
            set
            {
                // Dictionary does not override Equals, so this compares references: assigning a
                // different dictionary with the same entries still notifies, while adding to or
                // removing from the current dictionary raises nothing.
                if (Equals(CalculationSummary, value)) { return; }
                calculationSummary = value;
                OnPropertyChanged(nameof(CalculationSummary));
            }
        }

        /// <summary>
        /// XCoord and YCoord are stored apart from LocationString; changing them touches neither
        /// LocationString nor LocationGeometry.
        /// </summary>
        private double? xCoord;
        [NotMapped]
        public double? XCoord
        {
            get { return xCoord; }
            set
            {
                if (Equals(XCoord, value)) { return; }
                xCoord = value;
                OnPropertyChanged(nameof(XCoord));
            }
        }

        private double? yCoord;
        [NotMapped]
        public double? YCoord
        {
            get { return yCoord; }
            set
            {
                if (Equals(YCoord, value)) { return; }
                yCoord = value;
                OnPropertyChanged(nameof(YCoord));
            }
        }

        /// <summary>
        /// Gets Location Geometry
        /// </summary>
        [NotMapped]
        public SqlGeometry LocationGeometry
        {
            get
            {
                // Converted afresh from LocationString on every read through ToSqlGeometry;
                // nothing is cached, and with no setter the geometry changes only through
                // LocationString.
                return LocationString.ToSqlGeometry();
            }
        }

        private string locationString;
        /// <summary>
        /// Gets or sets the location as string Point(Coord.x, Coord.y)
        /// </summary>
        [NotMapped]
        public string LocationString
        {
            get
            {
                return locationString;
            }
            set
            {
                if (string.Equals(locationString, value, StringComparison.Ordinal)) { return; }
                locationString = value;
                // LocationGeometry has no field, so this is the only notification bindings get for
                // it; it is raised before LocationString.
                OnPropertyChanged(nameof(LocationGeometry));
                OnPropertyChanged(nameof(LocationString));
            }
        }
        /// <summary>
        /// Selection state for the editing view; it is not mapped, but it is serialized with the
        /// row like the other fields.
        /// </summary>
        private bool isSelected;
        [NotMapped]
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// The field: target applies NonSerialized to the event's backing delegate field, so
        /// serialization leaves out subscribers such as bound views; a deserialized row has no
        /// handlers until something subscribes again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
