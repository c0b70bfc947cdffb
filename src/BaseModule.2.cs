using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;

namespace CommManager
{
    /// <summary>
    /// 执行模块基类
    /// </summary>

    public abstract class BaseModule
    {
        public delegateAppendLog AppendLog;//用于输出日志控制台
        public SharedEntity m_shared = null;//模块执行共享参数
        protected static dynamic m_set_shared = new ExpandoObject();//共享变量，支持运行时动态类型
        protected static IDictionary<string, object> m_get_shared = m_set_shared;//接收共享参数
        public HomePage m_homePage = null;//主页句柄
        public int m_common_path_type = 0;//路径类型  1 根目录  2 父级目录 3 界面选择

        #region 方法

        //构造函数
        public BaseModule(delegateAppendLog log)
        {
            AppendLog = log;
        }
        /// <summary>
        /// 获取共享值
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        protected string GetSharedValue(string _value)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            if (!string.IsNullOrEmpty(_value))
            {
                //shared_start_sign 共享开始标记 shared_end_sign 共享结束标记
                string value = StringHelper.SearchStr(_value, m_shared.shared_start_sign, m_shared.shared_end_sign);
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Equals("root"))
                    {
                        return _value.Replace(m_shared.shared_start_sign + "root" + m_shared.shared_end_sign, dirInfo.FullName);
                    }
                    else if (value.Equals("parent"))
                    {
                        return _value.Replace(m_shared.shared_start_sign + "parent" + m_shared.shared_end_sign, dirInfo.Parent.FullName);
                    }
                    else
                    {
                        string setVal = m_get_shared[value] != null ? m_get_shared[value].ToString() : "";
                        return _value.Replace(m_shared.shared_start_sign + value + m_shared.shared_end_sign, setVal);
                    }
                }
                else
                {
                    return _value;
                }
            }
            else
            {
                if (m_common_path_type == 1) { return dirInfo.FullName; }//节点参数空，路径设为根目录
                else if (m_common_path_type == 2) { return dirInfo.Parent.FullName; }//节点参数空，路径设为上级目录
                else { return ""; }
            }
        }
        #endregion

        #region 抽象
        //执行
        public abstract ExecuteResult Execute(ModuleEntity module);
        //还原
        public abstract ExecuteResult Restore(ModuleEntity module);
        #endregion

        #region 委托
        public delegate void delegateAppendLog(string _log, int type = 0);//输出到主窗体
        #endregion
    }
}
