/*
 * Holds one row of the compatibility list; ExcelHelper.ToList fills each string property from the
 * column with the same name.
 */
namespace CommManager
{
    /// <summary>
    /// 兼容列表(Excel)的一行
    /// </summary>
    public class CheckVersionExcel
    {
        public string software_product_name { get; set; } //软件产品名称
        public string software_version_read_file { get; set; } //读取版本的文件
        public string compatibility_version { get; set; } //兼容版本
        public string not_compatibility_version { get; set; } //不兼容版本
    }
}
