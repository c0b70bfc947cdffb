/*
 * Writes values into an INI file in managed code, the way the Windows profile API does: a key's
 * value is replaced in place, a missing key is added at the end of its section, and a missing
 * section is added at the end of the file. Section and key names are compared ignoring case, and
 * every other line is kept as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CommManager
{
    /// <summary>
    /// ini 文件写入
    /// </summary>
    public class IniFileHelper
    {
        private string m_path;

        public IniFileHelper(string path)
        {
            m_path = path;
        }

        /// <summary>
        /// 写入 ini 键值
        /// </summary>
        /// <param name="section">节点</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void WriteInivalue(string section, string key, string value)
        {
            List<string> lines = new List<string>();
            Encoding encoding = Encoding.Default;
            if (File.Exists(m_path))
            {
                using (StreamReader reader = new StreamReader(m_path, Encoding.Default, true))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        lines.Add(line);
                    encoding = reader.CurrentEncoding;
                }
            }

            // 节点所在行,节点内最后一个非空行
            int section_index = -1;
            int last_index = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    if (section_index >= 0)
                        break;
                    if (text.Substring(1, text.Length - 2).Trim().Equals(section, StringComparison.OrdinalIgnoreCase))
                        section_index = last_index = i;
                    continue;
                }
                if (section_index < 0 || text.Length == 0)
                    continue;
                last_index = i;
                int pos = lines[i].IndexOf('=');
                if (pos > 0 && !text.StartsWith(";") && lines[i].Substring(0, pos).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    // 键已存在,替换值
                    lines[i] = lines[i].Substring(0, pos) + "=" + value;
                    Save(lines, encoding);
                    return;
                }
            }

            if (section_index >= 0)
            {
                lines.Insert(last_index + 1, key + "=" + value);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            Save(lines, encoding);
        }

        private void Save(List<string> lines, Encoding encoding)
        {
            File.WriteAllText(m_path, string.Join("\r\n", lines) + "\r\n", encoding);
        }
    }
}
