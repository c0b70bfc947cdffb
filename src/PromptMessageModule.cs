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
        public PromptMessageModule(delegateAppendLog log)
            : base(log)
        {

        }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult res = new ExecuteResult();
            AppendLog("模块【" + module.alias_name_desc + "】",1);
            try
            {
                res.ReturnCode = ReturnCode.OK;
                res.ReturnMessage = "执行成功";

                PromptMessage cp = new PromptMessage(module.xe);
                if ((bool)cp.ShowDialog())
                {
                    res.ReturnMessage = "";
                    res.ReturnCode = (ReturnCode)ConvertHelper.ToInt(cp.m_result_code);
                }
                else
                {
                    res.ReturnCode = ReturnCode.Fail;
                    res.ReturnMessage = "终止操作";
                }
            }
            catch (Exception ex)
            {
                AppendLog("异常:" + ex.Message,0);
                res.ReturnMessage = ex.Message;
                res.ReturnCode = ReturnCode.Fail;
            }
            return res;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }
    }
}
