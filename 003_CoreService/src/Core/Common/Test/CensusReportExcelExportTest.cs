/*
 * Builds a two-row, two-column string table and passes it to CensusExcelReportService, which
 * writes it as a workbook. The test asserts nothing, so it passes if no exception is thrown.
 */
using Core.Service.Spitfire;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;

namespace Core.Common.Test
{
    [TestClass]
    public class CensusReportExcelExportTest
    {
        [TestMethod]
        public void CreateExcelReportTest()
        {
            // The empty metadata list still produces the "Report's Options" sheet, with no rows in
            // it. Passing false means the written file is not launched.
            var service = new CensusExcelReportService("tmp/output/csv_to_excel/test.xls", false, new List<string>());
            var rows = new List<List<string>>();
            var row1 = new List<string> { "Hello", "World" };
            var row2 = new List<string> { "Foo", "Bar" };

            rows.Add(row1);
            rows.Add(row2);

            service.CreateExcelFile("This is the Name", rows);
        }
    }
}
