/*
 * Resolves the working folder and stores it in m_set_shared.work_path for later modules. Sources
 * are tried in a fixed order: the configured work_path (optionally created first), then the folder
 * of a running process named by process_name, then the program folder or its parent depending on
 * m_common_path_type. Whenever a source yields nothing, the DireChoose dialog asks the user, and
 * its result replaces this method's result.
 */
using System;
using System.IO;
using System.Windows;
using System.Diagnostics;

namespace CommManager
{
    /// <summary>
    /// 选择目录模块
    /// </summary>
    public class DireModule : BaseModule
    {
        public DireModule(delegateAppendLog log) : base(log) { }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult result = new ExecuteResult();
            try
            {
                AppendLog(string.Format("模块【{0}】", module.alias_name_desc), 1);
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";
                string work_path = XmlHelper.GetXmlElementValue(module.xe, "work_path");
                // is_create is read as an attribute of the work_path element, and only the text
                // true, in any letter case, turns creation on.
                string work_path_is_create = XmlHelper.GetXmlAttrib(module.xe.Element("work_path"), "is_create");
                string process_name = XmlHelper.GetXmlElementValue(module.xe, "process_name");
                string file_search_desc = XmlHelper.GetXmlElementValue(module.xe, "file_search_desc");

                bool bIsCreate = false;
                if (!string.IsNullOrEmpty(work_path_is_create) && work_path_is_create.ToLower().Equals("true"))
                {
                    bIsCreate = true;
                }

                if (!string.IsNullOrEmpty(work_path))
                {
                    // With creation on, a value that FileHelper.IsFile accepts gets its parent
                    // directory created, and any other value is created as a directory itself, so
                    // the existence check below can then succeed.
                    if (bIsCreate)
                    {
                        if (!FileHelper.IsFile(work_path))
                        {
                            if (!Directory.Exists(work_path))
                            {
                                Directory.CreateDirectory(work_path);
                            }
                        }
                        else
                        {
                            if (!Directory.Exists(Path.GetDirectoryName(work_path)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(work_path));
                            }
                        }
                    }                                    

                    // A directory is used as is and a file stands for its containing folder; if
                    // neither exists, for example when creation is off and the path is missing,
                    // the user must choose.
                    string _dire = string.Empty;
                    if (Directory.Exists(work_path)) _dire = work_path;
                    else if (File.Exists(work_path)) _dire = Path.GetDirectoryName(work_path);

                    if (!string.IsNullOrEmpty(_dire))
                    {
                        AppendLog("目录直接配置:" + _dire, 0);

                        m_set_shared.work_path = _dire;
                    }
                    else
                    {
                        AppendLog("目录不存在,界面选择路径", 0);

                        // ChoosePath builds its own result, so the preset OK result of this method
                        // is discarded on this branch.
                        return ChoosePath(module.alias_name_desc, file_search_desc);
                    }
                }
                else if (!string.IsNullOrEmpty(process_name))
                {
                    AppendLog("通过进程获取路径", 0);

                    // An empty string here means no matching process or an error while reading its
                    // path; both fall back to the dialog.
                    string processPath = GetProcessesPath(process_name);

                    if (!string.IsNullOrEmpty(processPath))
                    {
                        m_set_shared.work_path = Path.GetDirectoryName(processPath);
                    }
                    else
                    {
                        AppendLog("进程获取路径失败,界面选择路径", 0);
                        return ChoosePath(module.alias_name_desc, file_search_desc);
                    }
                }
                else
                {
                    // With neither work_path nor process_name configured, m_common_path_type picks
                    // the folder: 1 means the application base directory, 2 means its parent, and
                    // any other value asks the user.
                    DirectoryInfo temp_dire = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                    if (m_common_path_type == 1)
                    {
                        AppendLog("程序根目录:" + temp_dire.FullName, 0);
                        m_set_shared.work_path = temp_dire.FullName;
                    }
                    else if (m_common_path_type == 2)
                    {
                        AppendLog("程序父级目录:" + temp_dire.Parent.FullName, 0);
                        m_set_shared.work_path = temp_dire.Parent.FullName;
                    }
                    else
                    {
                        AppendLog("界面选择路径", 0);
                        return ChoosePath(module.alias_name_desc, file_search_desc);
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


        /// <summary>
        /// 获取进程路径
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetProcessesPath(string name)
        {
            string str = string.Empty;
            try
            {
                // Every match overwrites str, so with several processes of that name the path of
                // the last one in the array is returned, and an empty array returns an empty
                // string.
                Process[] myProcesses = Process.GetProcessesByName(name);
                foreach (Process myProcess in myProcesses)
                {
                    str = myProcess.MainModule.FileName;//返回此进程的完整路径。
                    myProcess.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Reading MainModule can throw, for example for a process the current one may not
                // inspect; any exception gives an empty string, so the caller falls back to the
                // dialog.
                AppendLog("进程路径获取失败:" + ex.Message, 0);
                return "";
            }
            return str;
        }

        /// <summary>
        /// 选择路径
        /// </summary>
        /// <param name="_name"></param>
        /// <param name="_file_search_desc"></param>
        /// <returns></returns>
        private ExecuteResult ChoosePath(string _name, string _file_search_desc)
        {
            ExecuteResult result = new ExecuteResult();

            CommManager.DireChoose win = new CommManager.DireChoose();
            win.m_title = _file_search_desc;
            if (string.IsNullOrEmpty(win.m_title)) win.m_title = "选择" + _name + "路径";
            win.m_type = 0;
            if (win.ShowDialog() == true)
            {
                if (!string.IsNullOrEmpty(win.m_path))
                {
                    // The folder of the chosen path is stored rather than the path itself, so
                    // choosing C:\App\run.exe stores C:\App.
                    m_set_shared.work_path = Path.GetDirectoryName(win.m_path);

                    result.ReturnMessage = "执行成功";
                    result.ReturnCode = ReturnCode.OK;
                }
                else
                {
                    // Cancelling or an empty choice clears work_path so no earlier value survives,
                    // and the step fails.
                    m_set_shared.work_path = "";

                    result.ReturnCode = ReturnCode.Fail;
                    result.ReturnMessage = "选择路径为空";
                }
            }
            else
            {
                m_set_shared.work_path = "";

                result.ReturnCode = ReturnCode.Fail;
                result.ReturnMessage = "取消选择路径";
            }

            return result;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }
    }
}
