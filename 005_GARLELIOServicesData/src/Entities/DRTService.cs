/*
 * Holds one DRT service row of a network, with operator details, booking and restriction text, a
 * number, an integer vehicle type and a suspend flag.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
  public class DRTService : IDataTableModel
  {
    public int PTNetworkId { get; set; }

    public int ServiceId { get; set; }

    public string RestrictionsOfUse { get; set; }

    public string BookingInformation { get; set; }

    public string Number { get; set; }

    public string OperatorId { get; set; }

    public string OperatorLegalName { get; set; }

    public string Notes { get; set; }

    public int VehicleType { get; set; }

    public bool Suspend { get; set; }

    public virtual PTNetwork PTNetwork { get; set; }
  }
}
