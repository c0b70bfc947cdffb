using System;
using System.IO;

namespace CommManager
{
    public class CopyFileModule : BaseModule
    {
        #region 构造函数
        public CopyFileModule(delegateAppendLog log) : base(log) { }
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
                string original_path = XmlHelper.GetXmlElementValue(module.xe, "original_path");
                string save_path = XmlHelper.GetXmlElementValue(module.xe, "save_path");
                string not_copy_folders = XmlHelper.GetXmlElementValue(module.xe, "not_copy_folders");
                string not_copy_files = XmlHelper.GetXmlElementValue(module.xe, "not_copy_files");
                string copy_files = XmlHelper.GetXmlElementValue(module.xe, "copy_files");
                string copy_folders = XmlHelper.GetXmlElementValue(module.xe, "copy_folders");

                //获取共享路径
                original_path = GetSharedValue(original_path);
                //检测路径合法性
                if (!StringHelper.IsCorrectPath(original_path))
                {
                    result.ReturnMessage = "路径不合法 original_path:" + original_path;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }
                bool isExits = false;
                if (File.Exists(original_path)) isExits = true;
                if (!isExits && Directory.Exists(original_path)) isExits = true;
                if (!isExits)
                {
                    result.ReturnMessage = "复制目录/文件不存在";
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                //获取共享路径 
                save_path = GetSharedValue(save_path);
                //检测路径合法性
                if (!StringHelper.IsCorrectPath(save_path))
                {
                    result.ReturnMessage = "路径不合法 save_path:" + save_path;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                //赋值给共享参数
                m_set_shared.save_copy_path = save_path;

                AppendLog.Invoke("开始下复制,请等待...");
                FileHelper.CopyDirectory(original_path, save_path, copy_folders, copy_files, not_copy_folders, not_copy_files);
                AppendLog.Invoke("复制成功");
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
