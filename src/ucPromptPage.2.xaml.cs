/*
 * Builds one prompt step's page from the module's XML element: a title, a content text, an
 * optional image, an optional checkbox row and a row of buttons. Each button reports its
 * btn_comm_id through the delegate given to the constructor, so the caller decides what a click
 * means. The checkbox row carries its btn_comm_id in the CheckBox Tag and has no handler here.
 * Every row is built once in the constructor; nothing is rebuilt later.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace CommManager
{
    /// <summary>
    /// ucPromptPage.xaml 的交互逻辑
    /// </summary>
    public partial class ucPromptPage
    {
        /// <summary>
        /// 委托，按钮单击事件
        /// </summary>
        /// <param name="_comm_id"></param>
        public delegate void ButtonClick_EventHandler(string _comm_id);
        public ButtonClick_EventHandler buttonClick_Func = null;

        /// <summary>
        /// 界面构造函数
        /// </summary>
        /// <param name="buttonClick">委托方法</param>
        public ucPromptPage(ButtonClick_EventHandler buttonClick, CommEntity _commEntity)
        {
            InitializeComponent();
            // When prompt_title gives null or empty, the entity's common_title is shown instead,
            // so a page always has a title if either is set.
            string title = XmlHelper.GetXmlElementValue(_commEntity.module.xe, "prompt_title");
            if (string.IsNullOrEmpty(title)) { title = _commEntity.common_title; }
            string content = XmlHelper.GetXmlElementValue(_commEntity.module.xe, "prompt_content");
            string prompt_img_temp = XmlHelper.GetXmlElementValue(_commEntity.module.xe, "prompt_img");
            tb_title.Text = title;
            tb_content.Text = content;
            if (!string.IsNullOrEmpty(prompt_img_temp))
            {
                // Only "shield" and "complete" are recognised; any other value leaves the image
                // collapsed as declared in the XAML, so an unknown name shows no picture rather
                // than failing.
                switch (prompt_img_temp)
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
            // The rows below are appended in order, checkbox row first and button row second, into
            // an emptied list.
            spList.Children.Clear();
            //复选框
            XElement prompt_checkbox_xe = _commEntity.module.xe.Element("prompt_checkbox");
            // The grid tagged "checkbox" is added even when btn_text or btn_comm_id is missing, in
            // which case it stays empty.
            if (prompt_checkbox_xe != null)
            {
                Grid grid = new Grid();
                grid.Tag = "checkbox";

                string btn_text = XmlHelper.GetXmlAttrib(prompt_checkbox_xe, "btn_text");
                string btn_comm_id = XmlHelper.GetXmlAttrib(prompt_checkbox_xe, "btn_comm_id");
                if (!string.IsNullOrEmpty(btn_text) && !string.IsNullOrEmpty(btn_comm_id))
                {
                    grid.HorizontalAlignment = HorizontalAlignment.Center;
                    // FindResource throws when "chkstyle" cannot be found, which fails the whole
                    // constructor.
                    CheckBox cb = new CheckBox()
                    {
                        Margin = new Thickness(0, 0, 0, 10),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Width = 180,
                        Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")),
                        Content = btn_text,
                        Tag = btn_comm_id,
                        Style = (Style)this.FindResource("chkstyle")
                    };
                    grid.Children.Add(cb);
                }
                spList.Children.Add(grid);
            }

            //按钮
            XElement prompt_buttons_parent = _commEntity.module.xe.Element("prompt_buttons");
            // Elements returns an empty sequence when prompt_buttons has no prompt_button
            // children, so only a missing prompt_buttons element skips the row; an empty parent
            // still adds an empty grid.
            IEnumerable<XElement> prompt_buttons_xe = prompt_buttons_parent == null ? null : prompt_buttons_parent.Elements("prompt_button");
            if (prompt_buttons_xe != null)
            {
                int grid_index = 0;

                Grid grid = new Grid();
                grid.Tag = "button";

                foreach (XElement item in prompt_buttons_xe)
                {
                    // Buttons sit side by side through their left margin: 100 wide with a 120 step
                    // leaves 20 pixels between them, e.g. the third valid button (grid_index 2)
                    // starts at 20 + 2 * 120 = 260. grid_index only advances for buttons actually
                    // added, so skipped entries leave no gap.
                    int btn_index = 20 + (grid_index) * 120;
                    string btn_text = XmlHelper.GetXmlAttrib(item, "btn_text");
                    string btn_comm_id = XmlHelper.GetXmlAttrib(item, "btn_comm_id");
                    string btn_style = XmlHelper.GetXmlAttrib(item, "btn_style");

                    if (!string.IsNullOrEmpty(btn_text) && !string.IsNullOrEmpty(btn_comm_id))
                    {
                        grid.HorizontalAlignment = HorizontalAlignment.Center;
                        // btn_style must name an existing resource; otherwise FindResource throws
                        // and the page is not built.
                        Style style = (Style)this.FindResource(btn_style);
                        Button btn = new Button()
                        {
                            Margin = new Thickness(btn_index, 20, 0, 0),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top,
                            Width = 100,
                            Height = 40,
                            Content = btn_text,
                            Tag = btn_comm_id,
                            Style = style
                        };
                        // btn_comm_id is declared inside the loop body, so each lambda keeps its
                        // own button's id instead of the last one.
                        btn.Click += (sender, e) => buttonClick(btn_comm_id);
                        grid.Children.Add(btn);
                        grid_index++;
                    }
                }
                spList.Children.Add(grid);
            }
        }
    }
}
