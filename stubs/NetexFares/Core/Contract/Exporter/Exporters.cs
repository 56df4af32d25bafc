// Replacement for the NetexFares library, written for this project from its callers.
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Contract.Exporter
{
    /// <summary>
    /// Writes a fares model as NeTEx: "&lt;base&gt;_UserTicket.xml" when it has user tickets and
    /// "&lt;base&gt;_Pass.xml" when it has passes, where base is the given address without its
    /// extension.
    /// </summary>
    public interface INetexExporter
    {
        void ExportNetex(FaresModel faresModel, string fileAddress);
    }

    /// <summary>
    /// Builds the fare frame of the user tickets of a model.
    /// </summary>
    public interface INetexFareTicketExporter
    {
        FareFrame Export(FaresModel faresModel);
    }

    /// <summary>
    /// Builds the fare frame of the passes of a model.
    /// </summary>
    public interface INetexFarePassExporter
    {
        FareFrame Export(FaresModel faresModel);
    }

    /// <summary>
    /// Builds the fare frame of the fare zones (one per stop point) of a model.
    /// </summary>
    public interface INetexZoneExport
    {
        FareFrame Export(FaresModel faresModel);
    }
}
