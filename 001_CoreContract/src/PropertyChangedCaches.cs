// The property-change caches of the observable classes: one shared PropertyChangedEventArgs per
// property name, so raising a change allocates nothing.
using System.ComponentModel;

namespace Core.Contract
{
    /// <summary>
    /// Holds 66 static readonly PropertyChangedEventArgs, each created once by the type initializer
    /// before the class is first used, and then reused for every raise. One instance can be shared
    /// because PropertyChangedEventArgs exposes PropertyName without a setter, so no handler can
    /// change the name that another handler receives. The fields are public, but the class is
    /// internal, so only code in this assembly can reach them.
    /// </summary>
    internal static class ci
    {
        /// <summary>
        /// Every field in these classes has the same name as the string it wraps. The string is a
        /// plain literal, not nameof, so the compiler does not tie it to any property. If a
        /// property is renamed, the old text stays here, and a binding that listens for the new
        /// name never sees the change.
        /// </summary>
        public static readonly PropertyChangedEventArgs AccommodationFacilityList = new PropertyChangedEventArgs("AccommodationFacilityList");
        public static readonly PropertyChangedEventArgs AreaColor = new PropertyChangedEventArgs("AreaColor");
        public static readonly PropertyChangedEventArgs AreaOutlineColor = new PropertyChangedEventArgs("AreaOutlineColor");
        public static readonly PropertyChangedEventArgs AreaOutlineDashStyle = new PropertyChangedEventArgs("AreaOutlineDashStyle");
        public static readonly PropertyChangedEventArgs AreaOutlineWidth = new PropertyChangedEventArgs("AreaOutlineWidth");
        public static readonly PropertyChangedEventArgs CateringFacilityList = new PropertyChangedEventArgs("CateringFacilityList");
        public static readonly PropertyChangedEventArgs CensusHeaderId = new PropertyChangedEventArgs("CensusHeaderId");
        public static readonly PropertyChangedEventArgs CensusName = new PropertyChangedEventArgs("CensusName");
        public static readonly PropertyChangedEventArgs Code = new PropertyChangedEventArgs("Code");
        public static readonly PropertyChangedEventArgs ColumnIndex = new PropertyChangedEventArgs("ColumnIndex");
        public static readonly PropertyChangedEventArgs ColumnName = new PropertyChangedEventArgs("ColumnName");
        /// <summary>
        /// DayOfOperation and DayOfOperationReadOnly are separate names. Raising one reaches only
        /// listeners filtering on that exact text, so when both values change, each object has to
        /// be raised on its own.
        /// </summary>
        public static readonly PropertyChangedEventArgs DayOfOperation = new PropertyChangedEventArgs("DayOfOperation");
        public static readonly PropertyChangedEventArgs DayOfOperationReadOnly = new PropertyChangedEventArgs("DayOfOperationReadOnly");
        public static readonly PropertyChangedEventArgs EndDate = new PropertyChangedEventArgs("EndDate");
        public static readonly PropertyChangedEventArgs FareClasses = new PropertyChangedEventArgs("FareClasses");
        public static readonly PropertyChangedEventArgs FieldName = new PropertyChangedEventArgs("FieldName");
        /// <summary>
        /// The seven weekday names appear here and again in PropertyChangedEventArgsCache and
        /// ComponentInstance, each as a separate object. The copies hold equal PropertyName text
        /// but are different references. A handler that compares e.PropertyName treats them as the
        /// same, while one that compares the args object by reference does not.
        /// </summary>
        public static readonly PropertyChangedEventArgs Friday = new PropertyChangedEventArgs("Friday");
        public static readonly PropertyChangedEventArgs GlyphContent = new PropertyChangedEventArgs("GlyphContent");
        public static readonly PropertyChangedEventArgs HasInvalidTime = new PropertyChangedEventArgs("HasInvalidTime");
        public static readonly PropertyChangedEventArgs IsRounded = new PropertyChangedEventArgs("IsRounded");
        public static readonly PropertyChangedEventArgs IsSelected = new PropertyChangedEventArgs("IsSelected");
        public static readonly PropertyChangedEventArgs IsShowingOutline = new PropertyChangedEventArgs("IsShowingOutline");
        public static readonly PropertyChangedEventArgs IsUsingImage = new PropertyChangedEventArgs("IsUsingImage");
        public static readonly PropertyChangedEventArgs LineColor = new PropertyChangedEventArgs("LineColor");
        public static readonly PropertyChangedEventArgs LineDashStyle = new PropertyChangedEventArgs("LineDashStyle");
        public static readonly PropertyChangedEventArgs LineOutlineColor = new PropertyChangedEventArgs("LineOutlineColor");
        public static readonly PropertyChangedEventArgs LineOutlineDashStyle = new PropertyChangedEventArgs("LineOutlineDashStyle");
        public static readonly PropertyChangedEventArgs LineOutlineWidth = new PropertyChangedEventArgs("LineOutlineWidth");
        public static readonly PropertyChangedEventArgs LineRenderMode = new PropertyChangedEventArgs("LineRenderMode");
        public static readonly PropertyChangedEventArgs LineWidth = new PropertyChangedEventArgs("LineWidth");
        public static readonly PropertyChangedEventArgs LuggageCarriageFacilityList = new PropertyChangedEventArgs("LuggageCarriageFacilityList");
        public static readonly PropertyChangedEventArgs Monday = new PropertyChangedEventArgs("Monday");
        public static readonly PropertyChangedEventArgs NuisanceFacilityList = new PropertyChangedEventArgs("NuisanceFacilityList");
        public static readonly PropertyChangedEventArgs OneWayColumn = new PropertyChangedEventArgs("OneWayColumn");
        public static readonly PropertyChangedEventArgs OneWayColumnValue = new PropertyChangedEventArgs("OneWayColumnValue");
        public static readonly PropertyChangedEventArgs OneWayImagePath = new PropertyChangedEventArgs("OneWayImagePath");
        /// <summary>
        /// Entries are sorted in ordinal string order, where uppercase letters come before
        /// lowercase. That is why PTNetworkId comes before PassengerCommsFacilityList and
        /// PointColor. The other three classes follow the same ordering, so a new entry keeps it
        /// only if it is placed by ordinal comparison.
        /// </summary>
        public static readonly PropertyChangedEventArgs PTNetworkId = new PropertyChangedEventArgs("PTNetworkId");
        public static readonly PropertyChangedEventArgs PassengerCommsFacilityList = new PropertyChangedEventArgs("PassengerCommsFacilityList");
        public static readonly PropertyChangedEventArgs PointColor = new PropertyChangedEventArgs("PointColor");
        public static readonly PropertyChangedEventArgs PointImagePath = new PropertyChangedEventArgs("PointImagePath");
        public static readonly PropertyChangedEventArgs PointOutlineColor = new PropertyChangedEventArgs("PointOutlineColor");
        public static readonly PropertyChangedEventArgs PointOutlineWidth = new PropertyChangedEventArgs("PointOutlineWidth");
        public static readonly PropertyChangedEventArgs PointRenderMode = new PropertyChangedEventArgs("PointRenderMode");
        public static readonly PropertyChangedEventArgs PointShape = new PropertyChangedEventArgs("PointShape");
        public static readonly PropertyChangedEventArgs PointSize = new PropertyChangedEventArgs("PointSize");
        public static readonly PropertyChangedEventArgs ReservationFacilityList = new PropertyChangedEventArgs("ReservationFacilityList");
        public static readonly PropertyChangedEventArgs RoadOption = new PropertyChangedEventArgs("RoadOption");
        public static readonly PropertyChangedEventArgs RouteHeaderId = new PropertyChangedEventArgs("RouteHeaderId");
        public static readonly PropertyChangedEventArgs SanitaryFacilityList = new PropertyChangedEventArgs("SanitaryFacilityList");
        public static readonly PropertyChangedEventArgs Saturday = new PropertyChangedEventArgs("Saturday");
        public static readonly PropertyChangedEventArgs ServiceNumber = new PropertyChangedEventArgs("ServiceNumber");
        public static readonly PropertyChangedEventArgs StartDate = new PropertyChangedEventArgs("StartDate");
        public static readonly PropertyChangedEventArgs Stops = new PropertyChangedEventArgs("Stops");
        public static readonly PropertyChangedEventArgs Sunday = new PropertyChangedEventArgs("Sunday");
        public static readonly PropertyChangedEventArgs Suspend = new PropertyChangedEventArgs("Suspend");
        public static readonly PropertyChangedEventArgs Thursday = new PropertyChangedEventArgs("Thursday");
        public static readonly PropertyChangedEventArgs TotalTripDistance = new PropertyChangedEventArgs("TotalTripDistance");
        public static readonly PropertyChangedEventArgs TripHeaderAssistanceServiceId = new PropertyChangedEventArgs("TripHeaderAssistanceServiceId");
        public static readonly PropertyChangedEventArgs TripHeaderId = new PropertyChangedEventArgs("TripHeaderId");
        public static readonly PropertyChangedEventArgs TripHeaderServiceFacilitySetId = new PropertyChangedEventArgs("TripHeaderServiceFacilitySetId");
        public static readonly PropertyChangedEventArgs TripTimes = new PropertyChangedEventArgs("TripTimes");
        public static readonly PropertyChangedEventArgs Tuesday = new PropertyChangedEventArgs("Tuesday");
        public static readonly PropertyChangedEventArgs UniqueCode = new PropertyChangedEventArgs("UniqueCode");
        public static readonly PropertyChangedEventArgs ValueItems = new PropertyChangedEventArgs("ValueItems");
        public static readonly PropertyChangedEventArgs VehicleType = new PropertyChangedEventArgs("VehicleType");
        public static readonly PropertyChangedEventArgs Wednesday = new PropertyChangedEventArgs("Wednesday");
    }

