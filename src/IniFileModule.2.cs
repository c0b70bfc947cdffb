using System;
using System.IO;

namespace CommManager
{
    public class IniFileModule : BaseModule
    {
        #region 构造函数
        public IniFileModule(delegateAppendLog log) : base(log) { }
        #endregion

        #region 方法

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult result = new ExecuteResult();
            AppendLog.Invoke("模块【" + module.alias_name_desc + "】", 1);

            try
            {
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";
                string ini_file_path = XmlHelper.GetXmlElementValue(module.xe, "ini_file_path");
                string ini_section = XmlHelper.GetXmlElementValue(module.xe, "ini_section");
                string ini_key = XmlHelper.GetXmlElementValue(module.xe, "ini_key");
                string key_seq = XmlHelper.GetXmlAttrib(module.xe.Element("ini_key"), "key_seq");
                //是否自动追加ini_key key_seq='true'
                bool keySeq = false;
                if (!string.IsNullOrEmpty(key_seq) && key_seq.ToLower().Equals("true"))
                { keySeq = true; }

                string ini_key_value = XmlHelper.GetXmlElementValue(module.xe, "ini_key_value");

                //获取共享路径 
                ini_file_path = GetSharedValue(ini_file_path);
                //检测文件合法性 
                if (!StringHelper.IsCorrectPath(ini_file_path))
                {
                    result.ReturnMessage = "路径不合法 ini_file_path:" + ini_file_path;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }
                //检测文件存在
                if (!File.Exists(ini_file_path))
                {
                    result.ReturnMessage = "ini对应文件不存在";
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                IniFileHelper iniFileHelper = new IniFileHelper(ini_file_path);

                //获取共享参数
                ini_key_value = GetSharedValue(ini_key_value);

                if (!string.IsNullOrEmpty(ini_key_value))
                {
                    string[] sIni_key = ini_key.Split(',');
                    string[] sIni_key_value = ini_key_value.Split(',');
                    int i = 0;
                    foreach (string val in sIni_key_value)
                    {
                        if (sIni_key.Length > 1)
                            keySeq = false;
                        if (keySeq)//自动追加key(key1=,key2=)
                            iniFileHelper.WriteInivalue(ini_section, ini_key + i.ToString(), val);
                        else//确定key赋值
                        {
                            if (sIni_key.Length < sIni_key_value.Length)
                            {
                                result.ReturnMessage = "ini 文件键值不匹配,无法赋值";
                                result.ReturnCode = ReturnCode.Fail;
                                return result;
                            }
                            iniFileHelper.WriteInivalue(ini_section, sIni_key[i], val);
                        }
                        i++;
                    }
                }
            }

            catch (Exception ex)
            {
                AppendLog.Invoke("异常:" + ex.Message);
                result.ReturnMessage = ex.Message;
                result.ReturnCode = ReturnCode.Fail;
            }

            return result;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
