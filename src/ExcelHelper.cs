/*
 * Reads the first sheet of an Excel workbook with NPOI into a DataTable: the first row gives the
 * column names and each further row a row of cell texts, as Excel shows them. ToList then turns
 * the rows into objects by matching string property names to column names.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace CommManager
{
    /// <summary>
    /// Excel 读取
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// 读取第一个工作表
        /// </summary>
        /// <param name="stream">文件流,读取后关闭</param>
        /// <param name="type">1:xlsx 其他:xls</param>
        /// <returns></returns>
        public static DataTable GetExcelList(Stream stream, int type)
        {
            DataTable dt = new DataTable();
            IWorkbook workbook;
            try
            {
                if (type == 1)
                    workbook = new XSSFWorkbook(stream);
                else
                    workbook = new HSSFWorkbook(stream);
            }
            finally
            {
                // 读取后关闭文件,调用方随后删除文件
                stream.Close();
            }
            ISheet sheet = workbook.GetSheetAt(0);
            IRow header = sheet.GetRow(sheet.FirstRowNum);
            if (header == null)
                return dt;
            DataFormatter formatter = new DataFormatter();
            int cell_count = header.LastCellNum;
            for (int i = 0; i < cell_count; i++)
            {
                ICell cell = header.GetCell(i);
                dt.Columns.Add(cell == null ? "" : formatter.FormatCellValue(cell).Trim());
            }
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                    continue;
                DataRow dr = dt.NewRow();
                for (int i = 0; i < cell_count; i++)
                {
                    ICell cell = row.GetCell(i);
                    dr[i] = cell == null ? "" : formatter.FormatCellValue(cell);
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// DataTable 转为对象集合,列名对应字符串属性名
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> ToList<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (DataRow dr in dt.Rows)
            {
                T model = new T();
                foreach (PropertyInfo property in properties)
                {
                    if (property.PropertyType == typeof(string) && property.CanWrite && dt.Columns.Contains(property.Name))
                        property.SetValue(model, dr[property.Name].ToString(), null);
                }
                list.Add(model);
            }
            return list;
        }
    }
}
