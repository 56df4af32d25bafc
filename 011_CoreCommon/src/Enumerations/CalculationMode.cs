namespace Core.Common.Enumerations
{
    /// <summary>
    /// Stored in result headers by name and read back with a case-insensitive Enum.Parse. Ptal is
    /// another spelling of PTAL.
    /// </summary>
    public enum CalculationMode
    {
        Basic,
        Crow,
        Distance,
        Walk,
        RoadBase,
        PublicTransport,
        PublicTransportTripPlanning,
        ODMatrixOnly,
        OriginToAllDestinations,
        LocalAccessibility,
        Grid,
        PTAL,
        Raptor,
        Ptal = PTAL
    }
}
