// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System;
using System.IO;
using System.Linq;
using NetexFares.Core.Contract.Exporter;
using NetexFares.Core.Model;
using NetexFares.XmlModel;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Exporters
{
    /// <summary>
    /// Writes a fares model as NeTEx publication deliveries: one file for the user tickets and one
    /// for the passes, each with the operators (ResourceFrame), lines and stop points
    /// (ServiceFrame), fare zones and the fares (FareFrames) in one composite frame.
    /// </summary>
    public class NetexExporter : INetexExporter
    {
        private readonly INetexSerializer _serializer;
        private readonly INetexZoneExport _zoneExport;
        private readonly INetexFareTicketExporter _ticketExporter;
        private readonly INetexFarePassExporter _passExporter;

        public NetexExporter(INetexSerializer serializer, INetexZoneExport zoneExport, INetexFareTicketExporter ticketExporter, INetexFarePassExporter passExporter)
        {
            _serializer = serializer;
            _zoneExport = zoneExport;
            _ticketExporter = ticketExporter;
            _passExporter = passExporter;
        }

        public void ExportNetex(FaresModel faresModel, string fileAddress)
        {
            string fileBase = Path.Combine(Path.GetDirectoryName(fileAddress) ?? string.Empty, Path.GetFileNameWithoutExtension(fileAddress));
            if (faresModel.FareUserTickets.Any())
            {
                Write(faresModel, _ticketExporter.Export(faresModel), fileBase + "_UserTicket.xml", "User tickets");
            }

            if (faresModel.Passes.Any())
            {
                Write(faresModel, _passExporter.Export(faresModel), fileBase + "_Pass.xml", "Passes");
            }
        }

        private void Write(FaresModel faresModel, FareFrame fares, string path, string name)
        {
            string version = NetexNavigation.ObjectVersion;
            string title = string.Join(", ", faresModel.Lines.Values.Select(l => l.Name ?? l.Id)) + " " + name;
            var delivery = new PublicationDelivery
            {
                Version = "1.1",
                PublicationTimestamp = DateTime.UtcNow,
                ParticipantRef = faresModel.OperatorCodes.Keys.FirstOrDefault() ?? "unknown",
                Description = faresModel.Description ?? title,
                DataObjects = new[]
                {
                    new CompositeFrame
                    {
                        Id = "CompositeFrame@" + Path.GetFileNameWithoutExtension(path),
                        Version = version,
                        Name = title,
                        FrameDefaults = faresModel.Currency == null ? null : new FrameDefaults { DefaultCurrency = faresModel.Currency },
                        Frames = new Frame[]
                        {
                            new ResourceFrame { Id = "ResourceFrame@Operators", Version = version, Organisations = faresModel.OperatorCodes.Values.ToArray() },
                            new ServiceFrame
                            {
                                Id = "ServiceFrame@Network",
                                Version = version,
                                Lines = faresModel.Lines.Values.ToArray(),
                                ScheduledStopPoints = faresModel.Stops.Values.ToArray()
                            },
                            _zoneExport.Export(faresModel),
                            fares
                        }
                    }
                }
            };
            _serializer.Serialize(delivery, path);
        }
    }
}
