namespace Core.Common.Enum
{
    /// <summary>
    /// Road network fields a source column can be mapped to. RoadLinkId is another spelling of
    /// RoadNetworkFeatureId.
    /// </summary>
    public enum RoadNetworkColumns
    {
        RoadNetworkFeatureId,
        Name,
        Number,
        Code,
        Direction,
        CarSpeed,
        ReverseCarSpeed,
        Car2,
        RevCar2,
        Car3,
        RevCar3,
        Car4,
        RevCar4,
        Car5,
        RevCar5,
        Car6,
        RevCar6,
        WalkSpeed,
        ReverseWalkSpeed,
        CycleSpeed,
        ReverseCycleSpeed,
        RoadLinkId = RoadNetworkFeatureId
    }
}
