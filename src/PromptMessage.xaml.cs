/*
 * Builds a modal prompt from an XML module element. The prompt_content text fills the text block,
 * and each prompt_button child becomes a styled button that keeps its result_code in its Tag.
 * Clicking any button copies that code into m_result_code and closes the window with DialogResult
 * true. Callers read m_result_code after ShowDialog returns.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace CommManager
{
    /// <summary>
    /// PromptMessage.xaml 的交互逻辑
    /// </summary>
    public partial class PromptMessage : Window
    {
        /// <summary>
        /// Stays "0" if the window closes without a press on one of the generated buttons.
        /// </summary>
        public string m_result_code = "0";

        public PromptMessage(XElement module)
        {
            InitializeComponent();

            string prompt_content = XmlHelper.GetXmlElementValue(module, "prompt_content");
            tbText.Text = prompt_content;

            spList.Children.Clear();
            // A missing prompt_buttons element skips the button row.
            IEnumerable<XElement> node_buttons = module.Element("prompt_buttons")?.Elements("prompt_button");
            if (node_buttons != null)
            {
                int pos_index = 0;

                Grid row_grid = new Grid();
                row_grid.HorizontalAlignment = HorizontalAlignment.Center;

                foreach (XElement node_button in node_buttons)
                {
                    // All buttons share one grid cell and are spaced only by their left margin.
                    // Indexes 0, 1 and 2 give 0, 110 and 220, which leaves a 10-unit gap between
                    // the 100-wide buttons, so three buttons make the centered grid 320 wide.
                    int margin_left = 110 * pos_index;
                    string button_text = XmlHelper.GetXmlAttrib(node_button, "btn_text");
                    string button_result_code = XmlHelper.GetXmlAttrib(node_button, "result_code");
                    string button_style = XmlHelper.GetXmlAttrib(node_button, "btn_style");
                    // An entry without btn_style uses the "btn_white" style key.
                    if (string.IsNullOrEmpty(button_style)) button_style = "btn_white";

                    // The style key must resolve from this window's resources; if the key is not
                    // found, FindResource throws.
                    Style button_style_ = (Style)this.FindResource(button_style);

                    Button button = new Button()
                    {
                        Margin = new Thickness(margin_left, 0, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Width = 100,
                        Height = 32,
                        Content = button_text,
                        Tag = button_result_code,
                        Style = button_style_
                    };
                    button.Click += Button_Click;

                    row_grid.Children.Add(button);

                    pos_index++;
                }
                spList.Children.Add(row_grid);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            m_result_code = button.Tag.ToString();
            // Setting DialogResult works only when the window was opened with ShowDialog.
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
