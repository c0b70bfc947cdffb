/*
 * Deletes a configured file or folder tree while keeping the configured folder and file
 * exclusions. The path is first passed through GetSharedValue, then checked with
 * StringHelper.IsCorrectPath and for existence. Only after those checks does
 * FileHelper.DeleteDirectory run, with both exclusion strings passed exactly as read from
 * module.xe.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CommManager
{
    /// <summary>
    /// 删除目录or文件模块
    /// </summary>
    public class DeleteFileModule : BaseModule
    {
        public DeleteFileModule(delegateAppendLog log) : base(log) { }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult result = new ExecuteResult();
            AppendLog(string.Format("模块【{0}】", module.alias_name_desc), 1);
            try
            {
                // The result starts as OK, and each check below overwrites it with Fail and
                // returns early, so reaching the end without an exception means success.
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";

                string del_path = XmlHelper.GetXmlElementValue(module.xe, "del_path");
                string not_del_folders = XmlHelper.GetXmlElementValue(module.xe, "not_del_folders");
                string not_del_files = XmlHelper.GetXmlElementValue(module.xe, "not_del_files");

                del_path = GetSharedValue(del_path);
                if (!StringHelper.IsCorrectPath(del_path))
                {
                    result.ReturnMessage = "路径不合法 del_path:" + del_path;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                // Either an existing file or an existing directory passes, so a missing path fails
                // here with its own message rather than inside the delete helper.
                bool bCorrect = false;
                if (File.Exists(del_path)) bCorrect = true;
                if (!bCorrect && Directory.Exists(del_path)) bCorrect = true;
                if (!bCorrect)
                {
                    result.ReturnMessage = "删除目录/文件不存在";
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                AppendLog("开始删除,请等待...", 0);

                FileHelper.DeleteDirectory(del_path, not_del_folders, not_del_files);

                AppendLog("删除成功", 0);
            }
            catch (Exception ex)
            {
                AppendLog("异常:" + ex.Message, 0);
                result.ReturnMessage = ex.Message;
                result.ReturnCode = ReturnCode.Fail;
            }
            return result;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }
    }
}
