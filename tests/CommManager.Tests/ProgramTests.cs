/*
 * Tests three helpers: reading an update description from XML into UpgradeModule.CUpdInfo, running
 * a shell command through CmdHelper, and deleting a named shortcut through ShortcutHelper. Each
 * test gets its own temporary folder from TempFolder, so every file it writes lands there and is
 * removed afterwards.
 */
using System;
using System.IO;
using CommManager;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// Runs only where WPF is: XmlSerializer also looks into the type that declares CUpdInfo,
    /// UpgradeModule, which cannot load without WPF (BaseModule holds a HomePage).
    /// </summary>
    public sealed class WpfFactAttribute : FactAttribute
    {
        public WpfFactAttribute()
        {
            // With no throwOnError argument, Type.GetType returns null rather than throwing when
            // PresentationFramework cannot be loaded; setting Skip then makes xUnit report the
            // test as skipped.
            if (Type.GetType("System.Windows.Window, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null)
                Skip = "WPF is absent here";
        }
    }

    /// <summary>
    /// upgrade's update description, command's cmd.exe and program_close's shortcut removal.
    /// </summary>
    public class ProgramTests : TempFolder
    {
        [WpfFact]
        public void Deserialize_ReadsTheUpdateDescription()
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<CUpdInfo>\r\n"
                + "  <downloadUrl>http://localhost/_update.zip</downloadUrl>\r\n"
                + "  <versionName>V1.2.0</versionName>\r\n"
                + "  <versionCode>1.2.0</versionCode>\r\n</CUpdInfo>";

            UpgradeModule.CUpdInfo info = SerializationHelper.Deserialize<UpgradeModule.CUpdInfo>(xml, 0);

            Assert.Equal("http://localhost/_update.zip", info.downloadUrl);
            Assert.Equal("V1.2.0", info.versionName);
            // OnlyNumber keeps only the digits, so "1.2.0" becomes "120".
            Assert.Equal("120", StringHelper.OnlyNumber(info.versionCode));
            // The XML has no instructions element, so this expects CUpdInfo to start instructions
            // as an empty string.
            Assert.Equal("", info.instructions);
        }

        [Fact]
        public void ProcessRunCmd_RunsTheCommandToTheEnd()
        {
            string file = Path.Combine(m_root, "out.txt");

            // The file is read right after the call, so this relies on ProcessRunCmd waiting for
            // the command to finish.
            CmdHelper.ProcessRunCmd("echo ok > " + file);

            Assert.Contains("ok", File.ReadAllText(file));
        }

        [Fact]
        public void DeleteShortcut_RemovesTheNamedShortcutFromBothDesktops()
        {
            string common = Path.Combine(m_root, "Public", "Desktop");
            string user = Path.Combine(m_root, "user");
            Directory.CreateDirectory(common);
            Directory.CreateDirectory(user);
            // Both desktops are redirected under m_root, and the assertions expect the helper to
            // find them there.
            Environment.SetEnvironmentVariable("PUBLIC", Path.Combine(m_root, "Public"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", user);
            File.WriteAllText(Path.Combine(common, "收银.lnk"), "");
            File.WriteAllText(Path.Combine(user, "收银.lnk"), "");
            // This second shortcut checks that only the named shortcut is deleted.
            File.WriteAllText(Path.Combine(user, "其他.lnk"), "");

            ShortcutHelper.DeleteShortcut("收银");

            Assert.False(File.Exists(Path.Combine(common, "收银.lnk")));
            Assert.False(File.Exists(Path.Combine(user, "收银.lnk")));
            Assert.True(File.Exists(Path.Combine(user, "其他.lnk")));
        }
    }
}
