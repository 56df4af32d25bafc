namespace Core.Common.Enumerations
{
    /// <summary>
    /// DepartAfter is another spelling of DepartAt.
    /// </summary>
    public enum RaptorCalculationType
    {
        DepartAt,
        ArriveBy,
        DepartAfter = DepartAt
    }
}
