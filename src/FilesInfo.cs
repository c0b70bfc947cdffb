/*
 * Holds a display name, target path and executable name as strings.
 */
namespace CommManager
{
    public class FilesInfo
    {
        public string display_name { get; set; }
        public string target_path { get; set; }
        public string exe_name { get; set; }
    }
}
