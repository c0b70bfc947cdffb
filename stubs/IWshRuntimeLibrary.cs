/*
 * Stand-in for the Windows Script Host Object Model (the COM library IWshRuntimeLibrary), which
 * exists only on Windows; the build compiles this file in its place elsewhere. It holds just what
 * ShortcutHelper calls. CreateShortcut opens a shortcut file: an existing one gives back the
 * properties stored in it, and Save writes them to it as "name=value" lines, a plain text form of
 * this stand-in's own rather than the Windows .lnk format.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public WshShortcut(string path)
        {
            FullName = Path.GetFullPath(path);
            if (File.Exists(FullName))
            {
                foreach (string line in File.ReadAllLines(FullName))
                {
                    int pos = line.IndexOf('=');
                    if (pos > 0)
                        m_values[line.Substring(0, pos)] = line.Substring(pos + 1);
                }
            }
        }

        public string FullName { get; private set; }
        public string TargetPath { get { return Get("TargetPath"); } set { m_values["TargetPath"] = value; } }
        public string WorkingDirectory { get { return Get("WorkingDirectory"); } set { m_values["WorkingDirectory"] = value; } }
        public int WindowStyle { get { int style; return int.TryParse(Get("WindowStyle"), out style) ? style : 1; } set { m_values["WindowStyle"] = value.ToString(); } }
        public string Description { get { return Get("Description"); } set { m_values["Description"] = value; } }
        public string IconLocation { get { return Get("IconLocation"); } set { m_values["IconLocation"] = value; } }

        private string Get(string name)
        {
            string value;
            return m_values.TryGetValue(name, out value) ? value : "";
        }

        public void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in m_values)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FullName, lines);
        }
    }
}
