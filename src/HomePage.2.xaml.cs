using System;
using System.Threading;
using System.Diagnostics;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using CommManager.Properties;
using System.IO;
using System.Xml.Linq;

namespace CommManager
{
    /// <summary>
    /// HomePage.xaml 的交互逻辑
    /// </summary>
    public partial class HomePage : Window
    {

        public List<CommEntity> m_commList = null;
        public HomePage()
        {

            InitializeComponent();
            string xml = CommResources.xml_conf;
            if (string.IsNullOrEmpty(xml))
            {
                string l_path = Path.Combine(System.Windows.Forms.Application.StartupPath, "CommManager.xml");

                if (File.Exists(l_path))
                {
                    XDocument xdoc = XDocument.Load(l_path);
                    ExecuteModule(xdoc.ToString());
                }
                else
                {
                    System.Windows.MessageBox.Show("请注入XML命令", "提示");
                }

            }
            else
            {
                ExecuteModule(xml);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Hide();
            if (m_commList != null && m_commList.Count > 0)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    ShowModuleUI();

                    var l_total = m_commList.Where(m => !(m.module.module_name.Contains("prompt"))).Count();
                    pb_schedule.Maximum = l_total;
                    tb_title.Text = m_commList[0].common_title;
                    tb_schedule_index.Text = "0";
                    tb_schedule.Text = "/" + l_total.ToString();

                }));
                Thread th = new Thread(() => CommExecute(m_commList[0]));
                th.Priority = ThreadPriority.Highest;
                th.SetApartmentState(ApartmentState.STA);
                th.IsBackground = true;
                th.Start();

            }
            else
            {
                AppendLogToWindow("命令解析错误:无数据");
            }


        }
        public void ExecuteModule(string xml)
        {
            try
            {
                m_commList = CommAlysis(xml);
                if (m_commList != null && m_commList.Count > 0)
                {

                    tb_title.Text = m_commList[0].common_title;
                }
                else
                {
                    System.Windows.MessageBox.Show("命令解析错误:无数据", "提示");
                    AppendLogToWindow("命令解析错误:无数据");
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("异常:" + ex.Message, "提示");
                AppendLogToWindow("异常:" + ex.Message);
            }


        }


        public int m_retry_count = 0;
        //XML解析
        private List<CommEntity> CommAlysis(string _xml)
        {
            List<CommEntity> l_lst = new List<CommEntity>();
            try
            {


                XDocument xdoc = XDocument.Parse(_xml);
                SharedEntity l_shared = new SharedEntity();
                XElement l_shared_param = xdoc.Root.Element("shared_param");
                l_shared.shared_param = l_shared_param;
                l_shared.shared_start_sign = XmlHelper.GetXmlAttrib(l_shared_param, "start_sign");
                l_shared.shared_end_sign = XmlHelper.GetXmlAttrib(l_shared_param, "end_sign");

                //path
                int l_path_type = 0;
                string l_path = XmlHelper.GetXmlElementValue(xdoc.Root.Element("command_executes"), "common_path");
                if (l_path.ToLower().Equals("root")) l_path_type = 1;
                else if (l_path.ToLower().Equals("parent")) l_path_type = 2;
                string l_common_title = XmlHelper.GetXmlElementValue(xdoc.Root.Element("command_executes"), "common_title");

                IEnumerable<XElement> l_elements = xdoc.Root.Element("command_executes").Elements("execute");
                int l_index = 0;

                int l_index_no_prompt = 1;
                foreach (XElement l_items in l_elements)
                {
                    CommEntity l_comm = new CommEntity();
                    l_comm.common_index = l_index_no_prompt;//UI索引
                    l_comm.common_title = l_common_title;//标题
                    l_comm.comm_id = XmlHelper.GetXmlAttrib(l_items, "comm_id");
                    l_comm.wait_time = XmlHelper.GetXmlAttrib(l_items, "wait_time");// 等待时间
                    if (string.IsNullOrEmpty(l_comm.wait_time)) l_comm.wait_time = "300";
                    l_comm.common_path_type = l_path_type;//路径类型

                    if (l_index != 0) l_lst[l_index - 1].next_comm_id = l_comm.comm_id;

                    #region 解析 results 
                    List<ResultEntity> l_rets = new List<ResultEntity>();
                    if (l_items.Element("results") != null)
                    {
                        IEnumerable<XElement> l_results = l_items.Element("results").Elements("result");
                        if (l_results != null && l_results.Count() > 0)
                        {
                            foreach (XElement l_xe in l_results)
                            {
                                int l_exec_code = XmlHelper.GetXmlAttribIntValue(l_xe, "code");
                                string l_goto_id = XmlHelper.GetXmlAttrib(l_xe, "goto_comm_id");

                                ResultEntity l_ret = new ResultEntity();
                                l_ret.code = l_exec_code;
                                l_ret.goto_comm_id = l_goto_id;
                                l_rets.Add(l_ret);

                            }
                        }
                        else
                        {
                            DefaultResult(l_rets);
                        }

                    }
                    else
                    {
                        DefaultResult(l_rets);
                    }
                    l_comm.result_list = l_rets;
                    #endregion
                    #region 解析 module
                    XElement l_module = l_items.Element("module");
                    ModuleEntity l_moduleEntity = null;
                    if (l_module != null)
                    {

                        string l_m_name = l_module.Attribute("name").Value;
                        if (!string.IsNullOrEmpty(l_m_name))
                        {
                            if (!l_m_name.Contains("prompt")) l_index_no_prompt++;

                            l_moduleEntity = new ModuleEntity();
                            l_moduleEntity.module_name = l_m_name;
                            l_moduleEntity.module_name_desc = XmlHelper.GetXmlAttrib(l_module, "name_desc");
                            l_moduleEntity.alias_name_desc = XmlHelper.GetXmlAttrib(l_module, "alias_name_desc");
                            if (string.IsNullOrEmpty(l_moduleEntity.alias_name_desc)) l_moduleEntity.alias_name_desc = l_moduleEntity.module_name_desc; //没有别称则用name_desc
                            l_moduleEntity.retry_count = XmlHelper.GetXmlAttribIntValue(l_module, "retry_count");
                            l_moduleEntity.xe = l_module;
                        }

                    }
                    l_comm.module = l_moduleEntity;
                    #endregion

                    l_comm.shared = l_shared;
                    l_lst.Add(l_comm);
                    l_index++;
                }


            }
            catch (Exception ex)
            {
                AppendLogToWindow("CommAlysis 异常:" + ex.Message);
                System.Windows.MessageBox.Show("CommAlysis 异常:" + ex.Message, "提示");
            }


            return l_lst;
        }

        public void DefaultResult(List<ResultEntity> result)
        {
            ResultEntity l_ret0 = new ResultEntity();
            l_ret0.code = 0;
            l_ret0.goto_comm_id = "";
            result.Add(l_ret0);

            ResultEntity l_ret1 = new ResultEntity();
            l_ret1.code = 1;
            l_ret1.goto_comm_id = "cmd_end";
            result.Add(l_ret1);
        }

        /// <summary>
        /// 加载模块UI
        /// </summary>

        public void ShowModuleUI()
        {
            spList.Children.Clear();
            int l_index = 0;
            foreach (CommEntity l_commEntity in m_commList)
            {
                if (l_commEntity.module.module_name.Contains("prompt")) continue;

                Grid grid = new Grid();
                grid.Children.Add(new TextBlock { Margin = new Thickness(10, 12, 336, 0), TextWrapping = TextWrapping.Wrap, Text = (l_index + 1) + "、" + l_commEntity.module.alias_name_desc });
                grid.Children.Add(new Image
                {
                    Source = new BitmapImage(new Uri(@"/Images/not_start.png", System.UriKind.Relative)),
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(400, 10, 92, 0)//left,top,right,bottom
                });
                grid.Children.Add(new TextBlock { Margin = new Thickness(0, 12, 65, 0), TextWrapping = TextWrapping.Wrap, Width = 50, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Tag = "result", Text = "未开始" });

                grid.Tag = l_commEntity.comm_id + "_" + l_commEntity.module.module_name;

                spList.Children.Add(grid);
                l_index++;
            }
        }

        private void Retry_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            string comm_id = btn.Tag.ToString();
            CommEntity commEntity = GetCommEntity(comm_id);
            if (commEntity != null)
            {
                if (commEntity.module.retry_count > 0)
                {
                    CommExecute(commEntity);
                    commEntity.module.retry_count--;
                    if (!(commEntity.module.retry_count > 0))
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            btn.Visibility = Visibility.Hidden;
                        }));
                    }
                }
            }

        }
        /// <summary>
        /// 修改模块UI状态
        /// <param name="_module_name">模块名称</param>
        /// <param name="_status_result">执行状态：-1,0,1</param>
        /// </summary>
        public void EditModuleUI(string _module_name, int _status_result, string _comm_id, int _retry_count = 0)
        {

            Dispatcher.Invoke(new Action(() =>
           {
               for (int l_index = 0; l_index < spList.Children.Count; l_index++)
               {

                   object l_obj = spList.Children[l_index];
                   Grid l_grid = (Grid)l_obj;
                   if (l_grid.Tag.Equals(_module_name))
                   {
                       Image l_image = (Image)l_grid.Children[1];
                       TextBlock l_result = (TextBlock)l_grid.Children[2];
                       this.Dispatcher.Invoke(new Action(() =>
                       {
                           switch (_status_result)
                           {
                               case -1:
                                   l_result.Text = "进行中";
                                   l_image.Source = new BitmapImage(new Uri(@"/Images/underway.png", UriKind.Relative));
                                   break;
                               case 0:
                                   l_result.Text = "已完成";
                                   l_image.Source = new BitmapImage(new Uri(@"/Images/successful.png", UriKind.Relative));
                                   break;
                               case 1:
                                   l_result.Text = "失败";
                                   l_image.Source = new BitmapImage(new Uri(@"/Images/fail.png", UriKind.Relative));
                                   if (_retry_count > 0)
                                   {
                                       if (l_grid.Children.Count == 3)
                                       {
                                           WrapPanel stack = new WrapPanel();
                                           TextBlock link = new TextBlock { VerticalAlignment = System.Windows.VerticalAlignment.Center, TextDecorations = TextDecorations.Underline, TextWrapping = TextWrapping.Wrap, Text = @"重试", Width = 40 };

                                           stack.Children.Add(link);
                                           Button l_btn = new Button
                                           {
                                               Margin = new Thickness(0, 10, 45, 0),
                                               Width = 40,
                                               HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                                               Content = stack,
                                               BorderBrush = null,
                                               Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(@"#4B9BF7")),//#FF4B9BF7
                                               BorderThickness = new Thickness(0),
                                               Tag = _comm_id
                                           };
                                           l_btn.SetResourceReference(Button.StyleProperty, ToolBar.ButtonStyleKey);
                                           l_btn.Click += new RoutedEventHandler(Retry_Click);
                                           l_grid.Children.Add(l_btn);
                                       }
                                   }
                                   break;
                           }
                           DispatcherHelper.DoEvents();
                       }));
                       break;
                   }
               }
           }));
        }

        ucPromptPage ucPromptPage = null;
        /// <summary>
        /// 提示页面
        /// </summary>
        public void PromptPageModule(CommEntity _commEntity)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ucPromptPage = new ucPromptPage(BtnPageClick, _commEntity);
                ucPromptPage.Margin = new Thickness(0, 0, 0, 0);

                grid.Children.Add(ucPromptPage);

            }));
        }

        /// <summary>
        /// 提示页面事件
        /// </summary>
        private void BtnPageClick(string _comm_id)
        {
            string l_close_id = string.Empty;
            if (_comm_id.Equals(@"cmd_end"))
            {
                l_close_id = _comm_id;
            }

            foreach (var control in ucPromptPage.spList.Children)
            {
                Grid l_grid = (Grid)control;
                if (l_grid.Tag.Equals("checkbox"))
                {
                    CheckBox check = (CheckBox)l_grid.Children[0];
                    if (check.IsChecked == true)
                    {
                        _comm_id = check.Tag.ToString();
                        break;
                    }
                }
            }

            if (!l_close_id.Equals(@"cmd_end"))
            {
                grid.Children.Remove(ucPromptPage);
                ucPromptPage = null;
            }
            try
            {
                if (!_comm_id.Equals(@"cmd_end"))
                {
                    CommEntity commEntity = GetCommEntity(_comm_id);
                    if (commEntity != null)
                    {
                        CommExecute(commEntity);
                    }
                }
                if (l_close_id.Equals(@"cmd_end"))
                {
                    grid.Children.Remove(ucPromptPage);
                    ucPromptPage = null;
                    Environment.Exit(0);
                }


            }
            catch (Exception ex)
            {
                AppendLogToWindow("跳过模块报错" + ex.Message);
            }

        }

        ucPromptMessage ucPromptMessage = null;
        /// <summary>
        /// 提示对话框
        /// </summary>
        public void PromptMessageModule(CommEntity _commEntity)
        {

            this.Dispatcher.BeginInvoke(new Action(() =>
            {

                ucPromptMessage = new ucPromptMessage(BtnClick, _commEntity);
                ucPromptMessage.Margin = new Thickness(0, 0, 0, 0);

                grid.Children.Add(ucPromptMessage);

            }));

        }
        /// <summary>
        /// 弹框事件
        /// </summary>
        private void BtnClick(string _comm_id)
        {
            if (_comm_id.Equals(@"cmd_end"))
            {
                Environment.Exit(0);
            }
            grid.Children.Remove(ucPromptMessage);
            ucPromptMessage = null;

            try
            {
                CommEntity commEntity = GetCommEntity(_comm_id);
                if (commEntity != null)
                {
                    CommExecute(commEntity);
                }
            }
            catch (Exception ex)
            {
                AppendLogToWindow("跳过模块报错" + ex.Message);
            }
        }

        /// <summary>
        /// 获取命令集合
        /// </summary>
        /// <param name="comm_id"></param>
        /// <returns></returns>
        private CommEntity GetCommEntity(string comm_id)
        {
            CommEntity l_commEntity = null;
            if (m_commList != null)
            {

                var l_lst = m_commList.Where(m => m.comm_id.Equals(comm_id)).ToList();
                if (l_lst != null && l_lst.Count > 0) l_commEntity = l_lst[0];
            }
            return l_commEntity;
        }



        /// <summary>
        /// 执行模块
        /// </summary>
        /// <param name="_commEntity"></param>
        private void CommExecute(CommEntity _commEntity)
        {

            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_commEntity != null)
                {
                    ModuleEntity l_moduleEntity = _commEntity.module;
                    //模块类
                    BaseModule l_basemodule = ModuleHelper.GetModuleClass(l_moduleEntity.module_name, this.AppendLogToWindow);
                    Debug.WriteLine("执行节点:" + _commEntity.comm_id);
                    if (l_basemodule != null)
                    {

                        Thread.Sleep(ConvertHelper.ToInt(_commEntity.wait_time));
                        l_basemodule.m_homePage = this;
                        //共享参数
                        l_basemodule.m_shared = _commEntity.shared;
                        l_basemodule.m_common_path_type = _commEntity.common_path_type;
                        ExecuteResult l_ret = new ExecuteResult();

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            pb_schedule.Value = _commEntity.common_index;//已执行的除以总模块等得进度
                            tb_schedule_index.Text = _commEntity.common_index.ToString();

                            DispatcherHelper.DoEvents();
                        }));
                        EditModuleUI(_commEntity.comm_id + "_" + l_moduleEntity.module_name, -1, "");//－1：进行中，0：成功，1：失败
                        //执行
                        l_ret = l_basemodule.Execute(l_moduleEntity);

                        //模块执行结果:0,成功，1：失败

                        List<ResultEntity> l_result_list = _commEntity.result_list;
                        var l_returns = l_result_list.Where(m => m.code == (int)l_ret.ReturnCode).ToList();
                        if (l_returns != null && l_returns.Count > 0)
                        {
                            ResultEntity l_resultEntity = l_returns[0];
                            //log
                            AppendLogToWindow("执行结果:code=" + (int)l_ret.ReturnCode + ";msg=" + l_ret.ReturnMessage);

                            EditModuleUI(_commEntity.comm_id + "_" + l_moduleEntity.module_name, (int)l_ret.ReturnCode, _commEntity.comm_id, l_moduleEntity.retry_count);
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                if (!string.IsNullOrEmpty(l_ret.ReturnMessage))
                                    tb_current_op.Text = tb_current_op.Text + l_ret.ReturnMessage;
                                DispatcherHelper.DoEvents();
                            }));

                            //执行转跳
                            if (!string.IsNullOrEmpty(l_resultEntity.goto_comm_id))
                            {
                                if (l_resultEntity.goto_comm_id.Equals("cmd_close"))
                                {
                                    Environment.Exit(0);
                                }
                                else if (!l_resultEntity.goto_comm_id.Equals("cmd_end"))
                                {
                                    CommExecute(GetCommEntity(l_resultEntity.goto_comm_id));
                                }
                            }
                            else
                            {
                                CommExecute(GetCommEntity(_commEntity.next_comm_id));

                            }
                        }
                        else
                        {
                            AppendLogToWindow("未找到执行结果,终止操作");
                        }


                    }
                    else
                    {
                        AppendLogToWindow("模块【" + l_moduleEntity.module_name + "】不存在,终止操作");
                    }

                }
                else
                {
                    AppendLogToWindow("命令模块执行完成");
                }
            }));
        }

        public void AppendLogToWindow(string _log, int type = 0)
        {
            WriteFileHelper.WriteLog(_log);
            if (type == 1)
                tb_current_op.Text = _log;
        }

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }
    }
}
