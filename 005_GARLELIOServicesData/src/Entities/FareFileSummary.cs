/*
 * Records one named fare file of a network, with a description and the passes and user tickets
 * linked to it.
 */
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
  public class FareFileSummary : IDataTableModel
  {
    public FareFileSummary()
    {
      // Collections start empty rather than null, so a new summary can take items at once.
      this.FarePasses = new List<FarePass>();
      this.FareUserTickets = new List<FareUserTicket>();
    }

    public int PTNetworkId { get; set; }

    public int FileSummaryId { get; set; }

    public string Filename { get; set; }

    public string Description { get; set; }

    public virtual PTNetwork PTNetwork { get; set; }

    public virtual ICollection<FarePass> FarePasses { get; set; }

    public virtual ICollection<FareUserTicket> FareUserTickets { get; set; }
  }
}
