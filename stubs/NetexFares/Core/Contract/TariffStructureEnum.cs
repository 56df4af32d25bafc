// Replacement for the NetexFares library, written for this project from its callers.

namespace NetexFares.Core.Contract
{
    /// <summary>
    /// How the prices of a ticket are structured (the NeTEx TariffBasis of its tariff).
    /// </summary>
    public enum TariffStructureEnum
    {
        Distance,
        PointToPoint,
        Zone,
        Flat
    }
}
