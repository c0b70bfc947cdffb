/*
 * Runs a message step: logs the module's alias, shows a modal PromptMessage for it and turns the
 * dialog's outcome into an ExecuteResult. A confirmed dialog yields the code held in
 * m_result_code; closing it any other way yields Fail with "终止操作". Exceptions are logged at level
 * 0 and returned as Fail rather than thrown.
 */
using System;

namespace CommManager
{
    /// <summary>
    /// 模块执行器 -- 提示消息
    /// </summary>
    public class PromptMessageModule : BaseModule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="log"></param>
        public PromptMessageModule(delegateAppendLog log)
            : base(log)
        {
        }

        /// <summary>
        /// 执行一个模块
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult er = new ExecuteResult();
            AppendLog("模块【" + module.alias_name_desc + "】", 1);
            try
            {
                er.ReturnCode = ReturnCode.OK;
                er.ReturnMessage = "执行成功";
                PromptMessage pm = new PromptMessage(module);
                // ShowDialog returns true, false or null; only true counts as a choice, so closing
                // the window also ends as Fail.
                if (pm.ShowDialog() == true)
                {
                    er.ReturnMessage = "";
                    // m_result_code is converted with ConvertHelper.ToInt and cast straight to
                    // ReturnCode, so the configured button decides the step's result.
                    er.ReturnCode = (ReturnCode)ConvertHelper.ToInt(pm.m_result_code);
                }
                else
                {
                    er.ReturnCode = ReturnCode.Fail;
                    er.ReturnMessage = "终止操作";
                }
            }
            catch (Exception ex)
            {
                AppendLog("异常:" + ex.Message, 0);
                er.ReturnMessage = ex.Message;
                er.ReturnCode = ReturnCode.Fail;
            }
            return er;
        }
    }
}
