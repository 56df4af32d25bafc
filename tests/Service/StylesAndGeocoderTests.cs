/*
 * Holds three independent checks, each starting with CoreStart.Core() before it resolves any
 * services. The first builds gradient colours through IColorService and parses ARGB strings with
 * GeoColorConverter. The second geocodes postcodes against a temporary SQLite table that the
 * program finds through a pointer file in the common data folder; that file is restored or deleted
 * afterwards. The third sends a busy message through AppMessager and clears it.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Common;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.IGeoCoder;
using Core.Contract.Interfaces;
using Core.Contract.Styles.Interfaces;
using Core.Service.Styles;
using ThinkGeo.Core;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// Jobs that reach the WPF host's colour parsing, the SQLite engine and the busy notifications.
    /// </summary>
    public class StylesAndGeocoderTests
    {
        [Fact]
        public void A_three_colour_gradient_steps_each_channel_evenly_between_the_two_colours()
        {
            CoreStart.Core();
            // The start colour is given as an ARGB hex string and the end colour as the name Red.
            // The three results include both ends: the blue start, the midpoint and red as
            // "#FFFF0000".
            var colors = AutofacDependencyInjector.ResolveService<IColorService>().GenerateGradientColors(3, "#FF0000FF", "Red");

            // Red and blue move by 127.5 each; Convert.ToByte rounds 127.5 to 128.
            Assert.Equal(new[] { "#FF0000FF", "#FF800080", "#FFFF0000" }, colors);
            // The first byte of the string is alpha: 0x80 is 128, so the expected GeoColor takes
            // alpha first, then red 255 and green and blue 0.
            Assert.Equal(new GeoColor(128, 255, 0, 0), GeoColorConverter.FromColorString("#80FF0000"));
            Assert.Throws<FormatException>(() => GeoColorConverter.FromColorString("not a colour"));
        }

        [Fact]
        public void Postcodes_are_geocoded_from_the_SQLite_database_and_an_unknown_one_gets_no_point()
        {
            CoreStart.Core();
            // A Guid in the file name keeps parallel or repeated runs from sharing one database.
            var database = Path.Combine(Path.GetTempPath(), $"codepoint-{Guid.NewGuid():N}.sqlite");
            using (var connection = new SQLiteConnection("Data Source=" + database))
            {
                connection.Open();
                // Postcodes are stored upper case with no space, while the inputs below are mixed
                // case with a space, so a match needs the geocoder to treat those forms alike.
                using var command = new SQLiteCommand("CREATE TABLE Geocodes (PostCode TEXT, X REAL, Y REAL);" +
                    "INSERT INTO Geocodes VALUES ('SW1A1AA', 529090, 179645), ('EC1A1BB', 531950, 181500);", connection);
                command.ExecuteNonQuery();
            }
            // The program finds the database through a text file in the machine-wide data folder.
            var pointer = Path.Combine(AutofacDependencyInjector.ResolveService<IGeneralConfigurationService>().CommonApplicationDataFolder, "GeocoderDatabaseFilePath.txt");
            // The current pointer contents are kept so that the finally block can put them back.
            var previous = File.Exists(pointer) ? File.ReadAllText(pointer) : null;
            File.WriteAllText(pointer, database);
            try
            {
                var table = new DataTable();
                table.Columns.Add("Postcode");
                foreach (var postcode in new[] { "sw1a 1aa", "EC1A 1BB", "ZZ9 9ZZ", "not a postcode" })
                    table.Rows.Add(postcode);

                // Postcode is the column read for each row and Shape is the column the point is
                // written to. Result blocks until the geocoding task finishes.
                var result = AutofacDependencyInjector.ResolveService<IGeocoder>().Process(new GeocoderArgs(table, "Postcode", "Shape", null), CancellationToken.None).Result;

                // The "as" cast yields null for a row whose Shape holds no PointShape, for example
                // DBNull, so an unmatched row compares as null.
                var points = result.GeocoderResult.DataTable.Rows.Cast<DataRow>().Select(r => r["Shape"] as PointShape).ToList();
                Assert.Equal((529090.0, 179645.0), (points[0].X, points[0].Y));
                Assert.Equal((531950.0, 181500.0), (points[1].X, points[1].Y));
                // "ZZ9 9ZZ" has postcode form but is not in the table, while "not a postcode" has
                // no postcode form; neither gets a point.
                Assert.Null(points[2]);
                Assert.Null(points[3]);
            }
            finally
            {
                // If no pointer file existed before, the one written here is removed; otherwise
                // its old contents are restored.
                if (previous == null) File.Delete(pointer); else File.WriteAllText(pointer, previous);
                File.Delete(database);
            }
        }

        [Fact]
        public void A_busy_message_is_shown_and_released_through_the_app_messager()
        {
            CoreStart.Core();
            // A fresh key keeps this message apart from any other message that might be open.
            var key = Guid.NewGuid();
            AppMessager.SendMessage(key, "Importing stops");
            // Sending null under the same key releases the message opened just above, so no busy
            // state should remain.
            AppMessager.SendMessage(key, null);
            Assert.False(Core.Themes.Controls.Notification.NotificationHelper.IsBusy);
        }
    }
}
