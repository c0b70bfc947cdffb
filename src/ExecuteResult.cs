using System.Windows;
using System.Xml.XPath;

namespace CommManager
{
    public class ExecuteResult
    {
        public string ReturnMessage { get; set; }
        public ReturnCode ReturnCode { get; set; }
    }
}
