/*
 * An embeddable version of the prompt page. It shows an optional image, a title, content text, an
 * optional checkbox and a row of buttons, all read from the module XML of the given CommEntity.
 * The checkbox and the buttons go into spList as separate grids tagged "checkbox" and "button".
 * When clicked, each shown button calls the callback supplied to the constructor with its
 * btn_comm_id.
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
    /// ucPromptPage.xaml 的交互逻辑
    /// </summary>
    public partial class ucPromptPage : UserControl
    {
        public delegate void ButtonClick_EventHandler(string _comm_id);
        public ButtonClick_EventHandler buttonClick_Func;

        public ucPromptPage(ButtonClick_EventHandler buttonClick , CommEntity _commEntity)
        {
            InitializeComponent();

            string prompt_title = XmlHelper.GetXmlElementValue(_commEntity.module.xe, "prompt_title");
            // An empty prompt_title falls back to the entity's common_title.
            if (string.IsNullOrEmpty(prompt_title)) prompt_title = _commEntity.common_title;
            string prompt_content = XmlHelper.GetXmlElementValue(_commEntity.module.xe, "prompt_content");
            string prompt_img = XmlHelper.GetXmlElementValue(_commEntity.module.xe, "prompt_img");

            tb_title.Text = prompt_title;
            tb_content.Text = prompt_content;
            // Only "shield" and "complete" select an image; any other value keeps the image
            // collapsed.
            if(!string.IsNullOrEmpty(prompt_img))
            {
                switch(prompt_img)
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

            // Clearing first ensures spList holds only the grids built below.
            spList.Children.Clear();

            XElement node_ele = _commEntity.module.xe.Element("prompt_checkbox");
            // The checkbox grid is added whenever the prompt_checkbox element exists, but the
            // checkbox itself appears only when it has both text and a comm id.
            if(node_ele!=null)
            {
                Grid row_grid = new Grid();
                row_grid.Tag = "checkbox" ;

                string button_text = XmlHelper.GetXmlAttrib(node_ele, "btn_text");
                string button_comm_id = XmlHelper.GetXmlAttrib(node_ele, "btn_comm_id");

                if(!string.IsNullOrEmpty(button_text) && !string.IsNullOrEmpty(button_comm_id))
                {
                    row_grid.HorizontalAlignment = HorizontalAlignment.Center;

                    // The checkbox keeps its comm id in Tag; a button click reports only that
                    // button's own id through the callback.
                    CheckBox check = new CheckBox()
                    {
                        Margin = new Thickness(0, 0, 0, 10),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Width = 180,
                        Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#666666")),
                        Content = button_text,
                        Tag = button_comm_id,
                        Style = (Style)this.FindResource("chkstyle")
                    };

                    row_grid.Children.Add(check);
                }

                spList.Children.Add(row_grid);

            }

            // A missing prompt_buttons element skips the button row; an empty one still adds an
            // empty grid.
            IEnumerable<XElement> node_buttons = _commEntity.module.xe.Element("prompt_buttons")?.Elements("prompt_button");
            if (node_buttons != null)
            {
                int pos_index = 0;

                Grid row_grid = new Grid();
                row_grid.Tag = "button";

                foreach (XElement node_button in node_buttons)
                {
                    // Buttons are placed by left margin in one grid cell. The first three shown
                    // buttons sit at 20, 140 and 260, giving 20-unit gaps, so three buttons make
                    // the centered grid 360 wide.
                    int margin_left = 20 + 120 * pos_index;
                    string button_text = XmlHelper.GetXmlAttrib(node_button, "btn_text");
                    string l_comm_id = XmlHelper.GetXmlAttrib(node_button, "btn_comm_id");
                    string button_style = XmlHelper.GetXmlAttrib(node_button, "btn_style");

                    // Entries lacking text or a comm id are skipped and do not advance pos_index,
                    // so the remaining buttons stay evenly spaced.
                    if (!string.IsNullOrEmpty(button_text) && !string.IsNullOrEmpty(l_comm_id))
                    {
                        row_grid.HorizontalAlignment = HorizontalAlignment.Center;
                        // There is no fallback style here, so btn_style must name a resource that
                        // resolves; otherwise FindResource throws.
                        Style button_style_ = (Style)this.FindResource(button_style);

                        Button button = new Button()
                        {
                            Margin = new Thickness(margin_left, 20, 0, 0),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                            Width = 100,
                            Height = 40,
                            Content = button_text,
                            Tag = l_comm_id,
                            Style = button_style_
                        };
                        // Each iteration declares its own l_comm_id, so every lambda reports its
                        // own button's id.
                        button.Click += (sender, e) => buttonClick(l_comm_id);

                        row_grid.Children.Add(button);

                        pos_index++;
                    }
                }
                spList.Children.Add(row_grid);
            }
        }
    }
}
