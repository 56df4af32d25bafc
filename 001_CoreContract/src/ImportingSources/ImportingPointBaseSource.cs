/*
 * Extends the import source with geocoder, postcode and OD path report state for imports whose
 * rows are points, and guesses the X and Y coordinate columns from the preview table.
 * MatchUpColumns reads the numeric column names of PreviewRows, so preview rows must be loaded
 * first. A recognised OD path report gets fixed XCoord and YCoord columns, and any other file is
 * matched by name patterns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Basemap.IO.Contract;
using Core.Common.Enumerations;
using Core.Contract.Helpers;
using PointMap.Wpf;

namespace Core.Contract.ImportingSources
{
    [Serializable]
    public class ImportingPointBaseSource : ImportingSource
    {
        #region Fields

        private Geocoder _geocoder;

        #endregion Fields

        #region Properties

        public Geocoder Geocoder
        {
            get => _geocoder;
            set
            {
                // This is a reference comparison; a new geocoder is announced through both
                // OnPropertyChanged and RaisePropertyChanged.
                if (value == _geocoder)
                    return;

                _geocoder = value;
                OnPropertyChanged(nameof(Geocoder));
                RaisePropertyChanged(() => Geocoder);
            }
        }

        private bool _isPostcodeCordinator;

        public bool IsPostcodeCordinator
        {
            get => _isPostcodeCordinator;
            set
            {
                if (_isPostcodeCordinator == value)
                    return;

                _isPostcodeCordinator = value;
                OnPropertyChanged(nameof(IsPostcodeCordinator));
            }
        }

        private bool _isOdPathReport;

        public bool IsOdPathReport
        {
            get => _isOdPathReport;
            set
            {
                if (_isOdPathReport == value)
                    return;

                _isOdPathReport = value;
                OnPropertyChanged(nameof(IsOdPathReport));
            }
        }

        #endregion Properties

        public override void MatchUpColumns()
        {
            base.MatchUpColumns();

            // Column types are tested by DataTypeHelper.IsNumericType, so text columns are never
            // chosen as coordinates.
            var numericColumns = PreviewRows.Columns.Cast<DataColumn>().Where(c => DataTypeHelper.IsNumericType(c.DataType.ToString())).Select(c => c.ColumnName).ToHashSet();

            IsOdPathReport = IsFileOdPathReport(numericColumns);

            if (IsOdPathReport)
            {
                XColumn = "XCoord";
                YColumn = "YCoord";
                return;
            }

            // Each pattern applies only while XColumn is still empty, so an earlier choice or a
            // user setting wins. Matching is a case-insensitive substring test, so with Easting
            // and Northing columns the xcoord and x tests both fail and Easting is taken.
            if (numericColumns.Any(n => n.ToLower().Contains(("xcoord")) && string.IsNullOrEmpty(XColumn)))
                XColumn = numericColumns.First(n => n.ToLower().Contains(("xcoord")));

            if (numericColumns.Any(n => n.ToLower().Contains(("x")) && string.IsNullOrEmpty(XColumn)))
                XColumn = numericColumns.First(n => n.ToLower().Contains(("x")));

            if (numericColumns.Any(n => n.ToLower().Contains(("easting")) && string.IsNullOrEmpty(XColumn)))
                XColumn = numericColumns.First(n => n.ToLower().Contains(("easting")));

            if (numericColumns.Any(n => n.ToLower().Contains(("ycoord")) && string.IsNullOrEmpty(YColumn)))
                YColumn = numericColumns.First(n => n.ToLower().Contains(("ycoord")));

            // Y follows the same order of ycoord, y and northing, so with Easting and Northing
            // columns YColumn becomes Northing.
            if (numericColumns.Any(n => n.ToLower().Contains(("y")) && string.IsNullOrEmpty(YColumn)))
                YColumn = numericColumns.First(n => n.ToLower().Contains(("y")));

            if (numericColumns.Any(n => n.ToLower().Contains(("northing")) && string.IsNullOrEmpty(YColumn)))
                YColumn = numericColumns.First(n => n.ToLower().Contains(("northing")));
        }

        /// <summary>
        /// Names are compared exactly, case included, so a column called xcoord does not count;
        /// JourneyType or CumulativeCost must accompany XCoord, YCoord and Row.
        /// </summary>
        private bool IsFileOdPathReport(HashSet<string> numericColumns) =>
            numericColumns.Contains("XCoord") &&
            numericColumns.Contains("YCoord") &&
            numericColumns.Contains("Row") &&
            (numericColumns.Contains("JourneyType") || numericColumns.Contains("CumulativeCost"));
    }
}
