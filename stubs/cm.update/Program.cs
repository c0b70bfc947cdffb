/*
 * Stand-in for the upgrade's updater (cm.update.exe). The upgrade downloads _update.zip beside the
 * program, writes out 7z.exe and this updater, starts it and exits. In its own folder, it waits for
 * CommManager to exit, unpacks _update.zip over that folder with 7z.exe, then deletes the archive.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace CmUpdateStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            string archive = Path.Combine(folder, "_update.zip");
            if (!File.Exists(archive))
            {
                Console.Error.WriteLine("no update archive: " + archive);
                return 1;
            }
            // The program exits right after starting the updater; its files are replaced once it has.
            foreach (Process process in Process.GetProcessesByName("CommManager"))
                process.WaitForExit(10000);

            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(folder, "7z.exe"), "x \"" + archive + "\" -o\"" + folder + "\" -y");
            info.UseShellExecute = false;
            info.WorkingDirectory = folder;
            using (Process unzip = Process.Start(info))
            {
                unzip.WaitForExit();
                if (unzip.ExitCode != 0)
                    return unzip.ExitCode;
            }
            File.Delete(archive);
            return 0;
        }
    }
}
