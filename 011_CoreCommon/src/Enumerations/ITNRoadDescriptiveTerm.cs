namespace Core.Common.Enumerations
{
    /// <summary>
    /// ITN road descriptive terms with spaces and hyphens removed, as GML files give them.
    /// </summary>
    public enum ITNRoadDescriptiveTerm
    {
        Motorway = 1,
        ARoad,
        BRoad,
        MinorRoad,
        LocalStreet,
        PrivateRoadRestrictedAccess,
        PrivateRoadPubliclyAccessible,
        Alley,
        PedestrianisedStreet
    }
}
