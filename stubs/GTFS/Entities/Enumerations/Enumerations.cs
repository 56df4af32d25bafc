// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities.Enumerations
{
    /// <summary>location_type of stops.txt.</summary>
    public enum LocationType
    {
        Stop = 0,
        Station = 1,
        EntranceExit = 2,
        GenericNode = 3,
        BoardingArea = 4
    }

    /// <summary>wheelchair_boarding of stops.txt and wheelchair_accessible of trips.txt.</summary>
    public enum WheelchairAccessibilityType
    {
        NoInformation = 0,
        SomeAccessibility = 1,
        NoAccessibility = 2
    }

    /// <summary>direction_id of trips.txt.</summary>
    public enum DirectionType
    {
        OneDirection = 0,
        OppositeDirection = 1
    }

    /// <summary>pickup_type and drop_off_type of stop_times.txt.</summary>
    public enum PickupType
    {
        Regular = 0,
        NoPickup = 1,
        PhoneForPickup = 2,
        DriverForPickup = 3
    }

    /// <summary>exception_type of calendar_dates.txt.</summary>
    public enum ExceptionType
    {
        Added = 1,
        Removed = 2
    }

    /// <summary>payment_method of fare_attributes.txt.</summary>
    public enum PaymentMethodType
    {
        OnBoard = 0,
        BeforeBoarding = 1
    }

    /// <summary>transfer_type of transfers.txt.</summary>
    public enum TransferType
    {
        Recommended = 0,
        TimedTransfer = 1,
        MinimumTime = 2,
        NotPossible = 3,
        InSeat = 4,
        InSeatNotAllowed = 5
    }
}
