/*
 * Self-update step: reads an update description from the module's check URL and compares its
 * versionCode with the local version. When the server is newer it downloads the update archive,
 * writes the bundled 7z.exe and cm.update.exe to disk, starts the updater and ends the process.
 * The local version is m_common_version when set, otherwise the module's software_version element.
 * http_file2 and its completion handler share an HTTP_FILE2_RESULT so the caller can wait on an
 * asynchronous download. When no upgrade is needed the step returns Continue, and exceptions
 * return Fail.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CommManager
{
    public class UpgradeModule : BaseModule
    {

        public UpgradeModule(delegateAppendLog log)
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

                string l_software_check_url = XmlHelper.GetXmlElementValue(module.xe, "software_check_url");
                string l_software_version = m_common_version;
                if (string.IsNullOrEmpty(l_software_version))
                    l_software_version = XmlHelper.GetXmlElementValue(module.xe, "software_version");
                WebClient wc = new WebClient();
                AppendLog("下载升级说明", 0);
                string strxml = wc.DownloadString(l_software_check_url);
                wc.Dispose();
                CUpdInfo l_update_content = SerializationHelper.Deserialize<CUpdInfo>(strxml, 0);
                AppendLog("说明文件内容:" + JsonHelper.ToJson(l_update_content), 0);
                // Each version string becomes a single integer through OnlyNumber and ToInt, and
                // the two are compared as whole numbers, not part by part; the update runs only
                // when the server number is strictly larger.
                int l_int_server_version = ConvertHelper.ToInt(StringHelper.OnlyNumber(l_update_content.versionCode));
                int l_int_local_version = ConvertHelper.ToInt(StringHelper.OnlyNumber(l_software_version));
                if (l_int_server_version > l_int_local_version)
                {
                    {
                        // An archive left by an earlier run must not pass for this download.
                        if (File.Exists(Application.StartupPath + "\\_update.zip"))
                            File.Delete(Application.StartupPath + "\\_update.zip");
                        // http_file2 writes the file only on a successful download, so the
                        // existence check right after is what detects a failed download.
                        http_file2(l_update_content.downloadUrl, Application.StartupPath + "\\_update.zip");
                        if (!File.Exists(Application.StartupPath + "\\_update.zip"))
                        {
                            AppendLog("下载升级文件失败", 0);
                            res.ReturnCode = ReturnCode.Fail;
                            res.ReturnMessage = "下载升级文件失败";
                            return res;
                        }
                        // 7z.exe and cm.update.exe use relative paths, which resolve against the
                        // current working directory, while the archive uses StartupPath. 7z.exe is
                        // extracted only when absent, and cm.update.exe is rewritten every time.
                        if (!File.Exists("7z.exe"))
                        {
                            Assembly tassembly = Assembly.GetExecutingAssembly();
                            Stream mystream = tassembly.GetManifestResourceStream("CommManager.7z.exe");
                            byte[] mybyte = new byte[mystream.Length];
                            mystream.Read(mybyte, 0, mybyte.Length);
                            mystream.Dispose();
                            File.WriteAllBytes("7z.exe", mybyte);
                        }
                        AppendLog("解压升级工具", 0);
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        Stream stream = assembly.GetManifestResourceStream("CommManager.cm.update.exe");
                        byte[] mbyte = new byte[stream.Length];
                        stream.Read(mbyte, 0, mbyte.Length);
                        stream.Dispose();
                        File.WriteAllBytes("cm.update.exe", mbyte);
                        Thread.Sleep(100);
                        AppendLog("启动升级程序", 0);
                        // Environment.Exit(0) ends this process right after the updater starts, so
                        // on this path Execute never returns a result to its caller.
                        System.Diagnostics.Process.Start("cm.update.exe");
                        AppendLog("退出程序", 0);
                        Environment.Exit(0);
                    }
                }
                else
                {
                    // Continue, not OK, is what reports that no upgrade was needed.
                    AppendLog("当前为最新版本,无需升级", 1);
                    res.ReturnCode = ReturnCode.Continue;
                    res.ReturnMessage = "无需升级";
                }

            }
            catch (Exception ex)
            {
                AppendLog("异常:" + ex.Message, 0);
                res.ReturnMessage = ex.Message;
                res.ReturnCode = ReturnCode.Fail;
            }
            return res;
        }

        /// <summary>
        /// An empty path returns at once without downloading. Otherwise the download runs
        /// asynchronously while this method pumps Windows Forms messages with DoEvents until the
        /// handler sets download_ok. The window keeps responding, and the method returns only after
        /// the file is written or the error is logged.
        /// </summary>
        private void http_file2(string url, string path)
        {
            if (String.IsNullOrEmpty(path))
                return;
            HTTP_FILE2_RESULT obj = new HTTP_FILE2_RESULT();
            obj.filename = path;
            WebClient wc = new WebClient();
            wc.DownloadDataCompleted += new DownloadDataCompletedEventHandler(http_file2_DownloadDataCompleted);
            wc.DownloadDataAsync(new Uri(url), obj);
            AppendLog("http_file2...start..." + path, 0);
            while (!obj.download_ok)
                Application.DoEvents();
            AppendLog("http_file2...end...", 0);
        }


        /// <summary>
        /// download_ok is always set, even after an error or a failed write, so the wait loop in
        /// http_file2 ends. On error nothing is written and the problem is only logged. The
        /// WebClient is disposed here because its creator does not keep it.
        /// </summary>
        private void http_file2_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            HTTP_FILE2_RESULT t = (HTTP_FILE2_RESULT)e.UserState;
            try
            {
                if (e.Error == null)
                    System.IO.File.WriteAllBytes(t.filename, e.Result);
                else
                    AppendLog("http_file2.error" + e.Error?.ToString(),0);
            }
            catch (Exception ex)
            {
                AppendLog("http_file2发生未知错误"+ex?.ToString(),0);
            }
            ((WebClient)sender).Dispose();
            t.download_ok = true;
        }
        /// <summary>
        /// Besides logging, only downloadUrl and versionCode are used; all properties start as
        /// empty strings rather than null.
        /// </summary>
        public class CUpdInfo
        {
            public CUpdInfo()
            {
                downloadUrl = "";
                instructions = "";
                versionName = "";
                versionCode = "";
            }
            public string downloadUrl { get; set; }
            public string instructions { get; set; }
            public string versionName { get; set; }
            public string versionCode { get; set; }
        }
        /// <summary>
        /// Passed as UserState: the target file name and the flag the waiting loop polls.
        /// </summary>
        class HTTP_FILE2_RESULT
        {
            public string filename;
            public bool download_ok = false;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }
    }
}