    /// <summary>
    /// A second cache of 31 entries, built the same way as ci: static readonly fields that are set
    /// once before the class is first used. DayOffset, EndTime, Id, Name, PTNetworkId, StartTime
    /// and the weekdays also exist in ComponentInstance. Either cache gives listeners the same
    /// notification text, only from a different object.
    /// </summary>
    internal static class PropertyChangedEventArgsCache
    {
        public static readonly PropertyChangedEventArgs AccessibilityInfo = new PropertyChangedEventArgs("AccessibilityInfo");
        public static readonly PropertyChangedEventArgs ArrivalTime = new PropertyChangedEventArgs("ArrivalTime");
        public static readonly PropertyChangedEventArgs BookingNumber = new PropertyChangedEventArgs("BookingNumber");
        public static readonly PropertyChangedEventArgs BookingRequired = new PropertyChangedEventArgs("BookingRequired");
        public static readonly PropertyChangedEventArgs DayOffset = new PropertyChangedEventArgs("DayOffset");
        public static readonly PropertyChangedEventArgs DepartureTime = new PropertyChangedEventArgs("DepartureTime");
        public static readonly PropertyChangedEventArgs EndTime = new PropertyChangedEventArgs("EndTime");
        public static readonly PropertyChangedEventArgs Friday = new PropertyChangedEventArgs("Friday");
        public static readonly PropertyChangedEventArgs HeightOfAccessArea = new PropertyChangedEventArgs("HeightOfAccessArea");
        public static readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs("Id");
        /// <summary>
        /// InvalidArrivalTime and InvalidDepartureTime are names of their own, separate from
        /// ArrivalTime and DepartureTime. Raising ArrivalTime or DepartureTime does not reach
        /// listeners of the matching Invalid name; each name is announced only when its own object
        /// is raised.
        /// </summary>
        public static readonly PropertyChangedEventArgs InvalidArrivalTime = new PropertyChangedEventArgs("InvalidArrivalTime");
        public static readonly PropertyChangedEventArgs InvalidDepartureTime = new PropertyChangedEventArgs("InvalidDepartureTime");
        public static readonly PropertyChangedEventArgs Monday = new PropertyChangedEventArgs("Monday");
        public static readonly PropertyChangedEventArgs Name = new PropertyChangedEventArgs("Name");
        public static readonly PropertyChangedEventArgs NumberOfWheelChairAreas = new PropertyChangedEventArgs("NumberOfWheelChairAreas");
        public static readonly PropertyChangedEventArgs PTNetworkId = new PropertyChangedEventArgs("PTNetworkId");
        public static readonly PropertyChangedEventArgs PassengerInfo = new PropertyChangedEventArgs("PassengerInfo");
        public static readonly PropertyChangedEventArgs RouteStop = new PropertyChangedEventArgs("RouteStop");
        public static readonly PropertyChangedEventArgs Saturday = new PropertyChangedEventArgs("Saturday");
        public static readonly PropertyChangedEventArgs StartTime = new PropertyChangedEventArgs("StartTime");
        public static readonly PropertyChangedEventArgs StopId = new PropertyChangedEventArgs("StopId");
        public static readonly PropertyChangedEventArgs SuitableFor = new PropertyChangedEventArgs("SuitableFor");
        public static readonly PropertyChangedEventArgs Sunday = new PropertyChangedEventArgs("Sunday");
        public static readonly PropertyChangedEventArgs Thursday = new PropertyChangedEventArgs("Thursday");
        public static readonly PropertyChangedEventArgs TripHeaderId = new PropertyChangedEventArgs("TripHeaderId");
        public static readonly PropertyChangedEventArgs TripHeaderModel = new PropertyChangedEventArgs("TripHeaderModel");
        public static readonly PropertyChangedEventArgs TripTimeId = new PropertyChangedEventArgs("TripTimeId");
        public static readonly PropertyChangedEventArgs Tuesday = new PropertyChangedEventArgs("Tuesday");
        public static readonly PropertyChangedEventArgs Wednesday = new PropertyChangedEventArgs("Wednesday");
        public static readonly PropertyChangedEventArgs WheelchairTurningCircle = new PropertyChangedEventArgs("WheelchairTurningCircle");
        public static readonly PropertyChangedEventArgs WidthOfAccessArea = new PropertyChangedEventArgs("WidthOfAccessArea");
    }

