/*
 * Checks the small helpers every step depends on: macro name extraction, path validation, the
 * daily log file, XML value reading and number conversion.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using CommManager;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// The macro and path rules, the log, and the XML and number reading that every step rests on.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void SearchStr_GivesTheMacroName_OrEmptyWithoutBothSigns()
        {
            Assert.Equal("work_path", StringHelper.SearchStr("{work_path}\\Backup", "{", "}"));
            // Both the opening and the closing sign must be present, or the result is empty.
            Assert.Equal("", StringHelper.SearchStr("{work_path\\Backup", "{", "}"));
            Assert.Equal("", StringHelper.SearchStr("work_path}\\Backup", "{", "}"));
        }

        [Fact]
        public void IsCorrectPath_TakesWindowsPaths_AndRefusesBadOnes()
        {
            Assert.True(StringHelper.IsCorrectPath("C:\\Program Files\\CommManager\\Backup"));
            Assert.False(StringHelper.IsCorrectPath(""));
            Assert.False(StringHelper.IsCorrectPath("C:\\a*b"));
            // A colon after the drive letter part makes the path invalid.
            Assert.False(StringHelper.IsCorrectPath("C:\\a\\b:c"));
            // A path still holding an unexpanded macro in braces is not valid.
            Assert.False(StringHelper.IsCorrectPath("{work_path}\\Backup"));
        }

        [Fact]
        public void WriteLog_WritesTheHeaderOnce_ThenTheLines()
        {
            // The log goes to Log\yyyyMMdd.log under the application base, one file per day, and
            // is read back as GBK.
            string file = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            string first = "第一行 " + Guid.NewGuid();
            string second = "第二行 " + Guid.NewGuid();

            WriteFileHelper.WriteLog(first);
            WriteFileHelper.WriteLog(second);
            // The log is written in the background, so this waits up to 100 times 50 ms, about
            // five seconds, until the writer is idle and the second line is in the file.
            for (int i = 0; i < 100 && (WriteFileHelper.IsRunning || !File.Exists(file) || !File.ReadAllText(file, Encoding.GetEncoding("GBK")).Contains(second)); i++)
                Thread.Sleep(50);

            string[] lines = File.ReadAllLines(file, Encoding.GetEncoding("GBK"));
            Assert.Equal("\"Time\",\"Desc\"", lines[0]);
            // The header appears only once even when the file already holds lines from earlier
            // runs that day.
            Assert.Single(lines.Where(l => l == lines[0]));
            int at = Array.FindIndex(lines, l => l.EndsWith(",\"" + first + "\""));
            Assert.True(at > 0);
            // Lines follow call order, the second right after the first, each ending in the quoted
            // text after a comma.
            Assert.EndsWith(",\"" + second + "\"", lines[at + 1]);
        }

        [Fact]
        public void XmlHelper_GivesNullOrZero_ForWhatIsMissing()
        {
            // Surrounding spaces in values and attributes are trimmed, as the copy_file and D:\x
            // checks show.
            XElement module = XElement.Parse("<module name=' copy_file ' retry_count='2'><save_path> D:\\x </save_path></module>");

            Assert.Equal("D:\\x", XmlHelper.GetXmlElementValue(module, "save_path"));
            Assert.Null(XmlHelper.GetXmlElementValue(module, "original_path"));
            Assert.Null(XmlHelper.GetXmlElementValue(null, "save_path"));
            Assert.Equal("copy_file", XmlHelper.GetXmlAttrib(module, "name"));
            // A missing element passed in as null gives a null attribute too.
            Assert.Null(XmlHelper.GetXmlAttrib(module.Element("original_path"), "is_create"));
            Assert.Equal(2, XmlHelper.GetXmlAttribIntValue(module, "retry_count"));
            // A missing integer attribute reads as 0.
            Assert.Equal(0, XmlHelper.GetXmlAttribIntValue(module, "code"));
        }

        [Fact]
        public void ToInt_RoundsDecimals_AndGivesZeroForNullOrText()
        {
            Assert.Equal(0, ConvertHelper.ToInt(null));
            // 3.6 rounds to 4 rather than being cut to 3.
            Assert.Equal(4, ConvertHelper.ToInt("3.6"));
            Assert.Equal(0, ConvertHelper.ToInt("abc"));
        }
    }
}
