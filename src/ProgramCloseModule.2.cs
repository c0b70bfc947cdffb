using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
namespace CommManager
{
    /// <summary>
    ///  关闭进程
    /// </summary>
    public class ProgramCloseModule : BaseModule
    {
        public ProgramCloseModule(BaseModule.delegateAppendLog log)
            : base(log)
        {

            
        }
        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult result = new ExecuteResult();

            AppendLog("模块【" + module.alias_name_desc + "】", 1);

            try
            {
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";
                string path = XmlHelper.GetXmlElementValue(module.xe, "process_path");//路径
                //是否删除快捷方式
                string program_hotkeys_del = XmlHelper.GetXmlElementValue(module.xe, "program_hotkeys_del");
                
                path = GetSharedValue(path);
                   
                   
                string[] names = path.Split(',');
                int index = 0;
                foreach (string tmp in names)
                {
                    path = tmp;

                    path = Path.GetFullPath(path);//不能是相对路径，否则会报错c：\windens\system32不存在

                    if (!StringHelper.IsCorrectPath(path))
                    {
                        result.ReturnMessage = "程序路径不合法 process_path:" + path;
                        result.ReturnCode = ReturnCode.Fail;
                        return result;

                    }

                    //默认为false(隐藏程序，打开其他标识)  
                    string hidden_program = XmlHelper.GetXmlAttrib(module.xe.Element("process_path"), "hidden_program");
                    if (string.IsNullOrEmpty(hidden_program))
                        hidden_program = "false";
                    //开始关闭程序
                    if (hidden_program.ToLower().Equals("false"))
                    {
                        if (!File.Exists(path))
                        {
                            result.ReturnMessage = "程序exe文件不存在";
                            result.ReturnCode = ReturnCode.Fail;
                            return result;
                        }

                    }

                    string processName = Path.GetFileName(path);//程序的进程名字。

                    if (hidden_program.Equals("true"))//程序来运行。指通过命令行来关闭网关。
                    {

                        AppendLog("关闭" + processName + "程序", 0);

                        CmdHelper.ProcessRunCmd("taskkill /f /t /im \"" + processName + "\"");//关闭到程序静默运行了。

                    }
                    else//指代关闭所有相同路径的程序
                    {
                        String directoryName = Path.GetDirectoryName(path);//程序路径

                        Process[] ps = System.Diagnostics.Process.GetProcesses();
                        for (int i = 0; i < ps.Length; i++)
                        {

                            //如果进程名字相同

                            try
                            {

                                if (ps[i].MainModule.ModuleName.Equals(AppDomain.CurrentDomain.FriendlyName))
                                    continue;

                                if (ps[i].MainModule.FileName.Contains(directoryName))
                                {
                                    ps[i].Kill();

                                }
                                //关闭所有程序
                                if (ps[i].MainModule.ModuleName.IndexOf("sx_") != -1)
                                {
                                    ps[i].Kill();
                                }
                            }
                            catch (Exception)
                            {

                                continue;
                            }



                        }

                    }
                    if (!string.IsNullOrEmpty(program_hotkeys_del))
                    {
                        if (program_hotkeys_del.ToLower().Equals("true"))
                        {
                            string arys = (string)module.xe.Element("program_hotkeys_del").Attribute("name");
                            if (string.IsNullOrEmpty(arys))
                                arys = processName.Substring(0, processName.LastIndexOf("."));
                            else
                            {
                                string[] names2 = arys.Split(',');
                                if (names2.Length > 1)
                                {
                                    if (index > names2.Length - 1)
                                        index = 0;
                                    arys = names2[index];

                                }
                                else
                                    arys = names2[0];
                            }


                            //删除程序快捷方式，视情况而定
                            ShortcutHelper.DeleteShortcut(arys);
                            AppendLog("删除" + arys + "快捷方式", 0);
                        }
                    }
                    index++;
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
    }
}
