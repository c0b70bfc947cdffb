/*
 * Dialog for choosing a path. The caller sets m_title and m_type before showing it; with m_type 0
 * the browse button picks a file into m_path. Confirming closes with DialogResult true, even with
 * an empty m_path, which the caller reports; cancelling closes with false.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Input;

namespace CommManager
{
    /// <summary>
    /// DireChoose.xaml 的交互逻辑
    /// </summary>
    public partial class DireChoose : Window
    {
        public string m_title = string.Empty;

        public string m_path = string.Empty;

        // 0:选择文件
        public int m_type = 0;

        public DireChoose()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tb_title.Text = m_title;
            tb_path.Text = m_path;
        }

        private void bt_select_Click(object sender, RoutedEventArgs e)
        {
            if (m_type == 0)
            {
                OpenFileDialog l_open = new OpenFileDialog();
                l_open.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
                l_open.Title = m_title;
                if (l_open.ShowDialog() == true)
                {
                    m_path = l_open.FileName;
                }
            }
            tb_path.Text = m_path;
        }

        private void bt_sure_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
