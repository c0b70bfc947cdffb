/*
 * Abstract base for script step modules. It holds the log delegate and the window, shared macro
 * settings, path type and version that CommExecute assigns before each Execute call. It also holds
 * a static dynamic store shared by all modules. GetSharedValue expands a marker-delimited macro in
 * a path to the executable's folder, its parent, or a value an earlier module put in the store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Dynamic;

namespace CommManager
{
    /// <summary>
    /// 所有模块的基类
    /// </summary>
    public abstract class BaseModule
    {
        /// <summary>
        /// 将打印日志的操作委托到主界面
        /// </summary>    
        public delegate void delegateAppendLog(String _log, int type=0);

        /// <summary>
        /// 可以将需要执行的函数委托到主界面执行
        /// </summary>
        public delegateAppendLog AppendLog;

        /// <summary>
        /// 系统共享参数
        /// </summary>
        public SharedEntity m_shared;

        // 共享
        protected static dynamic m_set_shared = new ExpandoObject();
        /// <summary>
        /// The same ExpandoObject seen as a dictionary: a module writes m_set_shared.save_copy_path
        /// and a later one reads m_get_shared["save_copy_path"]. Both fields are static, so values
        /// persist across steps and module instances.
        /// </summary>
        protected static IDictionary<string, object> m_get_shared = m_set_shared;

        public BaseModule(delegateAppendLog log)
        {
            this.AppendLog = log;   // 委托主页写文本的函数
        }

        /// <summary>
        /// 执行模块
        /// </summary>
        /// <param name="module">模块信息</param> 
        /// <returns>返回执行结果</returns>
        public abstract ExecuteResult Execute(ModuleEntity module);

        /// <summary>
        /// 恢复操作
        /// </summary>
        /// <param name="module">模块信息</param> 
        /// <returns>返回执行结果</returns>
        public abstract ExecuteResult Restore(ModuleEntity module);

        /// <summary>
        /// Set by CommExecute before each Execute, so it is still null inside the constructor.
        /// </summary>
        public HomePage m_homePage = null;

        // 当前目录结构0：前面先宏定义，1:根目录，2：父目录
        public int m_common_path_type = 0;

        // 软件版本
        public string m_common_version = string.Empty;
    
        /// <summary>
        /// 获取路径
        /// </summary>
        /// <returns></returns>
        protected string GetSharedValue(string _value)
        {
            // 根据启动exe来的
            DirectoryInfo info = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // 有值
            if (!string.IsNullOrEmpty(_value))
            {
                // 共享变量={base}/AIO_CM/entrance
                string shared_param = StringHelper.SearchStr(_value, m_shared.shared_start_sign, m_shared.shared_end_sign); // 取出base
                // Only the macro name found between the markers is looked up, and Replace swaps
                // every occurrence of that same macro. For example, with markers { and },
                // "{parent}/logs" becomes the path of the executable folder's parent followed by
                // /logs.
                if (!string.IsNullOrEmpty(shared_param))
                {
                    if(shared_param.Equals("root"))
                        return _value.Replace(m_shared.shared_start_sign + "root" + m_shared.shared_end_sign, info.FullName);
                    else if (shared_param.Equals("parent"))
                        return _value.Replace(m_shared.shared_start_sign + "parent" + m_shared.shared_end_sign, info.Parent.FullName);
                    else
                    {
                        // Any name other than root or parent is read from the shared store, and a
                        // name never stored, or a stored null, becomes an empty string.
                        string value = m_get_shared.ContainsKey(shared_param) && m_get_shared[shared_param] != null ? m_get_shared[shared_param].ToString() : "";
                        return _value.Replace(m_shared.shared_start_sign + shared_param + m_shared.shared_end_sign, value);
                    }
                }
                else
                {
                    // A value without a macro is returned unchanged.
                    return _value;
                }
            }
            else
            {
                // An empty value falls back to the script-wide common_path: 1 gives the executable
                // folder, 2 its parent, and anything else an empty string.
                if (m_common_path_type == 1)
                {
                    return info.FullName;
                }
                else if (m_common_path_type == 2)
                {
                    return info.Parent.FullName;
                }
                else
                {
                    return "";
                }
            }           
        }
    }
}