    /// <summary>
    /// Twelve more names in the same static-field form. Id here, in PropertyChangedEventArgsCache
    /// and in ComponentInstance gives three distinct objects with equal PropertyName. DisplayName
    /// likewise appears again in ComponentInstance.
    /// </summary>
    internal static class Members
    {
        public static readonly PropertyChangedEventArgs DisplayName = new PropertyChangedEventArgs("DisplayName");
        public static readonly PropertyChangedEventArgs DrawingProgress = new PropertyChangedEventArgs("DrawingProgress");
        public static readonly PropertyChangedEventArgs Extent = new PropertyChangedEventArgs("Extent");
        public static readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs("Id");
        public static readonly PropertyChangedEventArgs IsInitialized = new PropertyChangedEventArgs("IsInitialized");
        public static readonly PropertyChangedEventArgs IsQueryable = new PropertyChangedEventArgs("IsQueryable");
        public static readonly PropertyChangedEventArgs IsTiling = new PropertyChangedEventArgs("IsTiling");
        public static readonly PropertyChangedEventArgs IsVisible = new PropertyChangedEventArgs("IsVisible");
        public static readonly PropertyChangedEventArgs NativeImageRasterLayers = new PropertyChangedEventArgs("NativeImageRasterLayers");
        public static readonly PropertyChangedEventArgs ProjectionArgs = new PropertyChangedEventArgs("ProjectionArgs");
        public static readonly PropertyChangedEventArgs Style = new PropertyChangedEventArgs("Style");
        public static readonly PropertyChangedEventArgs Type = new PropertyChangedEventArgs("Type");
    }

