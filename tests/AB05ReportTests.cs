/*
 * Runs the built program under mono as its own process, in a random temporary folder per test,
 * with the sample order position and the AB05.xls template, then reads the written workbook with
 * NPOI and checks the print header and named cells; Dispose deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;
using Xunit;

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// The start, run as the program on the sample, with the sheet's folder below a folder of its own.
    /// </summary>
    public class AB05ReportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private string Sheet
        {
            // The sheet is expected under C:/intex.w/Report relative to the working folder, named
            // from the three order keys.
            get { return Path.Combine(folder, "C:", "intex.w", "Report", "260345001.xls"); }
        }

        private int Run(string lot, string docType)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Sheet));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Arguments are the order keys 26 0345 001, the lot, the document type, company 00 and
            // the template path, quoted for spaces.
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" 26 0345 001 {1} {2} 00 \"{3}\"",
                Path.Combine(bin, "WPFExcelReport.exe"), lot, docType, Path.Combine(bin, "AB05.xls")));
            start.UseShellExecute = false;
            start.WorkingDirectory = folder;
            // MONO_IOMAP lets mono resolve the program's Windows-style paths on this file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                // ExitCode can be read only after the process has exited.
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MainWritesTheFinishingSheetOfTheLot()
        {
            Assert.Equal(0, Run("01", "EXCEL"));

            HSSFWorkbook workbook;
            using (FileStream stream = File.OpenRead(Sheet))
            {
                workbook = new HSSFWorkbook(stream);
            }
            // A missing name, row or cell throws here and fails the test.
            Func<string, string> cell = name =>
            {
                CellReference reference = new CellReference(workbook.GetName(name).RefersToFormula);
                return workbook.GetSheet(reference.SheetName).GetRow(reference.Row).GetCell(reference.Col).StringCellValue;
            };
            Assert.Equal("26_0345_001_01", workbook.GetSheet("Finishing").Header.Center);
            Assert.Equal("A100-20-01", cell("ARTICLE"));
            Assert.Equal("12匹600", cell("GREIGEQTY"));
            Assert.Equal("3.5%", cell("CONTRACTION"));
            Assert.Equal(string.Join(Environment.NewLine, "手感柔软", "注意色差", "先做小样", "客户确认后大货", ""), cell("COMMENTS"));
            Assert.Equal("26.345.1.1", cell("ORDER"));
            Assert.Equal("D2601", cell("LOT"));
            Assert.Equal("张伟", cell("STAFF"));
            Assert.Equal("华丰印染厂", cell("FACTORY"));
        }

        [Fact]
        public void MainFailsWithoutASheetForALotThatThePositionDoesNotHave()
        {
            // Lot 03 is not among the position's lots, so Main stops with exit code 1 before any
            // sheet is written.
            Assert.NotEqual(0, Run("03", "EXCEL"));
            Assert.False(File.Exists(Sheet));
        }

        [Fact]
        public void MainWritesNoSheetForADocTypeOtherThanExcel()
        {
            Assert.Equal(0, Run("01", "PDF"));
            Assert.False(File.Exists(Sheet));
        }
    }
}
