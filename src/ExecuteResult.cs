/*
 * Pairs a message with a ReturnCode whose five values are fixed at 0 to 4.
 */
using System.Windows;
using System.Xml.XPath;

namespace CommManager
{
    public class ExecuteResult
    {
        public string ReturnMessage { get; set; }
        public ReturnCode ReturnCode { get; set; }
    }

    /// <summary>
    /// 模块执行结果代码
    /// </summary>
    public enum ReturnCode
    {
        OK = 0,
        Fail = 1,
        Continue = 2,
        NotInclude = 3,
        Other = 4
    }
}
