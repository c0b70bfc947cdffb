/*
 * Loads a step script from an embedded resource or from CommManager.xml beside the executable and
 * parses each execute element into a CommEntity with its result table and module settings. It then
 * lays out one status row per non-prompt step. On load, a background STA thread starts CommExecute
 * with the first step. CommExecute marshals itself onto the dispatcher, waits the step's delay,
 * runs the module that ModuleHelper returns and updates that step's row and the progress bar. It
 * then calls itself for the step chosen by the matching result code, or for the next step in file
 * order. Retry buttons and the prompt overlays added by PromptPageModule and PromptMessageModule
 * re-enter CommExecute from click handlers, and m_commList must be filled by the constructor
 * before Window_Loaded runs.
 */
using CommManager.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;
namespace CommManager
{
    /// <summary>
    /// HomePage.xaml 的交互逻辑
    /// </summary>
    public partial class HomePage : Window
    {
        /// <summary>
        /// Parsed steps in script order: null until ExecuteModule runs, and possibly only partly
        /// filled if parsing stopped on an exception. GetCommEntity, the row builders and
        /// Window_Loaded all read this list.
        /// </summary>
        public List<CommEntity> m_commList = null;
        public int m_retry_count = 0;
        public HomePage()
        {
            InitializeComponent();
            // The "×" button ends the program like 取消.
            btnExit.Click += bt_cancel_Click;
            // The embedded resource takes precedence; the XML file is only read when the resource
            // is null or empty. Parsing happens in the constructor, so the step list is ready
            // before Window_Loaded.
            string cmd = CommResources.xml_conf;
            if (string.IsNullOrEmpty(cmd))
            {
                // StartupPath is the folder of the running executable, so the script must sit next
                // to it.
                string xmlFile= System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "CommManager.xml");
                if(System.IO.File.Exists(xmlFile))
                {
                    XDocument doc = XDocument.Load(xmlFile);
                    // The loaded document is turned back into text so that both sources go through
                    // the same string parser.
                    ExecuteModule(doc.ToString());
                }
                else
                    MessageBox.Show("请注入XML命令", "提示");
            }
            else
            {
                // 默认数据
                ExecuteModule(cmd);
            }
        }
        /// <summary>
        /// 执行窗体模块
        /// </summary>
        /// <param name="xml">命令</param>
        public void ExecuteModule(string xml)
        {
            try
            {
               
                // CommAlysis catches its own exceptions and returns what it has built, so a broken
                // script usually lands in the no-data branch below rather than in this catch.
                m_commList = CommAlysis(xml);
                if (m_commList != null && m_commList.Count > 0)
                {
                    // Every entity carries the same common_title, so the first one's value stands
                    // for the whole script.
                    tb_title.Text = m_commList[0].common_title;
                }
                else
                {
                    MessageBox.Show("命令解析错误:无数据", "提示");
                    AppendLogToWindow("命令解析错误:无数据");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("异常:" + ex.Message, "提示");
                AppendLogToWindow("异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 解析Xml命令
        /// </summary>
        /// <param name="_xml"></param>
        /// <returns></returns>
        private List<CommEntity> CommAlysis(string _xml)
        {
            // Entities are appended as they are built so that the previous one can receive its
            // next_comm_id; if an exception stops parsing, the steps built so far are still
            // returned.
            List<CommEntity> l_commList = new List<CommEntity>();
            try
            {
                XDocument doc = XDocument.Parse(_xml);
                // One SharedEntity instance is given to every step; it keeps the raw shared_param
                // element and the start and end markers that GetSharedValue uses to find a macro
                // name in a path.
                SharedEntity l_shared = new SharedEntity();
                // 共享参数？
                XElement xeShared = doc.Root.Element("shared_param");
                l_shared.shared_param = xeShared;
                l_shared.shared_start_sign = XmlHelper.GetXmlAttrib(xeShared, "start_sign");
                l_shared.shared_end_sign = XmlHelper.GetXmlAttrib(xeShared, "end_sign");
                // 0 means no common path, 1 the executable's folder and 2 its parent;
                // GetSharedValue uses this when a path value is empty. The comparison lowercases
                // first, so "Root" also gives 1.
                int l_common_path_type = 0;
                string l_common_path =  XmlHelper.GetXmlElementValue(doc.Root.Element("command_executes"), "common_path");
                if (l_common_path.ToLower().Equals("root"))
                    l_common_path_type = 1;
                else if (l_common_path.ToLower().Equals("parent"))
                    l_common_path_type = 2;
                string l_common_title = XmlHelper.GetXmlElementValue(doc.Root.Element("command_executes"), "common_title");
                string l_common_version = XmlHelper.GetXmlElementValue(doc.Root.Element("command_executes"), "software_version");
                IEnumerable<XElement> elements = doc.Root.Element("command_executes").Elements("execute");
                int l_command_num = 0;
                // l_common_index starts at 1 and advances only after a non-prompt module, so it
                // numbers the visible rows: for steps A, prompt P, B the indices come out as 1,
                // -1, 2.
                int l_common_index = 1;
                foreach (var item in elements)
                {
                    CommEntity model = new CommEntity();
                    model.common_index = l_common_index;
                    model.software_version = l_common_version;
                    model.common_title = l_common_title;
                    // GetCommEntity returns the first step with a given id, so with a duplicate
                    // comm_id the later step can never be the target of a jump.
                    model.comm_id = XmlHelper.GetXmlAttrib(item, "comm_id");  // 名称必须唯一，后面根据名称获取
                    model.wait_time = XmlHelper.GetXmlAttrib(item, "wait_time");
                    // A missing wait_time becomes 300, which CommExecute converts to an int and
                    // passes to Thread.Sleep as milliseconds.
                    if (string.IsNullOrEmpty(model.wait_time))
                        model.wait_time = "300";
                    model.common_path_type = l_common_path_type;
                    // Links the previous step to this one, so next_comm_id follows file order; the
                    // last step never gets one set here.
                    if (l_command_num != 0)
                        l_commList[l_command_num - 1].next_comm_id = model.comm_id;

                    #region Result
                    List<ResultEntity> rets = new List<ResultEntity>();
                    // With no results element, or one holding no result children, DefaultResult
                    // supplies code 0 to continue in order and code 1 to stop.
                    if (item.Element("results") != null)
                    {
                        IEnumerable<XElement> ret = item.Element("results").Elements("result");
                        if (ret != null && ret.Count() > 0)
                        {
                            foreach (var jt in ret)
                            {
                                // Each result maps a module return code to a jump target; an empty
                                // goto_comm_id means continue with next_comm_id.
                                int ret_code = XmlHelper.GetXmlAttribIntValue(jt, "code");
                                string goto_comm_id = XmlHelper.GetXmlAttrib(jt, "goto_comm_id");
                                ResultEntity result = new ResultEntity();
                                result.code = ret_code;
                                result.goto_comm_id = goto_comm_id;
                                rets.Add(result);
                            }
                        }
                        else
                        {
                            DefaultResult(rets);
                        }
                    }
                    else
                    {
                        DefaultResult(rets);
                    }
                    model.result_list = rets;
                    #endregion
                    #region Module
                    XElement module_xe = item.Element("module");
                    ModuleEntity l_module = null;
                    if (module_xe != null)
                    {
                        // Attribute returns null when name is absent, so Value then throws into
                        // the outer catch, which logs and returns the steps parsed so far.
                        string l_module_name = module_xe.Attribute("name").Value;
                        if (!string.IsNullOrEmpty(l_module_name))
                        {
                            // Any module name containing "prompt" counts as a dialog step: it gets
                            // index -1, no progress row, and does not advance the counter.
                            if (!l_module_name.Contains("prompt"))
                                l_common_index++;
                            else
                                model.common_index = -1; 
                            l_module = new ModuleEntity();
                            l_module.module_name = l_module_name;
                            l_module.module_name_desc = XmlHelper.GetXmlAttrib(module_xe, "name_desc");
                            l_module.alias_name_desc = XmlHelper.GetXmlAttrib(module_xe, "alias_name_desc");
                            if (string.IsNullOrEmpty(l_module.alias_name_desc))
                                l_module.alias_name_desc = l_module.module_name_desc;
                            // Number of times the retry button may rerun this step after a
                            // failure; Retry_Click counts it down.
                            l_module.retry_count = XmlHelper.GetXmlAttribIntValue(module_xe, "retry_count");
                            l_module.xe = module_xe;
                        }
                    }
                    // A missing module element or an empty name gives a module with no name: its row
                    // shows, and since no module class takes it, the run stops there with a log entry.
                    model.module = l_module ?? new ModuleEntity() { module_name = "" };
                    #endregion
                    model.shared = l_shared;                   
                    l_commList.Add(model);
                    l_command_num++;
                }              
            }
            catch (Exception ex)
            {
                AppendLogToWindow("CommAlysis 异常:" + ex.Message);
                MessageBox.Show("CommAlysis 异常:" + ex.Message, "提示");
            }
            return l_commList;
        }
        /// <summary>
        /// 默认结果返回集合
        /// </summary>
        /// <returns></returns>
        public void DefaultResult(List<ResultEntity> result)
        {
            // Appends to the given list rather than replacing it: code 0 with an empty target,
            // which CommExecute treats as "go to next_comm_id", and code 1 jumping to cmd_end,
            // which stops execution but leaves the window open.
            ResultEntity result1 = new ResultEntity();
            result1.code = 0;
            result1.goto_comm_id = "";
            result.Add(result1);
            ResultEntity result2 = new ResultEntity();
            result2.code = 1;
            result2.goto_comm_id = "cmd_end";
            result.Add(result2);
        }
        /// <summary>
        /// 模块显示
        /// </summary>
        public void ShowModuleUI()
        {
            // Rebuilds every row from scratch. Each row is a Grid whose children are, by position,
            // the label, the status image and the status text; EditModuleUI relies on positions 1
            // and 2, and a fourth child means a retry button already exists.
            spList.Children.Clear();
            int i = 0;
            foreach (var item in m_commList)
            {
                // Prompt steps are skipped, so i counts only visible rows and the displayed
                // numbers match common_index.
                if (item.module.module_name.Contains("prompt"))
                    continue;
                Grid grd = new Grid();
                grd.Children.Add(new TextBlock()
                {
                    Margin = new Thickness(10, 12, 336, 0),
                    TextWrapping = TextWrapping.Wrap,
                    Text = (i + 1).ToString() + "、" + item.module.alias_name_desc,
                });
                grd.Children.Add(new Image()
                {
                    Source = new BitmapImage(new Uri("/Images/not_start.png", UriKind.Relative)),  // 未开始
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(400, 10, 92, 0),
                });
                grd.Children.Add(new TextBlock()
                {                  
                    Margin = new Thickness(0, 12, 65, 0),
                    TextWrapping = TextWrapping.Wrap,
                    Width=50,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Tag = "result",
                    Text = "未开始"
                });
                // The row key joins comm_id and module name with an underscore, the same key
                // CommExecute passes to EditModuleUI; for example comm_id c1 with module copy_file
                // gives c1_copy_file.
                grd.Tag = item.comm_id + "_" + item.module.module_name;
                spList.Children.Add(grd);
                i++;
            }

        }
        /// <summary>
        /// 重试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Retry_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The button's Tag holds the step's comm_id, set when EditModuleUI created it.
            string comm_id = btn.Tag.ToString();
            CommEntity commEntity = GetCommEntity(comm_id);
            if (commEntity != null)
            {
                if (commEntity.module.retry_count > 0)
                {
                    // The step is rerun first, including any result jumps that CommExecute follows
                    // from it, and only then is the count lowered. With retry_count 2, the first
                    // click leaves 1 and the second leaves 0 and hides the button.
                    CommExecute(commEntity);
                    commEntity.module.retry_count = commEntity.module.retry_count - 1;
                    if(commEntity.module.retry_count<=0)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            btn.Visibility = Visibility.Hidden;
                        }));
                    }
                }
            }
        }
        /// <summary>
        /// 模块编辑
        /// </summary>
        /// <param name="_module_name"></param>
        /// <param name="_status_result"></param>
        public void EditModuleUI(string _module_name, int _status_result, string _comm_id, int _retry_count = 0)
        {
            // Runs on the dispatcher so that callers on other threads can use it. _module_name is
            // the row key. Status -1 shows in progress, 1 and 4 show failed, and 0 or any other
            // code shows done.
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (var item in spList.Children)
                {
                    Grid gd =(Grid)item;
                    // The loop stops at the first row with a matching key; keys are unique only
                    // while comm_ids are.
                    if(gd.Tag.Equals(_module_name))
                    {
                        Image img = (Image)gd.Children[1];
                        TextBlock txt = (TextBlock)gd.Children[2];
                        switch (_status_result)
                        {
                            case -1:
                                txt.Text = "进行中";
                                img.Source = new BitmapImage(new Uri("/Images/underway.png", UriKind.Relative));
                                break;
                            case 0:
                                txt.Text = "已完成";
                                img.Source = new BitmapImage(new Uri("/Images/successful.png", UriKind.Relative));
                                break;
                            case 1:
                            case 4:
                                txt.Text = "失败";
                                img.Source = new BitmapImage(new Uri("/Images/fail.png", UriKind.Relative));
                                // A retry button is added only while retries remain, and only
                                // once: the three-children check stops a second button from
                                // appearing after a repeat failure.
                                if (_retry_count > 0)
                                {
                                    if (gd.Children.Count == 3)
                                    {
                                        WrapPanel wp = new WrapPanel(); 
                                        TextBlock txtBlock = new TextBlock()
                                        {
                                            VerticalAlignment=VerticalAlignment.Center,
                                            TextDecorations=TextDecorations.Underline,
                                            TextWrapping = TextWrapping.Wrap,
                                            Text = "重试",
                                            Width=40,
                                        };
                                        wp.Children.Add(txtBlock);
                                        Button button = new Button()
                                        {
                                            Margin = new Thickness(0, 10, 45, 0),
                                            Width = 40,
                                            HorizontalAlignment = HorizontalAlignment.Right,
                                            Content=wp,
                                            BorderBrush = null,
                                            Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4B9BF7")),
                                            BorderThickness = new Thickness(0),
                                            Tag = _comm_id,
                                        };
                                        // ToolBar.ButtonStyleKey gives the flat toolbar button
                                        // style, so only the underlined blue text shows.
                                        button.SetResourceReference(Control.StyleProperty, ToolBar.ButtonStyleKey);
                                        // The handler reads the comm_id from Tag, so every button
                                        // created here works for its own step.
                                        button.Click += Retry_Click;
                                        gd.Children.Add(button);
                                    }
                                }
                                break;
                            default:
                                txt.Text = "已完成";
                                img.Source = new BitmapImage(new Uri("/Images/successful.png", UriKind.Relative));
                                break;
                        }
                        DispatcherHelper.DoEvents();
                        break;
                    }
                }               
            }));
        }
        /// <summary>
        /// UC模块
        /// </summary>
        private ucPromptPage ucPromptPage = null;
        public void PromptPageModule(CommEntity _commEntity)
        {
            // BeginInvoke queues the overlay creation and returns at once; the control fills the
            // root grid and stays in the field until BtnPageClick removes it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ucPromptPage = new ucPromptPage(new ucPromptPage.ButtonClick_EventHandler(BtnPageClick), _commEntity);
                ucPromptPage.Margin = new Thickness(0, 0, 0, 0);
                grid.Children.Add(ucPromptPage);
            }));
        }
        /// <summary>
        /// A checked checkbox in the overlay overrides the button's target, and its Tag becomes the
        /// comm_id to run. Only a cmd_end press is remembered in end_comm_id, so in that case a
        /// checked step still runs before the process exits.
        /// </summary>
        private void BtnPageClick(string _comm_id)
        {
            string end_comm_id = string.Empty;
            if (_comm_id.Equals("cmd_end"))
            {
                end_comm_id = _comm_id;
            }
            // Overlay rows tagged "checkbox" hold a CheckBox as their first child; the first
            // checked one wins.
            foreach (var item in ucPromptPage.spList.Children)
            {
                Grid gd = (Grid)item;
                if (gd.Tag.Equals("checkbox"))
                {
                    CheckBox checkbox = (CheckBox)gd.Children[0];
                    if (checkbox.IsChecked == true )
                    {
                        _comm_id = checkbox.Tag.ToString();
                        break;
                    }
                }
            }
            // For any target other than a cmd_end press, the overlay is removed before the chosen
            // step runs.
            if (!end_comm_id.Equals("cmd_end"))
            {
                grid.Children.Remove(ucPromptPage);
                ucPromptPage = null;
            }
            try
            {
                // A cmd_end target with no checked box runs nothing; GetCommEntity returning null
                // also skips execution.
                if (!_comm_id.Equals("cmd_end"))
                {
                    CommEntity commEntity = GetCommEntity(_comm_id);
                    if (commEntity != null)
                    {
                        CommExecute(commEntity);
                    }
                }
                // On a cmd_end press the overlay is removed only now, after any checked step
                // finished, and then the process ends.
                if (end_comm_id.Equals("cmd_end"))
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
        /// <summary>
        /// UC模块
        /// </summary>
        private ucPromptMessage ucPromptMessage = null;
        public void PromptMessageModule(CommEntity _commEntity)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ucPromptMessage = new ucPromptMessage(new ucPromptMessage.ButtonClick_EventHandler(BtnClick), _commEntity);
                ucPromptMessage.Margin = new Thickness(0, 0, 0, 0);
                grid.Children.Add(ucPromptMessage);
            }));
        }
        private void BtnClick(string _comm_id)
        {
            // cmd_end ends the process immediately. Any other id removes the overlay and runs that
            // step, and an id with no match does nothing more.
            if (_comm_id.Equals("cmd_end"))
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
        /// 获取
        /// </summary>
        /// <param name="comm_id"></param>
        /// <returns></returns>
        private CommEntity GetCommEntity(string comm_id)
        {
            // Returns the first step whose comm_id equals the argument, or null when the list is
            // null or nothing matches; CommExecute treats null as the end of the script.
            CommEntity model = null;
            if (m_commList != null)
            {
                var moduleentity = m_commList.Where(m => m.comm_id.Equals(comm_id)).ToList();
                if (moduleentity != null && moduleentity.Count > 0)
                    model = moduleentity[0];
            }
            return model;
        }
        /// <summary>
        /// 执行模块
        /// </summary>
        /// <param name="_commEntity"></param>
        private void CommExecute(CommEntity _commEntity)
        {     
            // The whole step runs inside Dispatcher.Invoke, so the worker thread waits while the
            // sleep and the module run on the UI thread. Nested Invoke calls made from the UI
            // thread run inline, and each following step is reached by a recursive call.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_commEntity != null)
                {
                    ModuleEntity l_module = _commEntity.module;
                    // A null result from ModuleHelper ends the run with a log entry naming the
                    // module.
                    BaseModule baseModule = ModuleHelper.GetModuleClass(l_module.module_name, AppendLogToWindow);
                    if (baseModule != null)
                    {
                        // 等待页面启动
                        int l_wait_time = ConvertHelper.ToInt(_commEntity.wait_time);
                        // With the default wait_time this pauses 300 ms before the module starts.
                        System.Threading.Thread.Sleep(l_wait_time);
                        // These are assigned before Execute so that GetSharedValue and modules
                        // that show prompts can use the window, macro markers, path type and
                        // version.
                        baseModule.m_homePage = this;
                        baseModule.m_shared = _commEntity.shared;
                        baseModule.m_common_path_type = _commEntity.common_path_type;
                        baseModule.m_common_version = _commEntity.software_version;
                        ExecuteResult l_ret = new ExecuteResult();
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Prompt steps leave the counter untouched; other steps set the bar to
                            // common_index, whose maximum Window_Loaded set to the number of
                            // non-prompt steps.
                            if (!l_module.module_name.Contains("prompt"))
                            {
                                pb_schedule.Value = _commEntity.common_index;
                                tb_schedule_index.Text = _commEntity.common_index.ToString();
                                DispatcherHelper.DoEvents();
                            }
                        }));
                        // Marks the row as in progress; no comm_id is passed because no retry
                        // button is needed yet.
                        EditModuleUI(_commEntity.comm_id + "_" + l_module.module_name, -1, "");
                        l_ret = baseModule.Execute(l_module);
                        List<ResultEntity> results = _commEntity.result_list;
                        // The return code is cast to int and looked up in the step's results, and
                        // the first matching entry decides what happens next. A code with no entry
                        // stops the run, for example a default-result step returning anything
                        // other than 0 or 1.
                        var result = results.Where(m => m.code == (int)l_ret.ReturnCode).ToList();
                        if (result != null && result.Count > 0)
                        {
                            ResultEntity res = result[0];
                            AppendLogToWindow("执行结果:code=" + (int)l_ret.ReturnCode + ";msg=" + l_ret.ReturnMessage);
                            // Passing the module's retry_count lets EditModuleUI add a retry
                            // button for codes 1 and 4 while retries remain.
                            EditModuleUI(_commEntity.comm_id + "_" + l_module.module_name, (int)l_ret.ReturnCode, _commEntity.comm_id, l_module.retry_count);
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                if (!string.IsNullOrEmpty(l_ret.ReturnMessage))
                                    tb_current_op.Text = tb_current_op.Text + l_ret.ReturnMessage;
                                DispatcherHelper.DoEvents();
                            }));
                            // cmd_close ends the process, cmd_end stops without closing, and any
                            // other id jumps to that step; an id with no match reaches the null
                            // branch below. An empty target continues in file order.
                            if (!string.IsNullOrEmpty(res.goto_comm_id))
                            {
                                if (res.goto_comm_id.Equals("cmd_close"))
                                    Environment.Exit(0);
                                else if (!res.goto_comm_id.Equals("cmd_end"))
                                    CommExecute(GetCommEntity(res.goto_comm_id));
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
                        AppendLogToWindow("模块【" + l_module.module_name + "】不存在,终止操作");
                    }
                }
                else
                {
                    // Reached when a jump target or next_comm_id matches no step, which is how the
                    // last step finishes.
                    AppendLogToWindow("命令模块执行完成");
                }
            }));
        }
        /// <summary>
        /// 写日志
        /// </summary> 
        public void AppendLogToWindow(string _log, int type = 0)
        {
            // Every message goes to the log file; only type 1 also replaces the status line, which
            // modules use to show their name.
            WriteFileHelper.WriteLog(_log);
            if (type == 1)
                tb_current_op.Text = _log;
        }
        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The window has no title bar, so a left-button press anywhere starts a drag.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// 界面载入事件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A script whose title is prompt_page hides the main window while its steps still run.
            if (m_commList != null && m_commList.Count > 0 && m_commList[0].common_title.Equals("prompt_page"))
            {
                this.Hide();
            }
            if (m_commList != null && m_commList.Count > 0)
            {
                // Rows, progress maximum, title and version are set before the worker starts, so
                // CommExecute finds every row key in place.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ShowModuleUI();
                    int count = m_commList.Where(m => !m.module.module_name.Contains("prompt")).ToList().Count;
                    pb_schedule.Maximum = count;
                    tb_title.Text = m_commList[0].common_title;
                    if (!string.IsNullOrEmpty(m_commList[0].software_version))
                        lb_version.Text = "V " + m_commList[0].software_version;
                    tb_schedule_index.Text = "0";
                    tb_schedule.Text = "/" + count.ToString();
                }));
                // 创建线程去执行
                System.Threading.Thread thr = new System.Threading.Thread(() => CommExecute(m_commList[0]));
                thr.Priority = System.Threading.ThreadPriority.Highest; //设定线程优先级
                thr.SetApartmentState(System.Threading.ApartmentState.STA);
                thr.IsBackground = true; // 关闭主窗体后结束后台线程
                // Start returns at once, so Loaded finishes. The thread's only work is a
                // CommExecute call that marshals itself back to the dispatcher.
                thr.Start();
            }
            else
            {
                AppendLogToWindow("命令解析错误:无数据");
            }
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the process at once with exit code 0, including any step in progress.
            System.Environment.Exit(0);
        }

     
    }
}
