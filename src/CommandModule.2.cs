using System;

namespace CommManager
{
    public class CommandModule : BaseModule
    {
        #region 构造函数
        public CommandModule(delegateAppendLog log) : base(log) { }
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
            AppendLog.Invoke("模块【" + module.alias_name_desc + "】", 1);
            try
            {
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";

                string comm_param = XmlHelper.GetXmlElementValue(module.xe, "comm_param");
                if (string.IsNullOrEmpty(comm_param))
                {
                    result.ReturnMessage = "命令不能为空";
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }
                AppendLog.Invoke("Windows 命令:" + comm_param + "程序");
                CmdHelper.ProcessRunCmd(comm_param);
            }

            catch (Exception ex)
            {
                AppendLog.Invoke("异常:" + ex.Message);
                result.ReturnMessage = ex.Message;
                result.ReturnCode = ReturnCode.Fail;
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
