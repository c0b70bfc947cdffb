/*
 * Writes one or more values into a section of an existing INI file through IniFileHelper. The file
 * path and the value list are resolved with GetSharedValue. Keys and values are comma-separated
 * lists paired by position; alternatively, with key_seq, a single key is numbered once per value.
 */
using System;
using System.IO;
using System.Windows;

namespace CommManager
{
    /// <summary>
    /// ini文件写入模块
    /// </summary>
    public class IniFileModule : BaseModule
    {
        public IniFileModule(delegateAppendLog log) : base(log) { }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult result = new ExecuteResult();
            AppendLog(string.Format("模块【{0}】", module.alias_name_desc), 1);
            try
            {
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";
                string ini_file_path = XmlHelper.GetXmlElementValue(module.xe, "ini_file_path");
                string ini_section = XmlHelper.GetXmlElementValue(module.xe, "ini_section");
                string ini_key = XmlHelper.GetXmlElementValue(module.xe, "ini_key");
                string ini_key_seq = XmlHelper.GetXmlAttrib(module.xe.Element("ini_key"), "key_seq");
                bool bKeySeq = false;
          
                // key_seq is an attribute of the ini_key element, and only the text true, in any
                // letter case, enables numbered keys.
                if (!string.IsNullOrEmpty(ini_key_seq) && ini_key_seq.ToLower().Equals("true"))
                {
                    bKeySeq = true;
                }

                string ini_key_value = XmlHelper.GetXmlElementValue(module.xe, "ini_key_value");

                // Only the path and the values pass through GetSharedValue; section and key names
                // are used as read.
                ini_file_path = GetSharedValue(ini_file_path);
                if (!StringHelper.IsCorrectPath(ini_file_path))
                {
                    result.ReturnMessage = "路径不合法 ini_file_path:" + ini_file_path;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }
                if (!File.Exists(ini_file_path))
                {
                    result.ReturnMessage = "ini对应文件不存在";
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                IniFileHelper ini = new IniFileHelper(ini_file_path);
                ini_key_value = GetSharedValue(ini_key_value);
                // An empty value list writes nothing and still returns OK.
                if (!string.IsNullOrEmpty(ini_key_value))
                {
                    string[] keys = ini_key.Split(',');
                    string[] values = ini_key_value.Split(',');
                    int j = 0;
                    foreach (string value in values)
                    {
                        // Numbered keys apply only when ini_key holds a single name; with key_seq
                        // on and key Server, values a,b write Server0=a and Server1=b.
                        if (keys.Length > 1) bKeySeq = false;
                        if (bKeySeq)
                            ini.WriteInivalue(ini_section, ini_key + j, value);
                        else
                        {
                            // Both lengths are fixed, so this fails on the first value before any
                            // write, for example with keys k1,k2 and values v1,v2,v3; surplus keys
                            // are allowed and are left untouched.
                            if (keys.Length < values.Length) 
                            {
                                result.ReturnMessage = "ini 文件键值不匹配,无法赋值";
                                result.ReturnCode = ReturnCode.Fail;
                                return result;                            
                            }
                            ini.WriteInivalue(ini_section, keys[j], value);
                        }
                        j++;
                    }
                }
            }
            catch (Exception ex)
            {
                AppendLog("异常:" + ex.Message, 0);
                result.ReturnMessage = ex.Message;
                result.ReturnCode = ReturnCode.Fail;
            }
            return result;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }
    }
}
