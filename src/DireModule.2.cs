using System;
using System.Windows;
using System.IO;
using System.Windows.Forms;

namespace CommManager
{
    public class DireModule : BaseModule
    {
        #region 构造函数
        public DireModule(delegateAppendLog log) : base(log) { }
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
            try
            {
                AppendLog.Invoke("模块【" + module.alias_name_desc + "】", 1);
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";

                string work_path = XmlHelper.GetXmlElementValue(module.xe, "work_path");
                string is_create = XmlHelper.GetXmlAttrib(module.xe.Element("work_path"), "is_create");
                string process_name = XmlHelper.GetXmlElementValue(module.xe, "process_name");
                string file_search_desc = XmlHelper.GetXmlElementValue(module.xe, "file_search_desc");

                bool isCreate = false;
                if (!string.IsNullOrEmpty(is_create) && is_create.ToLower().Equals("true"))
                { isCreate = true; }

                if (!string.IsNullOrEmpty(work_path))
                {
                    if (isCreate)//是否要创建文件夹
                    {
                        if (!FileHelper.IsFile(work_path))//目录
                        {
                            if (!Directory.Exists(work_path))
                            {
                                Directory.CreateDirectory(work_path);
                            }
                        }
                        else//文件
                        {
                            if (!Directory.Exists(Path.GetDirectoryName(work_path)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(work_path));
                            }
                        }
                    }

                    string workPath = string.Empty;
                    if (Directory.Exists(work_path))
                        workPath = work_path;
                    else if (File.Exists(work_path))
                        workPath = Path.GetDirectoryName(work_path);

                    if (!string.IsNullOrEmpty(workPath))
                    {
                        AppendLog.Invoke("目录直接配置:" + workPath);
                        m_set_shared.work_path = workPath;       //当前共享参数赋值
                    }
                    else
                    {
                        AppendLog.Invoke("目录不存在,界面选择路径");
                        return ChoosePath(module.alias_name_desc, file_search_desc);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(process_name))
                    {
                        AppendLog.Invoke("通过进程获取路径");
                        string processPath = GetProcessesPath(process_name);
                        if (!string.IsNullOrEmpty(processPath))
                        {
                            m_set_shared.work_path = Path.GetDirectoryName(processPath);    //当前共享参数赋值
                        }
                        else
                        {
                            AppendLog.Invoke("进程获取路径失败,界面选择路径");
                            return ChoosePath(module.alias_name_desc, file_search_desc);
                        }
                    }
                    else
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                        if (m_common_path_type == 1)
                        {
                            AppendLog.Invoke("程序根目录:" + dirInfo.FullName);
                            m_set_shared.work_path = dirInfo.FullName;  //当前共享参数赋值
                        }
                        else if (m_common_path_type == 2)
                        {
                            AppendLog.Invoke("程序父级目录:" + dirInfo.Parent.FullName);
                            m_set_shared.work_path = dirInfo.Parent.FullName;  //当前共享参数赋值
                        }
                        else
                        {
                            AppendLog.Invoke("界面选择路径");
                            return ChoosePath(module.alias_name_desc, file_search_desc);
                        }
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

        /// <summary>
        /// 获取进程路径
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetProcessesPath(string name)
        {
            string processesPath = string.Empty;
            try
            {
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(name);
                foreach (System.Diagnostics.Process p in processes)
                {
                    processesPath = p.MainModule.FileName.ToString();
                }
            }
            catch (Exception ex)
            {
                AppendLog.Invoke("进程路径获取失败:" + ex.Message);
                return "";
            }
            return processesPath;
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
            DireChoose dirWin = new DireChoose();//选择目录
            dirWin.m_title = _file_search_desc;
            if (string.IsNullOrEmpty(dirWin.m_title))
                dirWin.m_title = "选择" + _name + "路径";
            dirWin.m_type = 0;//选择文件
            if (dirWin.ShowDialog() == true)
            {
                if (!string.IsNullOrEmpty(dirWin.m_path))
                {
                    m_set_shared.work_path = Path.GetDirectoryName(dirWin.m_path); //当前共享参数赋值
                    result.ReturnMessage = "执行成功";
                    result.ReturnCode = ReturnCode.OK;
                }
                else
                {
                    //当前共享参数赋值
                    m_set_shared.work_path = "";
                    result.ReturnCode = ReturnCode.Fail;
                    result.ReturnMessage = "选择路径为空";
                }
            }
            else
            {
                //当前共享参数赋值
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

        #endregion
    }
}
