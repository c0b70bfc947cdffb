/*
 * Writes three values into a sample INI file and checks the whole result line by line.
 */
using System.IO;
using CommManager;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// ini_file: IniFileHelper.WriteInivalue.
    /// </summary>
    public class IniFileHelperTests : TempFolder
    {
        [Fact]
        public void WriteInivalue_ReplacesOrAddsKeyAndSection_KeepingOtherLines()
        {
            string path = Path.Combine(m_root, "conf.ini");
            File.WriteAllText(path, "; 配置\r\n[Server]\r\nHost = old\r\nPort=80\r\n\r\n[Other]\r\nHost=keep\r\n");
            IniFileHelper ini = new IniFileHelper(path);

            ini.WriteInivalue("server", "HOST", "new");
            ini.WriteInivalue("Server", "Timeout", "30");
            ini.WriteInivalue("Extra", "a", "b");

            // The case-insensitive match keeps the key's own spelling and the space before '=';
            // Timeout goes after Port, ahead of the blank line; Extra is added at the end.
            Assert.Equal(new[] { "; 配置", "[Server]", "Host =new", "Port=80", "Timeout=30", "", "[Other]", "Host=keep", "[Extra]", "a=b" },
                File.ReadAllLines(path));
        }
    }
}
