/*
 * Runs the step's comm_param text through CmdHelper.ProcessRunCmd. It reports OK, or Fail when the
 * parameter is empty or an exception is thrown, and CommExecute then matches that code against the
 * step's results.
 */
using System;

namespace CommManager
{
    /// <summary>
    /// Windows 命令行模块
    /// </summary>
    public class CommandModule : BaseModule
    {
        /// <summary>
        /// Windows 命令行
        /// </summary>
        /// <param name="log"></param>
        public CommandModule(BaseModule.delegateAppendLog log)
            : base(log)
        {

        }
        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult l_ret = new ExecuteResult();
            AppendLog("模块【" + module.alias_name_desc + "】", 1);
            try
            {
                // OK is set up front and changes only on an empty command or an exception.
                l_ret.ReturnCode = ReturnCode.OK;
                l_ret.ReturnMessage = "执行成功";

                // 获取参数
                string l_comm_param = XmlHelper.GetXmlElementValue(module.xe, "comm_param");
               
                // An empty command fails before anything runs; with default results, code 1 then
                // goes to cmd_end.
                if (string.IsNullOrEmpty(l_comm_param))
                {
                    l_ret.ReturnMessage = "命令不能为空";
                    l_ret.ReturnCode = ReturnCode.Fail;
                    return l_ret;
                }
                AppendLog("Windows 命令:" + l_comm_param + "程序");
                // 执行命令
                CmdHelper.ProcessRunCmd(l_comm_param);
            }
            catch (Exception ex)
            {
                AppendLog("异常:" + ex.Message);
                l_ret.ReturnMessage = ex.Message;
                l_ret.ReturnCode = ReturnCode.Fail;
            }
            return l_ret;
        }


        public override ExecuteResult Restore(ModuleEntity module)
        {
            // Undo is not available for this module; any call throws.
            throw new NotSupportedException();
        }
    }
}
