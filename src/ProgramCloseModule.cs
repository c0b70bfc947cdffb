/*
 * Stops the programs listed in process_path and, optionally, deletes their shortcuts through
 * ShortcutHelper. Each comma-separated path is resolved, validated and, unless hidden_program is
 * set, must exist on disk. Processes are then ended either by image name through taskkill or by
 * scanning all processes for ones running from the program's folder. The counter i walks the paths
 * so that names in program_hotkeys_del can be matched by position.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace CommManager
{
    /// <summary>
    /// 结束进程模块
    /// </summary>
    public class ProgramCloseModule : BaseModule
    {
        public ProgramCloseModule(delegateAppendLog log) : base(log) { }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult result = new ExecuteResult();
            AppendLog(string.Format("模块【{0}】", module.alias_name_desc), 1);
            try
            {
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";
                string process_path = XmlHelper.GetXmlElementValue(module.xe, "process_path");
                string process_del = XmlHelper.GetXmlElementValue(module.xe, "program_hotkeys_del");

                process_path = GetSharedValue(process_path);
                string[] paths = process_path.Split(",".ToCharArray());
                int i = 0;
                foreach (string path in paths)
                {
                    process_path = path;
                    // GetFullPath turns a relative entry into an absolute one against the current
                    // directory before validation.
                    process_path = System.IO.Path.GetFullPath(process_path);
                    if (!StringHelper.IsCorrectPath(process_path))
                    {
                        result.ReturnMessage = "程序路径不合法 process_path:" + process_path;
                        result.ReturnCode = ReturnCode.Fail;
                        return result;
                    }

                    // hidden_program comes from the one process_path element, so it applies to
                    // every path; when it is unset or false, the exe must exist.
                    string hidden_program = XmlHelper.GetXmlAttrib(module.xe.Element("process_path"), "hidden_program");
                    if (string.IsNullOrEmpty(hidden_program)) hidden_program = "false";
                    if (hidden_program.ToLower().Equals("false"))
                    {
                        if (!File.Exists(process_path))
                        {
                            result.ReturnMessage = "程序exe文件不存在";
                            result.ReturnCode = ReturnCode.Fail;
                            return result;
                        }
                    }

                    string process_file = Path.GetFileName(process_path);

                    if (hidden_program.ToLower().Equals("true"))
                    {
                        AppendLog("关闭" + process_file + "程序", 0);
                        // This branch ends every process with that image name, together with its
                        // child processes, wherever it runs from.
                        CmdHelper.ProcessRunCmd("taskkill /f /t /im  \"" + process_file + "\"");
                    }
                    else
                    {
                        string process_dir = Path.GetDirectoryName(process_path);

                        Process[] process = Process.GetProcesses();
                        for (int k = 0; k < process.Length; k++)
                        {
                            try
                            {
                                // The current application is skipped so it never ends itself;
                                // processes whose MainModule cannot be read throw and are skipped
                                // by the empty catch.
                                if (process[k].MainModule.ModuleName.Equals(AppDomain.CurrentDomain.FriendlyName)) continue;

                                // Matching is a substring test on the full file name with the folder's
                                // trailing separator, so any process started from the program's
                                // folder or below it is ended, but none from a sibling folder whose
                                // name merely begins the same way.
                                if (process[k].MainModule.FileName.Contains(process_dir.TrimEnd('\\') + "\\"))
                                {
                                    process[k].Kill();
                                }

                                // Separately, any process whose module name contains sx_ is ended,
                                // whatever its folder.
                                if (process[k].MainModule.ModuleName.IndexOf("sx_") != -1)
                                {
                                    process[k].Kill();
                                }
                            }
                            catch(Exception) { }
                            finally { process[k].Dispose(); }
                        }
                    }
                    if (!string.IsNullOrEmpty(process_del))
                    {
                        if (process_del.ToLower().Equals("true"))
                        {
                            // A missing or empty name attribute falls back to the exe file name
                            // without its extension.
                            string tempName = (string)module.xe.Element("program_hotkeys_del").Attribute("name");
                            if (string.IsNullOrEmpty(tempName)) tempName = process_file.Substring(0, process_file.LastIndexOf("."));
                            else
                            {
                                string[] goalArr = tempName.Split(',');
                                if (goalArr.Length > 1)
                                {
                                    // With several names, path i uses name i and wraps to the
                                    // first once the names run out: paths a,b,c with names x,y
                                    // give x, y, then x, after which i continues at 1.
                                    if (i > goalArr.Length - 1) i = 0;
                                    tempName = goalArr[i];
                                }
                                else tempName = goalArr[0];
                            }
                            ShortcutHelper.DeleteShortcut(tempName);
                            AppendLog("删除" + tempName + "快捷方式", 0);                  
                        }
                    }
                    i++;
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
