using System;
using System.IO;
using System.Windows;

namespace CommManager
{
    public class DeleteFileModule : BaseModule
    {
        #region 构造函数
        public DeleteFileModule(delegateAppendLog log) : base(log) { }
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
                string del_path = XmlHelper.GetXmlElementValue(module.xe, "del_path");
                string not_del_folders = XmlHelper.GetXmlElementValue(module.xe, "not_del_folders");
                string not_del_files = XmlHelper.GetXmlElementValue(module.xe, "not_del_files");


                //获取共享路径 
                del_path = GetSharedValue(del_path);
                //检测路径合法性
                if (!StringHelper.IsCorrectPath(del_path))
                {
                    result.ReturnMessage = "路径不合法 del_path:" + del_path;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }
                bool isExits = false;
                if (File.Exists(del_path)) isExits = true;
                if (!isExits && Directory.Exists(del_path)) isExits = true;
                if (!isExits)
                {
                    result.ReturnMessage = "删除目录/文件不存在";
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }
                AppendLog.Invoke("开始删除,请等待...");
                FileHelper.DeleteDirectory(del_path, not_del_folders, not_del_files);
                AppendLog.Invoke("删除成功");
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
