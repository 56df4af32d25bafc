namespace Core.Common.Enumerations
{
    /// <summary>
    /// Tables an accession file must hold; each member name is the table name.
    /// </summary>
    public enum AccessionTableNames
    {
        TOrigins,
        TOriginSet,
        TDestinationPoints,
        TDestinationSet,
        StopPoints,
        Routes,
        RouteVariants,
        RouteClusters,
        Cluster,
        Directions,
        Blocks,
        TripTime
    }
}
