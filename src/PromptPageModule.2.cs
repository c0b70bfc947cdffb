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
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="log"></param>
        public PromptPageModule(delegateAppendLog log)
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
                // The home page is hidden so only the prompt page is visible during the step; it
                // is shown again below once the dialog has closed, whichever way it closed.
                m_homePage.Hide();
                PromptPage pp = new PromptPage(module);
                if (pp.ShowDialog() == true)
                {
                    er.ReturnMessage = "";
                    // The page's chosen code replaces the OK set above, so the result depends
                    // entirely on the button the user pressed.
                    er.ReturnCode = (ReturnCode)ConvertHelper.ToInt(pp.m_result_code);
                }
                else
                {
                    er.ReturnCode = ReturnCode.Fail;
                    er.ReturnMessage = "终止操作";
                }
                m_homePage.Show();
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
