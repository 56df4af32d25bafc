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

    /// <summary>The cost a calculation minimises or reports.</summary>
    public enum CalculationType
    {
        TimeCost = 0,
        Both,
        Generalized,
        AverageImpedance,
        ArrivalTimeCalculation,
        TimeCatchment
    }

    /// <summary>
    /// Speed columns of a road link. Car/Cycle/Walk and Car2..Car6 name the stored columns, CarClass3..7 the
    /// car classes offered for a calculation, CarSpeed/CycleSpeed/WalkSpeed and Congested4..8 the edit views.
    /// Every name has its own value, since the callers build dictionaries over Enum.GetValues.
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
        CarClass3,
        CarClass4,
        CarClass5,
        CarClass6,
        CarClass7,
        CarSpeed,
        CycleSpeed,
        WalkSpeed,
        Congested4,
        Congested5,
        Congested6,
        Congested7,
        Congested8
    }

    /// <summary>Which origins are routed to which destinations.</summary>
    public enum CalculationDirection
    {
        ManyToMany = 0
    }

    /// <summary>Layout of a CSV result file; the option source only stores the choice.</summary>
    public enum CsvResultFormat
    {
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
