/*
 * Modal picker for a cashier program. The caller fills m_cash before showing it, and on load each
 * entry becomes a clickable row with a radio button, its shortcut_name and its root. Confirming
 * either returns the checked entry in m_select_cash or, when an exe was picked with the browse
 * button, returns with m_path set and no list selection. Rows and radio buttons carry their index
 * in m_cash as Tag, and clicks and the confirm step use it to find the entry.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace CommManager
{
    /// <summary>
    /// SelectCashPos.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCashPos : Window
    {
        /// <summary>
        /// Must be set before the window loads, since rows are built only in Window_Loaded.
        /// </summary>
        public List<CashPosInfo> m_cash = new List<CashPosInfo>();

        /// <summary>
        /// The confirm button adds at most one entry; the list is not cleared here.
        /// </summary>
        public List<CashPosInfo> m_select_cash = new List<CashPosInfo>();

        /// <summary>
        /// When non-empty on confirm, this takes precedence over any checked row.
        /// </summary>
        public string m_path = string.Empty;

        //===============================================================================================
        //=='INIT DECLARATIONS'
        //===============================================================================================
        #region 初始化定义
        public SelectCashPos()
        {
            InitializeComponent();
            // Owning the dialog by the main window keeps it above that window.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }

        #endregion
        //===============================================================================================
        //=='EVENTS'
        //===============================================================================================
        #region 事件定义
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            spList.Children.Clear();
            int l_index = 0;
            foreach (CashPosInfo cash in m_cash)
            {
                Grid l_grid = new Grid();
                // The same index is stored on the row and on its radio button: the row's Tag is
                // compared as a string in Grid_MouseDown, and the radio's is cast back to int in
                // bt_sure_Click.
                l_grid.Tag = l_index;
                l_grid.MouseDown += Grid_MouseDown;
                // All radios share the group "Radio", so checking one unchecks the others and at
                // most one row is selected.
                l_grid.Children.Add(new RadioButton() { GroupName = "Radio", Tag = l_index, Margin = new Thickness(0, 7, 0, 0) });
                l_grid.Children.Add(new TextBlock() { Margin = new Thickness(20, 8, 10, 0), TextWrapping = TextWrapping.NoWrap, Width = 113, HorizontalAlignment = HorizontalAlignment.Left, Text = cash.shortcut_name });
                l_grid.Children.Add(new TextBlock() { Margin = new Thickness(137, 8, 0, 0), TextWrapping = TextWrapping.NoWrap, Width = 305, HorizontalAlignment = HorizontalAlignment.Left, Text = cash.root });
                spList.Children.Add(l_grid);
                l_index++;
            }
        }

        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                Grid l_grid = (Grid)sender;
                // Clicking a row toggles its radio, so a second click on a selected row clears the
                // selection; any failed cast is swallowed.
                string l_tag = l_grid.Tag.ToString();
                foreach (object cobj in spList.Children)
                {
                    Grid l_g = (Grid)cobj;
                    string l_index = l_g.Tag.ToString();
                    if (l_tag.Equals(l_index))
                    {
                        RadioButton l_rb = (RadioButton)l_g.Children[0];
                        if ((bool)l_rb.IsChecked)
                        {
                            l_rb.IsChecked = false;
                        }
                        else
                            l_rb.IsChecked = true;
                        break;
                    }
                }
            }
            catch { }
        }

        private void bt_sure_Click(object sender, RoutedEventArgs e)
        {
            // With no browsed path the first checked row is copied into m_select_cash; with none
            // checked a prompt is shown and the window stays open.
            if (string.IsNullOrEmpty(m_path))
            {
                foreach (object cobj in spList.Children)
                {
                    Grid l_g = (Grid)cobj;
                    RadioButton l_rb = (RadioButton)l_g.Children[0];
                    if ((bool)l_rb.IsChecked)
                    {
                        int l_index = (int)l_rb.Tag;
                        CashPosInfo l_info = m_cash[l_index];
                        m_select_cash.Add(l_info);
                        break;
                    }
                }
                if (m_select_cash != null && m_select_cash.Count > 0)
                {
                    DialogResult = true;
                    this.Close();
                }
                else
                {
                    MessageBox.Show("请勾选收银软件", "提示");
                }
            }
            else
            {
                DialogResult = true;
                this.Close();
            }
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void bt_select_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog l_open = new OpenFileDialog();
            l_open.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            l_open.Title = "请选择EXE文件";
            l_open.Filter = "exe文件|*.exe";
            if (l_open.ShowDialog() == true)
            {
                m_path = l_open.FileName;
                // Paths under a Windows Installer folder are refused, matched without regard to
                // case by lowercasing: Yes reopens the file dialog, No clears the path.
                if (m_path.ToLower().Contains("windows\\installer"))
                {
                    MessageBoxResult l_result = System.Windows.MessageBox.Show("非法路径,请重新选择", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information);
                    if (l_result == MessageBoxResult.Yes)
                    {
                        this.bt_select_Click(null, null);
                    }
                    else if (l_result == MessageBoxResult.No)
                    {
                        m_path = "";
                    }
                }
            }
            else
            {
                m_path = "";
            }
            // Cancelling the file dialog also clears m_path, so a later confirm falls back to the
            // checked row. The caret moves to the end and the box scrolls so the file name stays
            // visible.
            tb_path.Text = m_path;
            this.tb_path.Focus();
            this.tb_path.Select(tb_path.Text.Length, 0);
            this.tb_path.ScrollToEnd();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button anywhere that does not handle the event drags the window.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion
    }
}
