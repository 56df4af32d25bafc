using System;
using System.IO;
using System.Linq;
using Core.Common;
using Core.Contract.ImportingSources;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.Args;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// StopService reads international stops from a CSV file by the column names chosen in the import source.
    /// </summary>
    public class InternationalStopsTests
    {
        [Fact]
        public void Stops_read_from_a_CSV_with_a_header_row_keep_longitude_as_X_and_latitude_as_Y()
        {
            CoreStart.Core();
            var path = Path.Combine(Path.GetTempPath(), "stops-" + Guid.NewGuid().ToString("N") + ".csv");
            // The columns in an order of their own, so only the names chosen below can find them.
            File.WriteAllText(path, "lat,name,code,lon\n51.5074,High Street,HS1,-0.1278\n53.4808,Station,ST2,-2.2426\n");
            try
            {
                var source = new InternationalStopImportingSource { SelectedStopCode = "code", SelectedStopName = "name", SelectdLatitude = "lat", SelectedLongitude = "lon" };
                var stops = AutofacDependencyInjector.ResolveService<IStopService>().GetStops(source, new PTNetworkAddingArgs { Path = path }).ToList();

                Assert.Equal(new[] { (1, "HS1", "High Street", -0.1278, 51.5074), (2, "ST2", "Station", -2.2426, 53.4808) },
                    stops.Select(s => (s.StopId, s.Code, s.Name, s.XCoord, s.YCoord)));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
