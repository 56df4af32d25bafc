/*
 * Internal, so only its own assembly sees these three fare strings.
 */
namespace Core.Contract.Spitfire.Fares
{
    internal interface IFareBase
    {
        string Name { get; set; }
        string UserProfile { get; set; }
        string SalesOfferPackage { get; set; }
    }
}
