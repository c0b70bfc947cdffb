/*
 * Shows a modal prompt described by a module's XML: an optional image, a title, content text, an
 * optional checkbox and a row of buttons that each carry a result code in their Tag. The
 * constructor fills in the text and the image, then ShowModuleUI rebuilds spList as grids tagged
 * "checkbox" and "button". Button_Click takes the pressed button's code, but a ticked checkbox's
 * code replaces it. It then closes with DialogResult true, and the caller reads m_result_code.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace CommManager
{
    /// <summary>
    /// PromptPage.xaml 的交互逻辑
    /// </summary>
    public partial class PromptPage : Window
    {
        /// <summary>
        /// The caller reads this code after ShowDialog; it stays "0" if the window closes without a
        /// button press.
        /// </summary>
        public string m_result_code = "0";

        public PromptPage(ModuleEntity module)
        {
            InitializeComponent();

            string prompt_title = XmlHelper.GetXmlElementValue(module.xe, "prompt_title");
            string prompt_content = XmlHelper.GetXmlElementValue(module.xe, "prompt_content");
            string prompt_img = XmlHelper.GetXmlElementValue(module.xe, "prompt_img");

            tb_title.Text = prompt_title;
            tb_content.Text = prompt_content;
            // Only the values "shield" and "complete" select an image; any other value leaves the
            // image collapsed.
            if (!string.IsNullOrEmpty(prompt_img))
            {
                switch (prompt_img)
                {
                    case "shield":
                        img.Source = new BitmapImage(new Uri("../Images/shield.png", UriKind.Relative));
                        img.Visibility = Visibility.Visible;
                        break;
                    case "complete":
                        img.Source = new BitmapImage(new Uri("../Images/complete.png", UriKind.Relative));
                        img.Visibility = Visibility.Visible;
                        break;
                }
            }

            ShowModuleUI(module);
        }

        public void ShowModuleUI(ModuleEntity module)
        {
            // Clearing first lets this method run again and rebuild the checkbox and buttons
            // without duplicating them.
            spList.Children.Clear();

            XElement node_ele = module.xe.Element("prompt_checkbox");
            if (node_ele != null)
            {
                Grid row_grid = new Grid();
                // Button_Click uses this tag to pick out the checkbox grid among spList's
                // children.
                row_grid.Tag = "checkbox";

                string button_text = XmlHelper.GetXmlAttrib(node_ele, "btn_text");
                string button_result_code = XmlHelper.GetXmlAttrib(node_ele, "result_code");
                // The checkbox is created only when both its text and its result code are present.
                if( !string.IsNullOrEmpty(button_text) && !string.IsNullOrEmpty(button_result_code))
                {
                    row_grid.HorizontalAlignment = HorizontalAlignment.Center;

                    // When ticked, the checkbox's Tag code replaces the clicked button's code.
                    CheckBox check = new CheckBox()
                    {
                        Margin = new Thickness(0, 0, 0, 10),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Width = 170,
                        Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#666666")),
                        Content = button_text,
                        Tag = button_result_code,
                        Style = (Style)this.FindResource("chkstyle")
                    };

                    row_grid.Children.Add(check);
                }
                spList.Children.Add(row_grid);
            }


            // A missing prompt_buttons element skips the button row, the last part of the page.
            if (module.xe.Element("prompt_buttons") == null) return;
            IEnumerable<XElement> node_buttons = module.xe.Element("prompt_buttons").Elements("prompt_button");
            if (node_buttons != null)
            {
                int pos_index = 0;

                Grid row_grid = new Grid();
                row_grid.Tag = "button";

                foreach (XElement node_button in node_buttons)
                {
                    // Buttons are placed by left margin within one grid cell. The first three
                    // shown buttons sit at 20, 140 and 260, each 100 wide with a 20-unit gap, so
                    // three buttons make the centered grid 360 wide.
                    int margin_left = 20 + 120 * pos_index;
                    string button_text = XmlHelper.GetXmlAttrib(node_button, "btn_text");
                    string button_result_code = XmlHelper.GetXmlAttrib(node_button, "result_code");
                    string button_style = XmlHelper.GetXmlAttrib(node_button, "btn_style");
                    // An entry without btn_style uses the "btn_white" style key.
                    if (string.IsNullOrEmpty(button_style)) button_style = "btn_white";

                    // Entries missing text or a result code are skipped. Because pos_index
                    // advances only for shown buttons, skipped entries leave no gap.
                    if (!string.IsNullOrEmpty(button_text) && !string.IsNullOrEmpty(button_result_code))
                    {
                        row_grid.HorizontalAlignment = HorizontalAlignment.Center;
                        // The key must resolve from this window's resources, or FindResource
                        // throws.
                        Style button_style_ = (Style)this.FindResource(button_style);

                        Button button = new Button()
                        {
                            Margin = new Thickness(margin_left, 20, 0, 0),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                            Width = 100,
                            Height = 40,
                            Content = button_text,
                            Tag = button_result_code,
                            Style = button_style_
                        };
                        button.Click += Button_Click;

                        row_grid.Children.Add(button);

                        pos_index++;
                    }
                }
                spList.Children.Add(row_grid);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            m_result_code = button.Tag.ToString();

            // A ticked checkbox wins over the button. For example, pressing a button coded "1"
            // while a checkbox coded "2" is ticked yields "2". Each child of spList is cast to
            // Grid, which matches what ShowModuleUI adds.
            foreach (object child in spList.Children)
            {
                Grid row_grid = (Grid)child;
                if (row_grid.Tag.Equals("checkbox"))
                {
                    // A prompt_checkbox without btn_text or result_code leaves its grid empty.
                    if (row_grid.Children.Count == 0) continue;
                    CheckBox check = (CheckBox)row_grid.Children[0];
                    if (check.IsChecked == true)
                    {
                        m_result_code = check.Tag.ToString();
                        break;
                    }

                }
            }

            // Setting DialogResult requires the window to have been opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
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
