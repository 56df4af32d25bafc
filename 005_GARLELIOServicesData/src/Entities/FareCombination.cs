/*
 * Links a user ticket to a start and end stop in a network with a nullable price, so a combination
 * may exist without one.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
  public class FareCombination : IDataTableModel
  {
    public int PTNetworkId { get; set; }

    public int FareCombinationId { get; set; }

    public int UserTicketId { get; set; }

    public int StartStopId { get; set; }

    public int EndStopId { get; set; }

    public float? Price { get; set; }

    public virtual FareUserTicket FareUserTicket { get; set; }

    public virtual PTNetwork PTNetwork { get; set; }

    public virtual Stop StartStop { get; set; }

    public virtual Stop EndStop { get; set; }

    public override string ToString()
    {
      // A null Price formats as empty text after the colon.
      return string.Format("{0} -> {1}: {2}", StartStop, EndStop, Price);
    }
  }
}
