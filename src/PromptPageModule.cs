/*
 * Runs a page step the same way as the message step, but hides the home page while the modal
 * PromptPage is open and shows it again afterwards. A confirmed page yields the code from
 * m_result_code, any other close yields Fail with "终止操作", and exceptions are logged and returned
 * as Fail.
 */
using System;

namespace CommManager
{
    /// <summary>
    /// 模块执行器 -- 提示页面
    /// </summary>
    public class PromptPageModule : BaseModule
    {

        public PromptPageModule(delegateAppendLog log)
            : base(log)
        {

        }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult res = new ExecuteResult();
            AppendLog("模块【" + module.alias_name_desc + "】", 1);
            try
            {
                res.ReturnCode = ReturnCode.OK;
                res.ReturnMessage = "执行成功";
                m_homePage.Hide();
                PromptPage l_pp = new PromptPage(module);
                if ((bool)l_pp.ShowDialog())
                {
                    res.ReturnMessage = "";
                    res.ReturnCode = (ReturnCode)ConvertHelper.ToInt(l_pp.m_result_code);
                }
                else
                {
                    res.ReturnCode = ReturnCode.Fail;
                    res.ReturnMessage = "终止操作";
                }
                m_homePage.Show();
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
