/*
 * Builds an in-memory legacy .xls workbook (HSSF) from string rows, adds a sheet that lists report
 * metadata, saves the workbook to disk and can open the saved file. The constructor fixes the
 * target path, the open flag and the metadata. CreateExcelFile then runs the whole sequence in
 * order: it fills the data sheet, calls CreateMetaDataSheet and finally calls WriteToFile.
 */
using Basemap.IO.Core.Extensions;
using NPOI.HSSF.UserModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Core.Service.Spitfire
{
    public class CensusExcelReportService
    {
        private readonly string _filePath;
        /// <summary>
        /// Created once in the constructor. Every sheet this instance builds goes into it, and
        /// WriteToFile writes it out as a whole.
        /// </summary>
        private readonly HSSFWorkbook _hssfworkbook;
        private readonly bool _openFile;
        private readonly List<string> _reportMetaData;

        public CensusExcelReportService(string filePath, bool openFile, List<string> reportMetaData)
        {
            _filePath = filePath;
            _openFile = openFile;
            _reportMetaData = reportMetaData;
            //handling the excel file
            _hssfworkbook = new HSSFWorkbook();
        }

        private void CreateMetaDataSheet(CancellationToken cancellationToken = default)
        {
            var sheet = (HSSFSheet)_hssfworkbook.CreateSheet("Report's Options");
            var rowIndex = 0;
            foreach (var row in _reportMetaData.WithCancellation(cancellationToken))
            {

                // Each metadata string gets its own row in column 0, starting at row 0. An empty
                // list leaves the sheet with no rows.
                sheet.CreateRow(rowIndex).CreateCell(0).SetCellValue(row);
                rowIndex++;
            }
        }

        private void WriteToFile(string fileName)
        {

            using (var file = new FileStream(fileName, FileMode.Create))
            {
                _hssfworkbook.Write(file);
                file.Close();
            }

            if (_openFile)
            {
                // Runs only after the using block has disposed the stream, so the file is complete
                // on disk when it is launched.
                Process.Start(fileName);
            }

        }

        public void CreateExcelFile(string sheetName, List<List<string>> rows, CancellationToken cancellationToken = default)
        {

            var sheet1 = (HSSFSheet)_hssfworkbook.CreateSheet(sheetName);
            for (var rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                // Checked before each row is created. A cancellation throws before WriteToFile, so
                // a partly built workbook is never written.
                cancellationToken.ThrowIfCancellationRequested();
                var dataRow = sheet1.CreateRow(rowIndex);

                var counter = 0;
                foreach (var cellValue in rows[rowIndex].WithCancellation(cancellationToken))
                {
                    var tempCell = dataRow.CreateCell(counter);

                    // Values that parse as a double become numeric cells and all others become
                    // text: "3.5" is stored as the number 3.5, "Foo" as text. Parsing uses the
                    // current culture, so which strings count as numbers depends on the locale.
                    if (double.TryParse(cellValue, out var tempDoubleValue))
                    {
                        tempCell.SetCellValue(tempDoubleValue);
                    }
                    else
                    {
                        tempCell.SetCellValue(cellValue);
                    }
                    counter++;
                }
            }

            CreateMetaDataSheet(cancellationToken);
            WriteToFile(_filePath);
        }
    }
}
