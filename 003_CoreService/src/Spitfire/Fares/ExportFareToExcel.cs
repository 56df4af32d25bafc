/*
 * Writes a table of fares to an Excel file. It first builds a jagged array of cell objects from
 * the fare headers, then lays that array out as a styled sheet and saves it. ExportToExcel runs
 * the steps in a fixed order: ReadStopsNames allocates one row per header and places the stop
 * names, ReadPriceValues fills the price slots, WriteIntoExcel turns strings into merged header
 * cells and floats into currency text, and WriteToFile saves the workbook. The only state kept
 * between calls is the ISO-code-to-symbol map built in the constructor.
 */
namespace Core.Service.Spitfire.Fares
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Core.Common;
    using Core.Contract.DependencyInjection;
    using Core.Contract.Interfaces;
    using Core.Contract.Interfaces.Spitfire.Fares;
    using Core.Contract.Spitfire;
    using Core.Contract.Spitfire.Fares;
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;
    using NPOI.XSSF.UserModel;

    #endregion

    /// <summary>
    /// The Excel Fare Combinations Exporting Service Class.
    /// </summary>
    /// <seealso cref="BaseService" />
    /// <seealso cref="Core.Contract.Interfaces.Spitfire.Fares.IExportFareToExcel" />
    public class ExportFareToExcel : BaseService, IExportFareToExcel
    {
        #region Constants

        /// <summary>
        /// The excel sheet name
        /// </summary>
        private const string ExcelSheetName = "Fare Combinations";

        #endregion Constants

        #region Fields

        /// <summary>
        /// The currency dictionary
        /// </summary>
        private readonly IDictionary<string, string> _currencyDictionary;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportFareToExcel" /> class.
        /// </summary>
        public ExportFareToExcel()
        {
            // Maps each ISO currency code to a display symbol using every non-neutral culture
            // whose name yields a RegionInfo. Blank names, and names that make RegionInfo throw,
            // become null and are dropped. When several regions share a code, the first region's
            // symbol is kept, so all euro regions collapse into one "EUR" entry.
            _currencyDictionary = CultureInfo
                .GetCultures(CultureTypes.AllCultures)
                .Where(c => !c.IsNeutralCulture)
                .Select(culture =>
                {
                    try
                    {
                        return !string.IsNullOrWhiteSpace(culture.Name)
                            ? new RegionInfo(culture.Name)
                            : null;
                    }
                    catch
                    {
                        return null;
                    }
                })
                .Where(ri => ri != null)
                .GroupBy(ri => ri.ISOCurrencySymbol)
                .ToDictionary(x => x.Key, x => x.First().CurrencySymbol);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets the price cell style.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <returns>
        /// The <see cref="ICellStyle" />
        /// </returns>
        private ICellStyle GetPriceCellStyle(IWorkbook workbook)
        {
            // A new style is created on every call and belongs to the workbook passed in; every
            // price cell uses it.
            var centerCellStyle = workbook.CreateCellStyle();
            centerCellStyle.BorderBottom = BorderStyle.Thin;
            centerCellStyle.BorderLeft = BorderStyle.Thin;
            centerCellStyle.BorderRight = BorderStyle.Thin;
            centerCellStyle.BorderTop = BorderStyle.Thin;
            centerCellStyle.Alignment = HorizontalAlignment.Center;
            centerCellStyle.VerticalAlignment = VerticalAlignment.Center;

            #region Font

            var fontPrice = workbook.CreateFont();
            fontPrice.IsBold = true;
            fontPrice.Color = new XSSFColor(new byte[] { 0xFF, 0x3F, 0x3F, 0x3F }).Index;
            centerCellStyle.SetFont(fontPrice);

            #endregion Font

            #region Background

            // The fill colour is set through a cast to XSSFCellStyle, so the workbook must be an
            // XSSF workbook or an InvalidCastException is thrown; the stop style has the same
            // requirement.
            centerCellStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("#,##0.00");
            ((XSSFCellStyle)centerCellStyle).SetFillForegroundColor(new XSSFColor(new byte[] { 0xFF, 0xFF, 0xFF, 0xCC }));
            centerCellStyle.FillPattern = FillPattern.SolidForeground;

            #endregion Background

            return centerCellStyle;
        }

        /// <summary>
        /// Gets the stop cell style.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <returns>
        /// The <see cref="ICellStyle" />
        /// </returns>
        private ICellStyle GetStopCellStyle(IWorkbook workbook)
        {
            #region Border

            // This style is also applied to the extra cells created inside a merged header, so the
            // borders and fill run across the whole span.
            var leftCellStyle = workbook.CreateCellStyle();
            leftCellStyle.BorderBottom = BorderStyle.Thin;
            leftCellStyle.BorderLeft = BorderStyle.Thin;
            leftCellStyle.BorderRight = BorderStyle.Thin;
            leftCellStyle.BorderTop = BorderStyle.Thin;
            leftCellStyle.Alignment = HorizontalAlignment.Left;
            leftCellStyle.VerticalAlignment = VerticalAlignment.Center;

            #endregion Border

            #region Font

            var fontStops = workbook.CreateFont();
            fontStops.IsBold = true;
            fontStops.Color = new XSSFColor(new byte[] { 0xFF, 0x3F, 0x3F, 0x76 }).Index;
            leftCellStyle.SetFont(fontStops);
            leftCellStyle.Indention = 1;

            #endregion Font

            #region Background

            ((XSSFCellStyle)leftCellStyle).SetFillForegroundColor(new XSSFColor(new byte[] { 0xFF, 0xFF, 0xCC, 0x99 }));
            leftCellStyle.FillPattern = FillPattern.SolidForeground;

            #endregion Background

            return leftCellStyle;
        }

        /// <summary>
        /// Reads the price values.
        /// </summary>
        /// <param name="faresHeaders">The fares headers.</param>
        /// <param name="cellsObjects">The cells objects.</param>
        private void ReadPriceValues(IList<FareHeaderModel> faresHeaders, object[][] cellsObjects)
        {
            // Header i supplies column i + 1, and its j-th fare value goes to row i + j + 1, just
            // below that header's own name. With three headers, header 0's values land in rows 1
            // and 2 of column 1, and header 1's only value lands in row 2, column 2. A header with
            // more than Count - i - 1 values indexes past the array, and every target row must
            // already have been allocated by ReadStopsNames.
            for (int i = 0; i < faresHeaders.Count; i++)
            {
                var row = faresHeaders[i];
                for (int j = 0; j < row.FareValues.Count; j++)
                {
                    var column = row.FareValues[j];
                    var cell = cellsObjects[j + i + 1];

                    // A missing price is stored as -1, which WriteIntoExcel renders as a dash.
                    cell[i + 1] = column.Price ?? -1;
                }
            }
        }

        /// <summary>
        /// Reads the stops names.
        /// </summary>
        /// <param name="faresHeaders">The fares headers.</param>
        /// <param name="cellsObjects">The cells objects.</param>
        private void ReadStopsNames(IList<FareHeaderModel> faresHeaders, object[][] cellsObjects)
        {
            // Row i gets i + 2 slots: column 0 holds the header's stop name (left blank on row 0),
            // and the last slot holds the name again. For headers A, B, C this gives [null, A],
            // [B, null, B] and [C, null, null, C], a staircase of names.
            for (var i = 0; i < faresHeaders.Count; i++)
            {
                var columnsNumber = i + 1 + 1;
                cellsObjects[i] = new object[columnsNumber];
                cellsObjects[i][0] = i == 0 ? null : faresHeaders[i].Stop.StopName;
                cellsObjects[i][columnsNumber - 1] = faresHeaders[i].Stop.StopName;
            }
        }

        /// <summary>
        /// Writes the into excel.
        /// </summary>
        /// <param name="cellsObjects">The cells objects.</param>
        /// <returns>
        /// The <see cref="IWorkbook" />
        /// </returns>
        private IWorkbook WriteIntoExcel(IReadOnlyList<object[]> cellsObjects)
        {
            // The workbook is resolved from the container within a lifetime scope, and both styles
            // must be created on this same workbook.
            var workbook = DependencyInjectionService.ResolveWithLifetimeScope<IWorkbook>();

            var stopsStyle = this.GetStopCellStyle(workbook.Service);

            var priceStyle = this.GetPriceCellStyle(workbook.Service);

            // Get Columns Number
            var columnsNumber = cellsObjects.Last().Length;

            // columnsNumber above comes from the last row because that row is the widest, at Count
            // + 1 cells; an empty list makes Last() throw.
            var sheet = workbook.Service.CreateSheet(ExcelSheetName);

            var isoCode = SettingsService.CurrentSettings.CurrencySettings.SelectedCurrency.IsoCode;

            // If the selected ISO code is not in the map, no symbol is used and prices print as
            // bare numbers.
            var currencyCode = _currencyDictionary.ContainsKey(isoCode) ? _currencyDictionary[isoCode] : string.Empty;

            for (var rowIndex = 0; rowIndex < cellsObjects.Count; rowIndex++)
            {
                var row = sheet.CreateRow(rowIndex);
                row.Height = 640; // 32 px <==> 640
                var rowCells = cellsObjects[rowIndex];

                for (var cellIndex = 0; cellIndex < cellsObjects[rowIndex].Length; cellIndex++)
                {
                    var cellObject = rowCells[cellIndex];
                    // A cell is created for every slot, but null slots match no case below, so
                    // they stay empty and unstyled.
                    var cell = row.CreateCell(cellIndex);

                    switch (cellObject)
                    {
                        case string stopName:
                            // Merge The Cells To Create Header
                            cell.SetCellValue(stopName);
                            // A name that is neither in column 0 nor in the sheet's last column is
                            // merged rightward to the last column. With four columns, row 0's name
                            // in column 1 spans columns 1–3, and row 1's right-hand name spans
                            // columns 2–3. Row 2's name is already in column 3, so it is not
                            // merged.
                            if (cellIndex != 0 && columnsNumber - cellIndex > 1)
                            {
                                var region = new CellRangeAddress(rowIndex, rowIndex, cellIndex, columnsNumber - 1);
                                sheet.AddMergedRegion(region);
                                for (var j = cellIndex + 1; j < columnsNumber; j++)
                                {
                                    // These cells lie beyond this row's array and exist only to
                                    // carry the style across the merged range.
                                    var mergedCell = row.CreateCell(j);
                                    mergedCell.CellStyle = stopsStyle;
                                }
                            }

                            cell.SetCellType(CellType.String);
                            cell.CellStyle = stopsStyle;

                            break;

                        case float price:
                            // For example, 12.5 with a "£" symbol becomes "£12.50"; the two
                            // decimals follow the current culture's number format.
                            cell.SetCellValue(price != -1 ? $"{currencyCode}{price:N2}" : "-");
                            cell.CellStyle = priceStyle;
                            break;
                    }
                }
            }

            // Column 0 is sized to the longest left-hand name, and the last column, which also
            // holds stop names, is given the same width.
            sheet.AutoSizeColumn(0);

            var column0Width = sheet.GetColumnWidth(0);

            sheet.SetColumnWidth(columnsNumber - 1, column0Width);

            return workbook.Service;
        }

        /// <summary>
        /// Writes to file.
        /// </summary>
        /// <param name="workBook">The work book.</param>
        /// <param name="fileName">Name of the file.</param>
        private void WriteToFile(IWorkbook workBook, string fileName)
        {
            // FileMode.Create overwrites any file already at the path; the workbook is closed
            // after writing.
            using var fileStream = new FileStream(fileName, FileMode.Create);
            workBook.Write(fileStream);
            workBook.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Exports to excel.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="faresHeaders">The fares headers.</param>
        public void ExportToExcel(string filePath, IList<FareHeaderModel> faresHeaders)
        {
            // ReadStopsNames must run before ReadPriceValues because it allocates the inner arrays
            // that ReadPriceValues writes into.
            var cellsObjects = new object[faresHeaders.Count][];

            // Create The Rows Names On Columns TO Header = Stop Name
            this.ReadStopsNames(faresHeaders, cellsObjects);

            // Create The Values of Cells
            this.ReadPriceValues(faresHeaders, cellsObjects);

            // Fill the workBook
            var workbook = this.WriteIntoExcel(cellsObjects);

            // store the file on desk
            this.WriteToFile(workbook, filePath);
        }

        #endregion Methods
    }
}
