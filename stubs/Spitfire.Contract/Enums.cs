// Replacement for the Spitfire engine's contract, written for this project from its callers.
namespace Spitfire.Contract
{
    /// <summary>What a calculation measures, and by which mode; the names the option sources and reports compare with.</summary>
    public enum AccessibilityType
    {
        None = 0,
        General,
        Catchment,
        PublicTransport,
        PublicTransportWithRoad,
        PublicTransit,
        PT,
        PTAndRoad,
        Road,
        Driving,
        Car,
        WalkingRoad,
        Walk,
        Cycling,
        Cycle,
        InVehicleTime,
        WaitingTime,
        WalkingTime,
        OnlyRoadMatrixWithPedestrian,
        AccessToOpportunitiesByBBS,
        AccessToOpportunitiesByCycle,
        AccessToOpportunitiesByWalk
    }

    /// <summary>
    /// The cost a calculation minimises or reports; a RAPTOR result header stores its own calculation type's
    /// name here (DepartAt, ArriveBy, or DepartAfter, the other spelling of DepartAt).
    /// </summary>
    public enum CalculationType
    {
        TimeCost = 0,
        Both,
        Generalized,
        AverageImpedance,
        ArrivalTimeCalculation,
        TimeCatchment,
        DepartAt,
        ArriveBy,
        DepartAfter = DepartAt
    }

    /// <summary>
    /// Speed columns of a road link: Car, Cycle, Walk and Car2..Car6 name the stored columns (the road speed
    /// helper builds the column names from them). The other names are other spellings of the same columns:
    /// CarSpeed/CycleSpeed/WalkSpeed (the road link's speeds), CarClass3..7 (the car classes offered for a
    /// calculation, labelled 2..6) and Congested4..8 (the edit view's car columns after CarSpeed).
    /// </summary>
    public enum SpeedColumn
    {
        Car = 0,
        Cycle,
        Walk,
        Car2,
        Car3,
        Car4,
        Car5,
        Car6,
        CarSpeed = Car,
        CycleSpeed = Cycle,
        WalkSpeed = Walk,
        CarClass3 = Car2,
        CarClass4 = Car3,
        CarClass5 = Car4,
        CarClass6 = Car5,
        CarClass7 = Car6,
        Congested4 = Car2,
        Congested5 = Car3,
        Congested6 = Car4,
        Congested7 = Car5,
        Congested8 = Car6
    }

    /// <summary>Which origins are routed to which destinations.</summary>
    public enum CalculationDirection
    {
        ManyToMany = 0
    }

    /// <summary>Layout of a CSV result file; the option source only stores the choice (Default when none is made).</summary>
    public enum CsvResultFormat
    {
        Default = 0
    }

    /// <summary>How an origin-destination pair was reached: None = not reached, NoData = direct walk, Walk = walk only, PT = by public transport.</summary>
    public enum JourneyBreakDown
    {
        None = 0,
        NoData,
        Walk,
        PT
    }
}
