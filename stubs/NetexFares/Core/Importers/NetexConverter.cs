// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Linq;
using NetexFares.Core.Contract.Importer;
using NetexFares.Core.Model;
using NetexFares.XmlModel;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Importers
{
    /// <summary>
    /// Reads a NeTEx fares file into a fares model: operators, lines, stop points, currency,
    /// user tickets and passes.
    /// </summary>
    public class NetexConverter : INetexConverter
    {
        private readonly INetexSerializer _serializer;
        private readonly INetexFareStopZoneReader _stopZoneReader;
        private readonly INetexFareTicketReader _ticketReader;
        private readonly INetexFarePassReader _passReader;

        public NetexConverter(INetexSerializer serializer, INetexFareStopZoneReader stopZoneReader, INetexFareTicketReader ticketReader, INetexFarePassReader passReader)
        {
            _serializer = serializer;
            _stopZoneReader = stopZoneReader;
            _ticketReader = ticketReader;
            _passReader = passReader;
        }

        public FaresModel Convert(string path)
        {
            var delivery = _serializer.Deserialize(path);
            return new FaresModel
            {
                Filename = path,
                Description = delivery.Description,
                Currency = delivery.DataObjects.OrEmpty().Select(c => c.FrameDefaults?.DefaultCurrency).FirstOrDefault(c => c != null),
                OperatorCodes = delivery.FramesOf<ResourceFrame>().SelectMany(f => f.Organisations.OrEmpty()).ById(),
                Lines = delivery.FramesOf<ServiceFrame>().SelectMany(f => f.Lines.OrEmpty()).ById(),
                Stops = _stopZoneReader.Read(delivery),
                FareUserTickets = _ticketReader.Read(delivery),
                Passes = _passReader.Read(delivery)
            };
        }
    }
}
