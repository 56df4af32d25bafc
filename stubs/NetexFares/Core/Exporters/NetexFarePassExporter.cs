// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using NetexFares.Core.Contract.Exporter;
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Exporters
{
    /// <summary>
    /// Writes each pass as a period tariff with one time interval (its duration) and a fare table
    /// with one TimeIntervalPrice.
    /// </summary>
    public class NetexFarePassExporter : INetexFarePassExporter
    {
        public FareFrame Export(FaresModel faresModel)
        {
            var builder = new FareFrameBuilder();
            int index = 0;
            foreach (var pass in faresModel.Passes)
            {
                string key = "Pass@" + ++index;
                (Tariff tariff, FareTable table) = builder.Add(key, pass.Name, pass.SalesOfferPackage, pass.OperatorRef, pass.LineRef, "period", pass.UserProfile);
                var interval = new TimeInterval { Id = "TimeInterval@" + key, Version = NetexNavigation.ObjectVersion, Name = pass.Duration, Duration = pass.Duration };
                tariff.TimeIntervals = new[] { interval };
                table.Cells = new[]
                {
                    new Cell
                    {
                        Id = "Cell@" + key,
                        Version = NetexNavigation.ObjectVersion,
                        Order = 1,
                        TimeIntervalPrice = new TimeIntervalPrice
                        {
                            Id = "TimeIntervalPrice@" + key,
                            Version = NetexNavigation.ObjectVersion,
                            Amount = pass.Price,
                            TimeIntervalRef = NetexNavigation.RefTo(interval)
                        }
                    }
                };
            }

            return builder.Build("FareFrame@Passes", "Passes");
        }
    }
}
