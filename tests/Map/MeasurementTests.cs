/*
 * Checks how MeasurementChangedEventArgs formats a length or an area in metric and imperial units,
 * with and without the switch to the larger unit.
 */
using System.Globalization;
using System.Threading;
using Core.Map.Overlays;
using Xunit;

namespace Tests.Map
{
    public class MeasurementTests
    {
        [Fact]
        public void Measurements_switch_to_kilometres_and_miles_past_their_thresholds()
        {
            // The invariant culture fixes the decimal point and the thousands separator that the
            // expected strings use.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var line = new MeasurementChangedEventArgs(2000, MeasurementType.Line);
            var area = new MeasurementChangedEventArgs(1500000, MeasurementType.Area);
            var shortLine = new MeasurementChangedEventArgs(500, MeasurementType.Line);

            Assert.Equal("2 km", line.ToMetricString(true));
            Assert.Equal("2,000 m", line.ToMetricString(false));
            Assert.Equal("1.5 km²", area.ToMetricString(true));
            Assert.Equal("1.5 km", new MeasurementChangedEventArgs(1500, MeasurementType.Line).ToMetricString(true));
            Assert.Equal("500 m", shortLine.ToMetricString(true));
            // 2000 m is about 1.243 miles, shown to two decimals; 500 m is about 1640.4 feet,
            // shown as a whole number.
            Assert.Equal("1.24 mi", line.ToImperialString(true));
            Assert.Equal("1,640 ft", shortLine.ToImperialString(true));
        }
    }
}
