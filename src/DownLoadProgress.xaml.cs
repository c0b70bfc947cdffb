/*
 * Downloads m_download_url to m_file_store_path once the window is loaded, with a progress bar
 * following. Completion closes it with DialogResult true; an error or the cancel button closes it
 * with false, and m_msg says why.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;

namespace CommManager
{
    /// <summary>
    /// DownLoadProgress.xaml 的交互逻辑
    /// </summary>
    public partial class DownLoadProgress : Window
    {
        public string m_title = string.Empty;

        public string m_download_url = string.Empty;

        public string m_file_store_path = string.Empty;

        // 失败原因
        public string m_msg = string.Empty;

        /// <summary>
        /// One client serves the whole window, so the cancel button stops this same download with
        /// CancelAsync.
        /// </summary>
        private WebClient m_client = new WebClient();

        public DownLoadProgress()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tb_title.Text = m_title;
            try
            {
                m_client.DownloadProgressChanged += Client_DownloadProgressChanged;
                m_client.DownloadFileCompleted += Client_DownloadFileCompleted;
                // DownloadFileAsync returns at once and the two events above report progress and
                // the end; a malformed or empty URL throws from the Uri constructor instead and
                // lands in the catch.
                m_client.DownloadFileAsync(new Uri(m_download_url), m_file_store_path);
            }
            catch (Exception ex)
            {
                m_msg = ex.Message;
                // Setting DialogResult on a window shown with ShowDialog also closes it.
                DialogResult = false;
            }
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            pb_download.Value = e.ProgressPercentage;
            tb_percent.Text = e.ProgressPercentage + "%";
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // 取消时窗体已关闭
            if (e.Cancelled)
                return;
            // A failed download still raises the completion event, with the reason in e.Error for
            // the caller.
            if (e.Error != null)
            {
                m_msg = e.Error.Message;
                DialogResult = false;
            }
            else
            {
                DialogResult = true;
            }
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            m_msg = "取消下载";
            // Cancellation finishes later, so the reason is set first and is ready when the dialog
            // returns.
            m_client.CancelAsync();
            DialogResult = false;
        }
    }
}
