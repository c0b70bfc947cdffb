/*
 * Lets the user edit new names for up to four files, given as comma-separated lists. The caller
 * must set m_title, m_old_name and m_new_name before the window loads, because Window_Loaded reads
 * them to fill one row per old name and unlocks only those rows' new-name boxes. On confirm, every
 * filled row needs a new name, and the four new-name boxes are joined back into m_new_name with
 * DialogResult true. Cancel returns false and leaves m_new_name as it was given.
 */
using System;
using System.Windows;

namespace CommManager
{
    /// <summary>
    /// ReNameFile.xaml 的交互逻辑
    /// </summary>
    public partial class ReNameFile : Window
    {
        /// <summary>
        /// Shown as the heading; an empty value falls back to a default heading.
        /// </summary>
        public string m_title = string.Empty;
        /// <summary>
        /// Comma-separated old names. Empty entries are dropped when split, so "a,,b" counts as two
        /// names.
        /// </summary>
        public string m_old_name = string.Empty;
        /// <summary>
        /// Holds the comma-separated starting names on entry and the joined edited names after a
        /// confirmed exit.
        /// </summary>
        public string m_new_name = string.Empty;
        public ReNameFile()
        {
            InitializeComponent();
        }

        private void bt_sure_Click(object sender, RoutedEventArgs e)
        {
            // The number of old names decides how many rows must have a new name before the dialog
            // accepts.
            string[] arr_oldname = m_old_name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            string new_name1 = tb_new_name1.Text;
            string new_names = string.Empty;

            if (arr_oldname.Length >= 1 && string.IsNullOrEmpty(new_name1))
            {
                MessageBox.Show("请输入新名称1", "提示");
                return;
            }
            // Four slots are always written. For example, old names "a.txt,b.txt" with new names
            // "x" and "y" give "x,y,,".
            new_names += new_name1 + ",";

            string new_name2 = tb_new_name2.Text;
            if (arr_oldname.Length >= 2 && string.IsNullOrEmpty(new_name2))
            {
                MessageBox.Show("请输入新名称2", "提示");
                return;
            }
            new_names += new_name2 + ",";

            string new_name3 = tb_new_name3.Text;
            if (arr_oldname.Length >= 3 && string.IsNullOrEmpty(new_name3))
            {
                MessageBox.Show("请输入新名称3", "提示");
                return;
            }
            new_names += new_name3 + ",";

            string new_name4 = tb_new_name4.Text;
            if (arr_oldname.Length >= 4 && string.IsNullOrEmpty(new_name4))
            {
                MessageBox.Show("请输入新名称4", "提示");
                return;
            }
            new_names += new_name4;

            m_new_name = new_names;
            this.DialogResult = true;
            this.Close();
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tb_title.Text = m_title;
            if(string.IsNullOrEmpty(m_title))
            {
                tb_title.Text = "修改文件名称";
            }

            // Every box starts read-only. The loop below unlocks only the new-name box of each row
            // that receives an old name; old-name boxes stay read-only.
            tb_old_name1.IsReadOnly = true;
            tb_new_name1.IsReadOnly = true;

            tb_old_name2.IsReadOnly = true;
            tb_new_name2.IsReadOnly = true;

            tb_old_name3.IsReadOnly = true;
            tb_new_name3.IsReadOnly = true;

            tb_old_name4.IsReadOnly = true;
            tb_new_name4.IsReadOnly = true;

            string[] arr_oldname = m_old_name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] arr_newname = (m_new_name ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Rows with no new name given start empty.
            if (arr_newname.Length < arr_oldname.Length) Array.Resize(ref arr_newname, arr_oldname.Length);
            // Only indexes 0 to 3 are handled, so any old names past the fourth are not shown.
            for (int i = 0; i < arr_oldname.Length; i++)
            {
                if (i == 0)
                {
                    tb_old_name1.Text = arr_oldname[0];
                    tb_new_name1.Text = arr_newname[0];
                    tb_new_name1.IsReadOnly = false;
                }
                if (i == 1)
                {
                    tb_old_name2.Text = arr_oldname[1];
                    tb_new_name2.Text = arr_newname[1];
                    tb_new_name2.IsReadOnly = false;
                }
                if (i == 2)
                {
                    tb_old_name3.Text = arr_oldname[2];
                    tb_new_name3.Text = arr_newname[2];
                    tb_new_name3.IsReadOnly = false;
                }
                if (i == 3)
                {
                    tb_old_name4.Text = arr_oldname[3];
                    tb_new_name4.Text = arr_newname[3];
                    tb_new_name4.IsReadOnly = false;
                }
            }
        }

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
