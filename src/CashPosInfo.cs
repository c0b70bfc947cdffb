/*
 * Plain record of an installed program's root folder, product and file versions, and its process
 * id, name and shortcut, all kept as strings.
 */
namespace CommManager
{
    public class CashPosInfo
    {
        public string root { get; set; } //安装根目录
        public string product_name { get; set; } //产品名称
        public string product_version { get; set; } //产品版本
        public string file_version { get; set; } //Exe版本
        public string process_id { get; set; } //Pid
        public string process_name { get; set; } //进程名
        public string shortcut_name { get; set; } //快捷方式
    }
}
