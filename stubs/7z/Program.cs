/*
 * Stand-in for 7-Zip's command line program (7z.exe), which the upgrade writes out beside the
 * program for cm.update to call. It knows the one command used there, for zip archives only:
 *     7z x ARCHIVE -oFOLDER -y
 * which extracts every entry with its folders into FOLDER, overwriting files already there.
 * Exit code 0 is success, 2 a fatal error, as with 7-Zip.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace SevenZipStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || args[0] != "x")
            {
                Console.Error.WriteLine("usage: 7z x ARCHIVE -oFOLDER -y");
                return 2;
            }
            string archive = args[1];
            string folder = Directory.GetCurrentDirectory();
            foreach (string arg in args)
            {
                if (arg.StartsWith("-o"))
                    folder = arg.Substring(2);
            }
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(archive))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string target = Path.Combine(folder, entry.FullName);
                        if (entry.FullName.EndsWith("/"))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ERROR: " + ex.Message);
                return 2;
            }
            Console.WriteLine("Everything is Ok");
            return 0;
        }
    }
}
