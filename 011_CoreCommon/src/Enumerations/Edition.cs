/*
 * Eleven editions numbered zero to ten in order; None is default.
 */
namespace Core.Common.Enumerations
{
    public enum Edition
    {
        None,
        Core,
        Free,
        Standard,
        Mapping,
        Freeway,
        Advance,
        PMS,
        Enterprise,
        Developer,
        Info
    }
}
