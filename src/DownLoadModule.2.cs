using System;
using System.Windows;
using System.IO;

namespace CommManager
{
    public class DownLoadModule : BaseModule
    {
        #region 构造函数
        public DownLoadModule(delegateAppendLog log) : base(log) { }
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

                string file_store_path = XmlHelper.GetXmlElementValue(module.xe, "file_store_path");
                string download_url = XmlHelper.GetXmlElementValue(module.xe, "download_url");

                string fileStorePath = GetSharedValue(file_store_path);
                if (!StringHelper.IsCorrectPath(fileStorePath))
                {
                    result.ReturnMessage = "路径不合法 file_store_path:" + fileStorePath;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                //有下载地址则下载,没有则使用已有文件
                if (!string.IsNullOrEmpty(download_url))
                {
                    AppendLog.Invoke("开始下载文件");
                    DownLoadProgress dowProg = new DownLoadProgress();
                    dowProg.m_title = module.alias_name_desc;
                    dowProg.m_download_url = download_url;
                    //是否创建目录
                    if (!FileHelper.IsFile(fileStorePath))//目录
                    {
                        if (!Directory.Exists(fileStorePath))
                        {
                            Directory.CreateDirectory(fileStorePath);
                        }
                        fileStorePath = Path.Combine(fileStorePath, Path.GetFileName(download_url));
                        if (!(fileStorePath.LastIndexOf(".") > 0))
                        {
                            fileStorePath = fileStorePath+".zip";//默认为.zip后缀  
                        }
                    }
                    else//文件
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(fileStorePath)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(fileStorePath));
                        }
                    }

                    dowProg.m_file_store_path = fileStorePath;

                    if (dowProg.ShowDialog() != true)
                    {
                        result.ReturnCode = ReturnCode.Fail;
                        result.ReturnMessage = "下载文件失败:" + dowProg.m_msg;
                    }
                    else
                    {
                        if (File.Exists(fileStorePath))
                        {
                            FileInfo fileInfo = new FileInfo(fileStorePath);
                            if (fileInfo.Length > 0)
                                AppendLog.Invoke("下载文件完成");
                            else
                            {
                                result.ReturnCode = ReturnCode.Fail;
                                result.ReturnMessage = "下载文件失败:文件字节为0KB,请重新下载";
                            }
                        }
                        else
                        {
                            result.ReturnCode = ReturnCode.Fail;
                            result.ReturnMessage = "下载文件失败:无下载文件";
                        }
                    }
                }
                else
                {
                    AppendLog.Invoke("无下载路径");
                }

                if (result.ReturnCode == ReturnCode.OK)
                {
                    //检测文件是否存在
                    if (!File.Exists(fileStorePath))
                    {
                        result.ReturnMessage = "下载文件不存在";
                        result.ReturnCode = ReturnCode.Fail;
                        return result;
                    }
                }
                m_set_shared.file_store_path = fileStorePath;           //当前共享参数赋值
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
