/*
 * Static string helpers that extract the text between two markers, check a folder path against
 * character rules, and cut a string at its last marker.
 */
using System;
using System.Text.RegularExpressions;

namespace CommManager
{
    public class StringHelper
    {
        /// <summary>
        /// 将字符串s1里介于s2和s3之间的子串取出来。
        /// 如果s1为空，返回s1。
        /// 如果出异常，返回""。
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <param name="s3"></param>
        /// <returns></returns>
        public static string SearchStr(string s1, string s2, string s3)
        {
            try
            {
                if (!string.IsNullOrEmpty(s1))
                {
                    // For "a[b]c" with "[" and "]", start = 1 + 1 = 2 and end = 3, giving "b". If
                    // s2 is missing, "" comes back; if s3 is, end is -1, Substring throws and ""
                    // comes back too.
                    if (s1.IndexOf(s2, 0) < 0)
                        return "";
                    int start = s1.IndexOf(s2, 0) + s2.Length;
                    int end = s1.IndexOf(s3, start);
                    return s1.Substring(start, end - start);
                }
                else
                    return s1;
                    
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 验证文件夹路径是否符合规范
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsCorrectPath(string path)
        {
            //windows 系统下禁止出现  / : * ? " < > |
            Regex reg = new Regex("^([a-zA-Z]:" + "\\\\" + ")?" + @"[^\/\:\*\?\" + "\"" + @"\<\>\|" + @"\,]*$");
            // Both patterns must match. The first allows ':' only in a leading drive prefix such
            // as "C:\". The second bans $ { } and rejects an empty string. A null path throws.
            Match match = reg.Match(path);
            if (!match.Success)
            {
                return false;
            }
            else
            {
                reg = new Regex(@"^[^\/\*\?" + @"\$\{\}\" + "\"" + @"\<\>\|" + @"\,]+$");
                match = reg.Match(path);
                if (!match.Success)
                {
                    return false;
                }
                else
                {
                     return reg.IsMatch(path);
                }

            }
        }

        /// <summary>
        /// 只保留字符串中的数字,如 "V1.2.3" 返回 "123"
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string OnlyNumber(string str)
        {
            if (string.IsNullOrEmpty(str))
                return "";
            return Regex.Replace(str, @"[^0-9]", "");
        }

        public static string DelLastChar(string str, string strchar)
        {
            // Keeps the text before the last strchar, so "a,b,c" with "," gives "a,b". If strchar
            // is absent, Substring(0, -1) throws.
            return str.Substring(0, str.LastIndexOf(strchar));
        }
    }
}
