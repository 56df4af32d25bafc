/*
 * Saves an OD calculation option source under a new project id, loads it back as the only source
 * for that project, and removes it by its Id. The loaded source keeps its Id and Name and reports
 * the default CSV result format. Its speed column key compares equal to SpeedColumn.Car2, and the
 * label is kept.
 */
using System;
using System.Linq;
using Core.Common;
using Core.Contract;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Spitfire.Contract;
using Xunit;

namespace Tests.Service
{
    /// <summary>Calculation option sources kept for a batch run: saved, loaded and removed through the calculation service.</summary>
    public class CalculationOptionSourceTests
    {
        [Fact]
        public void An_OD_option_source_saved_for_a_project_loads_back_and_is_removed()
        {
            CoreStart.Core();
            var calculations = AutofacDependencyInjector.ResolveService<ICalculationService>();
            var projectId = Guid.NewGuid();
            var saved = new ODCalculationOptionSource { Name = "Morning peak", SelectedSpeedColumn = new Pair<SpeedColumn, string>(SpeedColumn.CarClass3, "PM Peak") };

            calculations.SaveOptionSource(projectId, saved);

            var loaded = Assert.IsType<ODCalculationOptionSource>(Assert.Single(calculations.LoadOptionSource(projectId)));
            Assert.Equal((saved.Id, "Morning peak", CsvResultFormat.Default, SpeedColumn.Car2, "PM Peak"),
                (loaded.Id, loaded.Name, loaded.CsvResultFormat, loaded.SelectedSpeedColumn.Key, loaded.SelectedSpeedColumn.Value));

            calculations.RemoveOptionSource(projectId, saved.Id);
            Assert.Empty(calculations.LoadOptionSource(projectId));
        }
    }
}
