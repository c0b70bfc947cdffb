/*
 * Downloads a configured file through the DownLoadProgress dialog and records the local path in
 * m_set_shared.file_store_path. The store path is resolved with GetSharedValue, and a value that
 * FileHelper.IsFile rejects is treated as a folder to which the URL's file name is appended. After
 * the dialog closes, the file must exist and be non-empty. With no URL configured the download is
 * skipped, but the file must already exist.
 */
using System;
using System.IO;
using System.Windows;

namespace CommManager
{
    /// <summary>
    /// 下载文件模块
    /// </summary>
    public class DownLoadModule : BaseModule
    {
        public DownLoadModule(delegateAppendLog log) : base(log) { }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult result = new ExecuteResult();
            AppendLog(string.Format("模块【{0}】", module.alias_name_desc), 1);
            try
            {
                result.ReturnCode = ReturnCode.OK;
                result.ReturnMessage = "执行成功";
                string file_store_path = XmlHelper.GetXmlElementValue(module.xe, "file_store_path");
                string download_url = XmlHelper.GetXmlElementValue(module.xe, "download_url");

                string store_path = GetSharedValue(file_store_path);
                if (!StringHelper.IsCorrectPath(store_path))
                {
                    result.ReturnMessage = "路径不合法 file_store_path:" + store_path;
                    result.ReturnCode = ReturnCode.Fail;
                    return result;
                }

                if (!string.IsNullOrEmpty(download_url))
                {
                    AppendLog("开始下载文件", 0);

                    DownLoadProgress win = new DownLoadProgress();
                    win.m_title = module.alias_name_desc;
                    win.m_download_url = download_url;
                    // For a folder target, the folder is created and the last segment of the URL
                    // becomes the file name; a file name with no dot gets .zip, so a URL ending in
                    // /setup stored under D:\work becomes D:\work\setup.zip.
                    if (!FileHelper.IsFile(store_path))
                    {
                        if (!Directory.Exists(store_path))
                        {
                            Directory.CreateDirectory(store_path);
                        }
                        store_path = Path.Combine(store_path, Path.GetFileName(download_url));

                        if (!(Path.GetFileName(store_path).LastIndexOf(".") > 0))
                        {
                            store_path += ".zip";              
                        }
                    }
                    else
                    {
                        // For a file target, only its parent folder is created before the
                        // download.
                        if (!Directory.Exists(Path.GetDirectoryName(store_path)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(store_path));
                        }
                    }
                    win.m_file_store_path = store_path;
                    
                    // Any dialog result other than true is a failure, and m_msg supplies the
                    // reason shown in the message.
                    if (win.ShowDialog() != true)
                    {
                        result.ReturnCode = ReturnCode.Fail;
                        result.ReturnMessage = "下载文件失败:" + win.m_msg;
                    }
                    else
                    {
                        if (File.Exists(store_path))
                        {
                            FileInfo fi = new FileInfo(store_path);
                            // A zero-length file counts as a failed download even when the dialog
                            // reported success.
                            if (fi.Length > 0)
                                AppendLog("下载文件完成", 0);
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
                    AppendLog("无下载路径", 0);
                }

                // This check matters mainly when download_url is empty, because an existing file
                // at store_path is then taken as the package.
                if (result.ReturnCode == ReturnCode.OK)
                {
                    if (!File.Exists(store_path))
                    {
                        result.ReturnMessage = "下载文件不存在";
                        result.ReturnCode = ReturnCode.Fail;
                        return result;
                    }
                }
                
                // This line is also reached after a failed download, so file_store_path is set
                // whenever no early return or exception occurs.
                m_set_shared.file_store_path = store_path;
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
