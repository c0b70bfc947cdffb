/*
 * Dialog for choosing cashier programs. The caller fills m_cash before showing it; on load each
 * entry becomes a row with a checkbox, shortcut name and root folder. Confirming returns either
 * the ticked entries in m_select_cash or, when an exe was browsed for, the path in m_path, which
 * takes priority and leaves m_select_cash empty. Browsing rejects files under a Windows Installer
 * folder and lets the user retry or clear the choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CommManager
{
    /// <summary>
    /// SelectCashPos.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCashPos
    {
        /// <summary>
        /// 系统的所有收银
        /// </summary>
        public List<CashPosInfo> m_cash = new List<CashPosInfo>();
        /// <summary>
        /// 选择的收银
        /// </summary>
        public List<CashPosInfo> m_select_cash = new List<CashPosInfo>();

        /// <summary>
        /// 手动选择的
        /// </summary>
        public string m_path = string.Empty;

        public SelectCashPos()
        {
            InitializeComponent();
            // Setting the owner to the main window makes the CenterOwner startup location in the
            // XAML centre the dialog over it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }

        /// <summary>
        /// Rows are built once at load, so m_cash must be filled before the dialog is shown; later
        /// changes to it are not reflected.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            spList.Children.Clear();
            int index = 0;
            foreach (CashPosInfo item in m_cash)
            {
                Grid grid = new Grid();
                // The checkbox must stay the grid's first child and its Tag holds the entry's
                // position in m_cash; bt_sure_Click relies on both, e.g. the third row's Tag 2
                // maps back to m_cash[2].
                grid.Children.Add(new CheckBox() { Tag = index, Margin = new Thickness(0, 6, 0, 0) });
                grid.Children.Add(new TextBlock()
                {
                    Margin = new Thickness(20, 8, 10, 0),
                    TextWrapping = TextWrapping.NoWrap,
                    Width = 113,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Text = item.shortcut_name
                });
                grid.Children.Add(new TextBlock()
                {
                    Margin = new Thickness(137, 8, 0, 0),
                    TextWrapping = TextWrapping.NoWrap,
                    Width = 305,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Text = item.root
                });
                spList.Children.Add(grid);
                index++;
            }
        }

        private void bt_sure_Click(object sender, RoutedEventArgs e)
        {
            // A browsed path wins: ticked rows are then ignored and the dialog closes with true at
            // once.
            if (string.IsNullOrEmpty(m_path))
            {
                foreach (var item in spList.Children)
                {
                    // Every child of spList is a Grid built in Window_Loaded, which this cast
                    // depends on.
                    Grid grid = (Grid)item;
                    CheckBox cb = (CheckBox)grid.Children[0];
                    if (cb.IsChecked == true)
                    {
                        int index = (int)cb.Tag;
                        CashPosInfo cash = m_cash[index];
                        m_select_cash.Add(cash);
                    }
                }
                if (m_select_cash != null && m_select_cash.Count > 0)
                {
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    // With nothing ticked the dialog stays open, so confirming with no selection
                    // is not possible.
                    MessageBox.Show("请勾选收银软件", "提示");
                }
            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void bt_select_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openfile = new Microsoft.Win32.OpenFileDialog();
            // The file dialog opens in the program's own folder.
            openfile.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            openfile.Title = "请选择EXE文件";
            openfile.Filter = "exe文件|*.exe";

            if (openfile.ShowDialog()==true)
            {
                m_path = openfile.FileName.ToString();
                //判断是否选择msi所处路径，防止不能选择msi目录
                if (m_path.ToLower().Contains("windows\\installer"))
                {
                    System.Windows.MessageBoxResult result= System.Windows.MessageBox.Show("非法路径,请重新选择", "提示", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
                    // 判断并返回一个结果
                    if (result == System.Windows.MessageBoxResult.Yes)
                    {
                        // Yes reopens the file dialog; the nested call sets m_path and the text
                        // box itself, and this call then shows the same path again.
                        bt_select_Click(null, null);
                    }
                    else if (result == System.Windows.MessageBoxResult.No)
                    {
                        // No clears the choice, so confirming falls back to the ticked rows.
                        m_path = "";
                    }
                }
            }
            else
            {
                // Cancelling the file dialog also discards any earlier choice.
                m_path = "";
            }
            tb_path.Text = m_path;
            tb_path.Focus();
            // The caret is put at the end and the box scrolled so the file name at the end of a
            // long path stays visible.
            tb_path.Select(tb_path.Text.Length, 0);
            tb_path.ScrollToEnd();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The window has no title bar, so a left-button press anywhere drags it.
                DragMove();
            }
        }
    }
}
