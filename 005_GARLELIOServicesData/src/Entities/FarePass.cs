/*
 * Holds one fare pass of a network, with its name, sales offer package, user profile, duration
 * text and price. It is tied to a route header and, through a nullable FileSummaryId, optionally
 * to a fare file summary.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
  public class FarePass : IDataTableModel
  {
    public int PTNetworkId { get; set; }

    public int FaresPassId { get; set; }

    public int? FileSummaryId { get; set; }

    public int RouteHeaderId { get; set; }

    public string Name { get; set; }

    public string SalesOfferPackage { get; set; }

    public string UserProfile { get; set; }

    public string Duration { get; set; }

    public float Price { get; set; }

    public virtual FareFileSummary FareFileSummary { get; set; }

    public virtual PTNetwork PTNetwork { get; set; }

    public virtual RouteHeader RouteHeader { get; set; }
  }
}
