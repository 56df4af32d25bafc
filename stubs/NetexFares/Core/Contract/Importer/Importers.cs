// Replacement for the NetexFares library, written for this project from its callers.
using System.Collections.Generic;
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Contract.Importer
{
    /// <summary>
    /// Reads a NeTEx fares file into a fares model.
    /// </summary>
    public interface INetexConverter
    {
        FaresModel Convert(string path);
    }

    /// <summary>
    /// Reads the stop points of a delivery: those of its service frames and those named only as
    /// members of its fare zones.
    /// </summary>
    public interface INetexFareStopZoneReader
    {
        Dictionary<string, ScheduledStopPoint> Read(PublicationDelivery delivery);
    }

    /// <summary>
    /// Reads the user tickets (prices per pair of stop points) of a delivery.
    /// </summary>
    public interface INetexFareTicketReader
    {
        List<FareUserTicketModel> Read(PublicationDelivery delivery);
    }

    /// <summary>
    /// Reads the passes (prices per time interval) of a delivery.
    /// </summary>
    public interface INetexFarePassReader
    {
        List<FarePassModel> Read(PublicationDelivery delivery);
    }
}
