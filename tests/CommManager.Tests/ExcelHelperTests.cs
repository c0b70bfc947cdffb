/*
 * Builds a small xlsx compatibility list with NPOI, reads it back through GetExcelList and ToList,
 * and checks the row mapping, the empty cells and that the stream ends up closed.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using CommManager;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// check_version: the compatibility list read with ExcelHelper.
    /// </summary>
    public class ExcelHelperTests : TempFolder
    {
        [Fact]
        public void GetExcelList_ReadsTheXlsxIntoRows_AndClosesTheFile()
        {
            string file = Path.Combine(m_root, "compatibility.xlsx");
            XSSFWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("list");
            string[] header = { "software_product_name", "software_version_read_file", "compatibility_version", "not_compatibility_version" };
            IRow row = sheet.CreateRow(0);
            for (int i = 0; i < header.Length; i++)
                row.CreateCell(i).SetCellValue(header[i]);
            row = sheet.CreateRow(1);
            // Column 1 is left out of this row, so that cell reads back as an empty string.
            row.CreateCell(0).SetCellValue("收银A");
            // A numeric cell is read as the text Excel shows, so 321 comes back as "321".
            row.CreateCell(2).SetCellValue(321);
            row.CreateCell(3).SetCellValue("V3.0.0,V3.0.1");
            // This row ends after column 1, but every row is read to the header's width, so
            // columns 2 and 3 come back empty.
            row = sheet.CreateRow(2);
            row.CreateCell(0).SetCellValue("收银B");
            row.CreateCell(1).SetCellValue("pos.exe");
            using (FileStream output = new FileStream(file, FileMode.Create))
                book.Write(output);

            FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read);
            DataTable table = ExcelHelper.GetExcelList(stream, 1);
            List<CheckVersionExcel> list = ExcelHelper.ToList<CheckVersionExcel>(table);

            // GetExcelList closes the stream itself, so a closed FileStream reports CanRead false
            // and the delete below meets no open handle.
            Assert.False(stream.CanRead);
            File.Delete(file);
            Assert.Equal(2, list.Count);
            Assert.Equal("收银A", list[0].software_product_name);
            Assert.Equal("", list[0].software_version_read_file);
            Assert.Equal("321", list[0].compatibility_version);
            Assert.Equal("V3.0.0,V3.0.1", list[0].not_compatibility_version);
            Assert.Equal("pos.exe", list[1].software_version_read_file);
            Assert.Equal("", list[1].compatibility_version);
        }
    }
}
