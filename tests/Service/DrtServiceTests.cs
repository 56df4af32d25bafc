/*
 * Saves a network through NetworkRows in a test project, then drives the DRT service through add,
 * update, suspend, search and delete within that network. Services get ids 1 and 2 in the order
 * they are added, and updating the second keeps its id. The suspension shows through a search by
 * operator, and after the first service is deleted a network-wide search finds only id 2.
 */
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Tests.Data;
using Xunit;

namespace Tests.Service
{
    public class DrtServiceTests
    {
        [Fact]
        public void Demand_responsive_services_take_the_next_ids_update_suspend_search_and_delete_within_their_network()
        {
            using var project = new TestProject("DrtServices");
            int networkId;
            using (var context = project.Context())
                networkId = new NetworkRows(context).Save();
            var drt = AutofacDependencyInjector.ResolveService<IDRTServiceService>();

            var first = drt.AddOrUpdate(new DRTServiceContract { PTNetworkId = networkId, Number = "D1", OperatorId = "OP1", VehicleType = VehicleType.Taxi });
            var second = drt.AddOrUpdate(new DRTServiceContract { PTNetworkId = networkId, Number = "D2", OperatorId = "OP2", BookingInformation = "Book a day ahead" });
            second.Number = "D2X";
            drt.AddOrUpdate(second);
            // The id list names only the second service, which the operator search below then
            // reports as suspended.
            drt.UpdateSuspendAll(networkId, true, new[] { second.ServiceId });
            var byOperator = Assert.Single(drt.Search(new DRTServiceContract { PTNetworkId = networkId, OperatorId = "OP2" }));
            drt.Delete(first);

            Assert.Equal((1, 2), (first.ServiceId, second.ServiceId));
            Assert.Equal((2, "D2X", "Book a day ahead", true), (byOperator.ServiceId, byOperator.Number, byOperator.BookingInformation, byOperator.Suspend));
            Assert.Equal(new[] { 2 }, drt.Search(new DRTServiceContract { PTNetworkId = networkId }).Select(s => s.ServiceId));
        }
    }
}
