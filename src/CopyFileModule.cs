/*
 * Copies a file or folder tree from original_path to save_path, filtered by the copy and not-copy
 * folder and file lists in the module element, after expanding macros in both paths. It stores the
 * expanded save path in the shared store as save_copy_path for later modules. It reports Fail for
 * an invalid or missing source, an invalid target, or any exception.
 */
using System;

namespace CommManager
{
    /// <summary>
    /// 复制文件模块
    /// </summary>
    public class CopyFileModule : BaseModule
    {
        public CopyFileModule(delegateAppendLog log)
            : base(log)
        {

        }
    
        /// <summary>
        /// 复制操作
        /// </summary>
        /// <param name="module">模块信息</param> 
        /// <returns>返回执行结果</returns>
        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult l_ret = new ExecuteResult();
            AppendLog("模块【" + module.alias_name_desc + "】", 1);
            try
            {
                l_ret.ReturnCode = ReturnCode.OK;
                l_ret.ReturnMessage = "执行成功";
                // The filter values are read as raw strings and passed unchanged to
                // FileHelper.CopyDirectory.
                string l_original_path = XmlHelper.GetXmlElementValue(module.xe, "original_path");
                string l_save_path = XmlHelper.GetXmlElementValue(module.xe, "save_path");
                string not_copy_folders = XmlHelper.GetXmlElementValue(module.xe, "not_copy_folders");
                string not_copy_files = XmlHelper.GetXmlElementValue(module.xe, "not_copy_files");
                string copy_files = XmlHelper.GetXmlElementValue(module.xe, "copy_files");
                string copy_folders = XmlHelper.GetXmlElementValue(module.xe, "copy_folders");
                // ********原始文件替换宏定义*******
                l_original_path = GetSharedValue(l_original_path);
                // Macros are expanded before the check, so an empty original_path is tested as the
                // common path folder or an empty string.
                if (!StringHelper.IsCorrectPath(l_original_path))
                {
                    l_ret.ReturnMessage = "路径不合法 original_path:" + l_original_path;
                    l_ret.ReturnCode = ReturnCode.Fail;
                    return l_ret;
                }
                // 判断文件/文件夹是否存在
                bool b = false;
                // The source may be either a file or a directory; the step fails only when neither
                // exists.
                if (System.IO.File.Exists(l_original_path))
                    b = true;
                if (System.IO.Directory.Exists(l_original_path))
                    b = true;
                if(!b)
                {
                    l_ret.ReturnMessage = "复制目录/文件不存在";
                    l_ret.ReturnCode = ReturnCode.Fail;
                    return l_ret;
                }

                // ********保存文件替换宏定义*******
                l_save_path = GetSharedValue(l_save_path);
                if (!StringHelper.IsCorrectPath(l_save_path))
                {
                    l_ret.ReturnMessage = "路径不合法 save_path:" + l_save_path;
                    l_ret.ReturnCode = ReturnCode.Fail;
                    return l_ret;
                }
                // Stored before copying, so the shared value is set even if CopyDirectory then
                // throws.
                m_set_shared.save_copy_path = l_save_path;     // 存储路径宏定义

                AppendLog("开始下复制,请等待...");
                FileHelper.CopyDirectory(l_original_path, l_save_path, copy_folders,copy_files, not_copy_folders, not_copy_files);
                AppendLog("复制成功");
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
