// Stand-in for the ReflectionStudio.Core library, which no registry serves: the members that the report
// calls. The Excel agent does Excel's work on .xls files with NPOI.
using System;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace ReflectionStudio.Core.Events
{
    public static class Tracer
    {
        public static void Speak(string message)
        {
            Console.WriteLine(message);
        }

        public static void Error(string message, Exception exception)
        {
            Console.Error.WriteLine(exception.Message + Environment.NewLine + message);
        }
    }
}

namespace ReflectionStudio.Core.Support
{
    public class ExcelAgent
    {
        public string Company;
        public string strExcelFile;
        private HSSFWorkbook workbook;
        private ISheet sheet;
        private string fileName;

        public void Open(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        /// <summary>
        /// Makes the template's sheet of that name the one written, with printTitle in its print
        /// header, and fileName the file that Save writes.
        /// </summary>
        public void CreateNewSheet(string fileName, string sheetName, string printTitle, string header, string footer)
        {
            sheet = workbook.GetSheet(sheetName);
            workbook.SetActiveSheet(workbook.GetSheetIndex(sheet));
            sheet.Header.Center = printTitle;
            this.fileName = fileName;
        }

        /// <summary>
        /// Writes the value into the cell that the workbook's defined name points at.
        /// </summary>
        public void SetCellValue(string name, string value, bool asText)
        {
            IName cellName = workbook.GetName(name);
            if (cellName == null) throw new ArgumentException("The workbook has no cell named " + name);
            CellReference reference = new CellReference(cellName.RefersToFormula);
            ISheet target = workbook.GetSheet(reference.SheetName);
            IRow row = target.GetRow(reference.Row) ?? target.CreateRow(reference.Row);
            (row.GetCell(reference.Col) ?? row.CreateCell(reference.Col)).SetCellValue(value);
        }

        public object GetCellValue(int row, int col)
        {
            IRow sheetRow = sheet.GetRow(row - 1);
            ICell cell = sheetRow == null ? null : sheetRow.GetCell(col - 1);
            return cell == null ? null : cell.ToString();
        }

        /// <summary>
        /// The text of the range's cells, row by row, joined.
        /// </summary>
        public string GetRangeValue(int row1, int row2, int col1, int col2)
        {
            StringBuilder text = new StringBuilder();
            for (int row = row1; row <= row2; row++)
            {
                for (int col = col1; col <= col2; col++)
                {
                    text.Append(GetCellValue(row, col));
                }
            }
            return text.ToString();
        }

        public void HideRows(int row1, int col1, int row2, int col2)
        {
            for (int row = row1; row <= row2; row++)
            {
                (sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1)).ZeroHeight = true;
            }
        }

        public void Save(string file)
        {
            if (workbook == null) return;
            using (FileStream stream = File.Create(fileName))
            {
                workbook.Write(stream);
            }
        }

        public void Close()
        {
            workbook = null;
            sheet = null;
        }
    }
}
