/*
 * An embeddable version of the message prompt. It shows the module's prompt_content and a row of
 * buttons built from the prompt_button entries. Instead of storing a result, each button calls the
 * callback passed to the constructor with that button's btn_comm_id, and the host acts on it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;


namespace CommManager
{
    /// <summary>
    /// ucPromptMessage.xaml 的交互逻辑
    /// </summary>
    public partial class ucPromptMessage : UserControl
    {
        public delegate void ButtonClick_EventHandler(string _comm_id);
        public ButtonClick_EventHandler buttonClick_Func;

        /// <summary>
        /// The button definitions are read from _commEntity.module.xe, and each button reports its
        /// click through the buttonClick argument.
        /// </summary>
        public ucPromptMessage(ButtonClick_EventHandler buttonClick , CommEntity _commEntity)
        {
            InitializeComponent();

            string prompt_content = XmlHelper.GetXmlElementValue(_commEntity.module.xe, "prompt_content");
            tbText.Text = prompt_content;

            spList.Children.Clear();
            // A missing prompt_buttons element skips the button row.
            IEnumerable<XElement> node_buttons = _commEntity.module.xe.Element("prompt_buttons")?.Elements("prompt_button");
            if (node_buttons != null)
            {
                int pos_index = 0;

                Grid row_grid = new Grid();
                row_grid.HorizontalAlignment = HorizontalAlignment.Center;

                foreach (XElement node_button in node_buttons)
                {
                    // Buttons are placed by left margin in one grid cell. Indexes 0, 1 and 2 sit
                    // at 0, 110 and 220, which keeps a 10-unit gap between the 100-wide buttons.
                    int margin_left = 110 * pos_index;
                    string button_text = XmlHelper.GetXmlAttrib(node_button, "btn_text");
                    string l_comm_id = XmlHelper.GetXmlAttrib(node_button, "btn_comm_id");
                    string button_style = XmlHelper.GetXmlAttrib(node_button, "btn_style");

                    // There is no default style here, so each button's btn_style must name a
                    // resource that FindResource can resolve; otherwise it throws.
                    Style button_style_ = (Style)this.FindResource(button_style);

                    Button button = new Button()
                    {
                        Margin = new Thickness(margin_left, 0, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Width = 100,
                        Height = 32,
                        Content = button_text,
                        Tag = l_comm_id,
                        Style = button_style_
                    };
                    // l_comm_id is declared inside the loop body, so each lambda captures its own
                    // button's id rather than the last one.
                    button.Click += (sender, e) => buttonClick(l_comm_id);

                    row_grid.Children.Add(button);

                    pos_index++;
                }
                spList.Children.Add(row_grid);
            }

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Invokes the button's non-public OnClick through reflection to raise its Click event, and
        /// discards any exception.
        /// </summary>
        public static void PerformClick(Button button)
        {
            try
            {
                System.Reflection.MethodInfo mi = button.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (mi != null)
                {
                    mi.Invoke(button, null);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