    /// <summary>
    /// Unlike the three classes above, this one keeps its args as instance fields of a nested class
    /// and exposes one shared object of that class. Each name is still allocated only once, because
    /// the single ComponentInstance is built with the static field and every caller gets that same
    /// object.
    /// </summary>
    internal static class UtilityHelper
    {
        /// <summary>
        /// Built by a static field initializer, which the runtime runs once before the field is
        /// first read, even if several threads reach the class at the same time. So Instance is
        /// never null when GetComponentInstance reads it, and all 51 args are allocated in that one
        /// construction.
        /// </summary>
        private static readonly ComponentInstance Instance = new ComponentInstance();

        /// <summary>
        /// Returns the same reference on every call, so callers write GetComponentInstance().Name
        /// instead of reading a static field. Raising through it allocates no new args.
        /// </summary>
        public static ComponentInstance GetComponentInstance() => Instance;

        /// <summary>
        /// Sealed, so no subclass can add or hide fields. It has the implicit public constructor,
        /// so code in this assembly could create more instances. Each of those would allocate its
        /// own 51 args; only GetComponentInstance hands out the shared set.
        /// </summary>
        internal sealed class ComponentInstance
        {
            /// <summary>
            /// The fields are readonly instance fields, so once the object is built no code can
            /// swap one args object for another, and the PropertyName inside each one is fixed as
            /// well.
            /// </summary>
            public readonly PropertyChangedEventArgs AssistanceNeeded = new PropertyChangedEventArgs("AssistanceNeeded");
            public readonly PropertyChangedEventArgs AssistedBoardingLocation = new PropertyChangedEventArgs("AssistedBoardingLocation");
            public readonly PropertyChangedEventArgs AutomaticDoors = new PropertyChangedEventArgs("AutomaticDoors");
            public readonly PropertyChangedEventArgs BoardingHeight = new PropertyChangedEventArgs("BoardingHeight");
            public readonly PropertyChangedEventArgs BookingMethod = new PropertyChangedEventArgs("BookingMethod");
            public readonly PropertyChangedEventArgs BookingUrl = new PropertyChangedEventArgs("BookingUrl");
            /// <summary>
            /// DayOffset, EndTime, StartTime and the seven weekday names repeat entries in
            /// PropertyChangedEventArgsCache. The text is identical, so listeners filtering by name
            /// cannot tell which cache a raiser used.
            /// </summary>
            public readonly PropertyChangedEventArgs DayOffset = new PropertyChangedEventArgs("DayOffset");
            public readonly PropertyChangedEventArgs DisplayName = new PropertyChangedEventArgs("DisplayName");
            public readonly PropertyChangedEventArgs EndTime = new PropertyChangedEventArgs("EndTime");
            public readonly PropertyChangedEventArgs Friday = new PropertyChangedEventArgs("Friday");
            public readonly PropertyChangedEventArgs GapToPlatform = new PropertyChangedEventArgs("GapToPlatform");
            public readonly PropertyChangedEventArgs GuideDogsAllowed = new PropertyChangedEventArgs("GuideDogsAllowed");
            /// <summary>
            /// HeightOfAccessArea, WidthOfAccessArea, SuitableFor and Name also duplicate entries
            /// in PropertyChangedEventArgsCache. No field refers to another, so editing the text of
            /// one copy leaves the other copy unchanged, and the two caches would then announce
            /// different names.
            /// </summary>
            public readonly PropertyChangedEventArgs HeightOfAccessArea = new PropertyChangedEventArgs("HeightOfAccessArea");
            public readonly PropertyChangedEventArgs Hoist = new PropertyChangedEventArgs("Hoist");
            public readonly PropertyChangedEventArgs HoistOperatingRadius = new PropertyChangedEventArgs("HoistOperatingRadius");
            public readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs("Id");
            public readonly PropertyChangedEventArgs IsDefaultLabelStyle = new PropertyChangedEventArgs("IsDefaultLabelStyle");
            public readonly PropertyChangedEventArgs IsShowingLabels = new PropertyChangedEventArgs("IsShowingLabels");
            public readonly PropertyChangedEventArgs IsValid = new PropertyChangedEventArgs("IsValid");
            public readonly PropertyChangedEventArgs LabelBackColor = new PropertyChangedEventArgs("LabelBackColor");
            public readonly PropertyChangedEventArgs LabelColumnName = new PropertyChangedEventArgs("LabelColumnName");
            public readonly PropertyChangedEventArgs LabelFontColor = new PropertyChangedEventArgs("LabelFontColor");
            public readonly PropertyChangedEventArgs LabelFontFamilyName = new PropertyChangedEventArgs("LabelFontFamilyName");
            public readonly PropertyChangedEventArgs LabelFontSize = new PropertyChangedEventArgs("LabelFontSize");
            public readonly PropertyChangedEventArgs LabelFontStyle = new PropertyChangedEventArgs("LabelFontStyle");
            public readonly PropertyChangedEventArgs LabelOutlineColor = new PropertyChangedEventArgs("LabelOutlineColor");
            public readonly PropertyChangedEventArgs LabelOutlineWidth = new PropertyChangedEventArgs("LabelOutlineWidth");
            public readonly PropertyChangedEventArgs LevelRange = new PropertyChangedEventArgs("LevelRange");
            public readonly PropertyChangedEventArgs LowFloor = new PropertyChangedEventArgs("LowFloor");
            /// <summary>
            /// MaxZoomLevel and MinZoomLevel are independent names. Changing both limits together
            /// takes two raises, one with each object, before listeners of both names have been
            /// told.
            /// </summary>
            public readonly PropertyChangedEventArgs MaxZoomLevel = new PropertyChangedEventArgs("MaxZoomLevel");
            public readonly PropertyChangedEventArgs MinZoomLevel = new PropertyChangedEventArgs("MinZoomLevel");
            public readonly PropertyChangedEventArgs Monday = new PropertyChangedEventArgs("Monday");
            public readonly PropertyChangedEventArgs Name = new PropertyChangedEventArgs("Name");
            public readonly PropertyChangedEventArgs Note = new PropertyChangedEventArgs("Note");
            public readonly PropertyChangedEventArgs NumberOfSteps = new PropertyChangedEventArgs("NumberOfSteps");
            public readonly PropertyChangedEventArgs PTNetworkId = new PropertyChangedEventArgs("PTNetworkId");
            public readonly PropertyChangedEventArgs Ramp = new PropertyChangedEventArgs("Ramp");
            public readonly PropertyChangedEventArgs RampBearingCapacity = new PropertyChangedEventArgs("RampBearingCapacity");
            public readonly PropertyChangedEventArgs Saturday = new PropertyChangedEventArgs("Saturday");
            public readonly PropertyChangedEventArgs ServiceId = new PropertyChangedEventArgs("ServiceId");
            public readonly PropertyChangedEventArgs StartTime = new PropertyChangedEventArgs("StartTime");
            public readonly PropertyChangedEventArgs SuitableFor = new PropertyChangedEventArgs("SuitableFor");
            public readonly PropertyChangedEventArgs Sunday = new PropertyChangedEventArgs("Sunday");
            public readonly PropertyChangedEventArgs TelNationalNumber = new PropertyChangedEventArgs("TelNationalNumber");
            public readonly PropertyChangedEventArgs Thursday = new PropertyChangedEventArgs("Thursday");
            public readonly PropertyChangedEventArgs Tuesday = new PropertyChangedEventArgs("Tuesday");
            public readonly PropertyChangedEventArgs Wednesday = new PropertyChangedEventArgs("Wednesday");
            public readonly PropertyChangedEventArgs WheelchairBookingRequired = new PropertyChangedEventArgs("WheelchairBookingRequired");
            public readonly PropertyChangedEventArgs WidthOfAccessArea = new PropertyChangedEventArgs("WidthOfAccessArea");
            /// <summary>
            /// XOffsetInPixel and YOffsetInPixel are separate names. A change to both offsets needs
            /// two raises, one with each of these objects, and listeners see them one after the
            /// other.
            /// </summary>
            public readonly PropertyChangedEventArgs XOffsetInPixel = new PropertyChangedEventArgs("XOffsetInPixel");
            public readonly PropertyChangedEventArgs YOffsetInPixel = new PropertyChangedEventArgs("YOffsetInPixel");
        }
    }
}
