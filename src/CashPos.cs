/*
 * Holds a shortcut name, executable name and product name as strings.
 */
namespace CommManager
{
    public class CashPos
    {
        public string shortcut_name { get; set; }
        public string exe_name { get; set; }
        public string product_name { get; set; }
    }
}
