/*
 * Geocodes GB postcodes held in a DataTable column into point shapes by looking each one up in a
 * SQLite table of X/Y coordinates. Process adds the shape column, then opens one connection and
 * one reusable command. It walks the rows in order: each value is normalised by FormatPostcode,
 * screened by IsValidPostcode, and only then queried. Rows that fail the screen or find no match
 * get a null shape. Progress and ProgressChanged are updated after each row and once more at 100
 * when the loop ends.
 */
namespace Core.Service.GeoCoder
{
    using Basemap.IO.Core.Extensions;
    using Core.Common.Enumerations;
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using ThinkGeo.Core;
    using PointShape = ThinkGeo.Core.PointShape;
    using Core.Contract.Interfaces;
    using Core.Contract.IGeoCoder;
    using Core.Common.Extensions;
    using Core.Common;
    using Core.Contract.Data;

    /// <summary>
    /// OSCodePoint GB postcode Geocoder.
    /// </summary>
    public class OSCodePointGeocoder : IGeocoder
    {
        private GeocodeType _returnType;
        private IGeneralConfigurationService _generalConfigurationService;

        public OSCodePointGeocoder()
        {
            // The configuration service is resolved from the container at construction, but the
            // database path itself is read from it on each Process call.
            this._generalConfigurationService = AutofacDependencyInjector.ResolveService<IGeneralConfigurationService>();
            this.DisplayName = "OSCodePoint (Point)";
        }

        /// <summary>
        /// Occurs when the progress changes.
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        public int Progress { get; set; }

        public GeocodeType ReturnType
        {
            get
            {
                return this._returnType;
            }

            set
            {
                this._returnType = value;
            }
        }

        /// <summary>
        /// Gets or sets the process start time.
        /// </summary>
        public long StartTimeTicks { get; set; }

        /// <summary>
        /// Runs the whole lookup on a thread-pool thread via Task.Run, so ProgressChanged handlers
        /// are raised off the caller's thread. The shape column must not already exist in
        /// args.DataTable, because DataColumnCollection.Add throws on a duplicate name; the same
        /// table therefore cannot be passed in twice.
        /// </summary>
        public async Task<GeocoderCompletedArgs> Process(GeocoderArgs args, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                args.DataTable.Columns.Add(args.ShapeColumnName, typeof(PointShape));
                string osCodePointSQLiteDataBase = this._generalConfigurationService.GeoCoderDatabaseFilePath;
                using (System.Data.SQLite.SQLiteConnection SQLconnection = new System.Data.SQLite.SQLiteConnection(";Data Source=" + osCodePointSQLiteDataBase))
                {
                    SQLconnection.Open();
                    using (System.Data.SQLite.SQLiteCommand sqlCommand = new System.Data.SQLite.SQLiteCommand(SQLconnection))
                    {
                        int idx = 0;
                        this.StartTimeTicks = DateTime.Now.Ticks;
                        foreach (System.Data.DataRow dataRow in args.DataTable.Select().WithCancellation(cancellationToken))
                        {
                            var postCodeString = FormatPostcode(dataRow[args.ColumnName].ToString());

                            if (IsValidPostcode(postCodeString))
                            {
                                // The postcode is bound as a parameter rather than concatenated
                                // into the SQL, and Clear keeps exactly one @postCode parameter on
                                // the reused command.
                                sqlCommand.CommandText = " SELECT X, Y FROM Geocodes WHERE PostCode = @postCode";
                                sqlCommand.Parameters.Clear();
                                sqlCommand.Parameters.AddWithValue("@postCode", postCodeString);

                                using (System.Data.SQLite.SQLiteDataReader Reader2 = sqlCommand.ExecuteReader())
                                {
                                    // Only the first matching row is used, with its X and Y
                                    // converted to doubles for the PointShape.
                                    if (Reader2.Read())
                                    {
                                        dataRow[args.ShapeColumnName] = new PointShape(Convert.ToDouble(Reader2[0]), Convert.ToDouble(Reader2[1]));
                                    }
                                    else
                                        dataRow[args.ShapeColumnName] = null;
                                }
                            }
                            else
                                dataRow[args.ShapeColumnName] = null;

                            idx++;
                            // Integer percentage of rows handled so far, e.g. 3 of 8 rows gives
                            // 300 / 8 = 37. The loop body never runs for an empty table, so
                            // Rows.Count is not zero here.
                            this.Progress = (idx * 100) / args.DataTable.Rows.Count;
                            this.ProgressChanged?.Invoke(this, new EventArgs());
                        }
                    }
                }

                this.Progress = 100;
                this.ProgressChanged?.Invoke(this, new EventArgs());

                return new GeocoderCompletedArgs(args);
            });
        }

        /// <summary>
        /// Removes every non-word character (spaces, hyphens, punctuation) and uppercases the rest,
        /// e.g. "sw1a 1aa" becomes "SW1A1AA".
        /// </summary>
        private static string FormatPostcode(string postcode)
        {
            return Regex.Replace(postcode, "[\\W]", "").ToUpper();
        }

        private static bool IsValidPostcode(string postcode)
        {
            // The letter classes are uppercase only, so matching depends on FormatPostcode running
            // first; since whitespace is already stripped, the \s{0,2} parts match nothing.
            // Traced: SW1A1AA fails the first branch because W is not a digit, then matches the
            // second branch as S, W, 1, A followed by 1, A, A.
            if (Regex.Match(postcode, "^((([A-PR-UWYZ])([0-9][0-9A-HJKS-UW]?))|(([A-PR-UWYZ][A-HK-Y])([0-9][0-9ABEHMNPRV-Y]?))\\s{0,2}(([0-9])([ABD-HJLNP-UW-Z])([ABD-HJLNP-UW-Z])))|(((GI)(R))\\s{0,2}((0)(A)(A)))$").Success)
                return true;
            else
                return false;
        }
    }
}
