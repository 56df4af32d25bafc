/*
 * Seeds a test project with two public transport networks, Bus with three stops and Rail with one,
 * then asks the resolved project copy service for the items it lists under the PTComfort layer. It
 * checks each item's name, description and stop count. Asking for the Gnaf layer must raise
 * NotSupportedException.
 */
using System;
using System.Linq;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Data
{
    /// <summary>The layers a project offers for copying into another project, each with its item count.</summary>
    public class ProjectCopyTests
    {
        [Fact]
        public void Networks_are_listed_for_copying_with_their_stop_counts_and_uncopyable_layers_are_refused()
        {
            using var project = new TestProject("Copy");
            // The networks are saved and their context disposed before the copy service is
            // resolved and queried.
            using (var context = project.Context())
            {
                var bus = new Entities.PTNetwork { Name = "Bus", Description = "Buses 2024", CreatedOn = DateTime.Now };
                for (var i = 1; i <= 3; i++)
                    bus.Stops.Add(new Entities.Stop { StopId = i, Code = $"B{i}", Name = $"Bus stop {i}" });
                var rail = new Entities.PTNetwork { Name = "Rail", CreatedOn = DateTime.Now };
                rail.Stops.Add(new Entities.Stop { StopId = 1, Code = "R1", Name = "Station" });
                context.PTNetworks.Add(bus);
                context.PTNetworks.Add(rail);
                context.SaveChanges();
            }
            var copy = AutofacDependencyInjector.ResolveService<IProjectCopyService>();

            // Ordering by Id gives the fixed order the assertion expects, with Bus before Rail.
            var items = copy.GetPRODByProject(project.Project, SpitfireExtensions.PTComfort).OrderBy(i => i.Id).ToList();

            // Rail was saved without a Description, so its item carries null; the counts 3 and 1
            // are the stops added above.
            Assert.Equal(new[] { ("Bus", "Buses 2024", 3), ("Rail", (string)null, 1) }, items.Select(i => (i.Name, i.Description, i.Count)));
            Assert.Throws<NotSupportedException>(() => copy.GetPRODByProject(project.Project, SpitfireExtensions.Gnaf));
        }
    }
}
