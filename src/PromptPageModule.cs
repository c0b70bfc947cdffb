using System;

namespace CommManager
{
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
    }
}
