/*
 * Renames one or more files in a configured folder to new base names, keeps each file's extension,
 * and publishes the new names to later steps through m_set_shared. The folder, the comma-separated
 * old names and the new names come from the module XML, and the new names can also be entered in
 * the ReNameFile dialog. Old and new names pair up by position, and a missing file after the first
 * is only logged. Failures and exceptions come back as Fail.
 */
using System;
using System.IO;

namespace CommManager
{
    public class ReNameModule:BaseModule
    {
        public ReNameModule(delegateAppendLog log)
            : base(log)
        {

        }

        public override ExecuteResult Execute(ModuleEntity module)
        {
            ExecuteResult res = new ExecuteResult();
            AppendLog("模块【" + module.alias_name_desc + "】", 1);
            try
            {
                res.ReturnCode = ReturnCode.OK;
                res.ReturnMessage = "执行成功";

                string l_rename_path = XmlHelper.GetXmlElementValue(module.xe, "rename_path");
                string l_rename_file_name = XmlHelper.GetXmlElementValue(module.xe, "rename_file_name");
                string l_change_name = XmlHelper.GetXmlElementValue(module.xe, "change_name");
                // The if_custom attribute on change_name forces the dialog even when names are
                // configured; null becomes "" so the Equals call below cannot throw.
                string l_if_custom = XmlHelper.GetXmlAttrib(module.xe.Element("change_name"), "if_custom");
                if (string.IsNullOrEmpty(l_if_custom))
                    l_if_custom = "";

                // Only the folder passes through GetSharedValue; both name lists are used as read.
                l_rename_path = GetSharedValue(l_rename_path);
                if (!StringHelper.IsCorrectPath(l_rename_path))
                {
                    res.ReturnMessage = "程序路径不合法 rename_path:" + l_rename_path;
                    res.ReturnCode = ReturnCode.Fail;
                    return res;
                }
                // Only the first listed file must exist up front. Empty entries such as in
                // "a.txt,,b.txt" are dropped, so files pair with new names by their position after
                // dropping.
                string[] l_rename_files = l_rename_file_name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (l_rename_files.Length > 0)
                {
                    string l_first_path = Path.Combine(l_rename_path, l_rename_files[0]);
                    if (!File.Exists(l_first_path))
                    {
                        res.ReturnMessage = "重命名文件不存在:" + l_first_path;
                        res.ReturnCode = ReturnCode.Fail;
                        return res;
                    }
                }
                else
                {
                    res.ReturnMessage = "无重命名文件";
                    res.ReturnCode = ReturnCode.Fail;
                    return res;
                }
                // The dialog opens when no new name is configured or when if_custom is exactly
                // "true". It starts from the configured lists, and its m_new_name replaces
                // change_name only when confirmed.
                if (string.IsNullOrEmpty(l_change_name) || l_if_custom.Equals("true"))
                {
                    ReNameFile l_rf = new ReNameFile();
                    l_rf.m_title = module.alias_name_desc;
                    l_rf.m_old_name = l_rename_file_name;
                    l_rf.m_new_name = l_change_name;
                    if (!(bool)l_rf.ShowDialog())
                    {
                        res.ReturnCode = ReturnCode.Fail;
                        res.ReturnMessage = "取消重命名";
                        return res;
                    }
                    else
                        l_change_name = l_rf.m_new_name;
                }
                // An empty name list at this point fails, whether it was configured or entered.
                if (!string.IsNullOrEmpty(l_change_name))
                {
                    var l_files = l_rename_file_name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    var l_names = l_change_name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Files past the last new name keep their names.
                    for (int i_file = 0; i_file < l_files.Length && i_file < l_names.Length; i_file++)
                    {
                        Microsoft.VisualBasic.Devices.Computer l_computer = new Microsoft.VisualBasic.Devices.Computer();
                        string l_src_path = Path.Combine(l_rename_path, l_files[i_file]);
                        if (File.Exists(l_src_path))
                        {
                            // The source extension is appended to the new base name: old
                            // "app.exe,cfg.ini" with new "main,set" gives main.exe and set.ini.
                            // RenameFile takes a name, not a path. An existing target makes it
                            // throw, which the catch turns into Fail after any earlier files are
                            // already renamed.
                            string l_rename_name = l_names[i_file] + Path.GetExtension(l_src_path);
                            l_computer.FileSystem.RenameFile(l_src_path, l_rename_name);
                            // Only the first four new names are stored, one per shared field; a
                            // skipped file leaves its field unchanged.
                            if (i_file == 0)
                                m_set_shared.rename_file_name1 = l_rename_name;
                            if (i_file == 1)
                                m_set_shared.rename_file_name2 = l_rename_name;
                            if (i_file == 2)
                                m_set_shared.rename_file_name3 = l_rename_name;
                            if (i_file == 3)
                                m_set_shared.rename_file_name4 = l_rename_name;
                            AppendLog("文件重命名为:" + l_rename_name, 1);
                        }
                        else
                            AppendLog("文件不存在:" + l_src_path, 0);
                    }
                }
                else
                {
                    res.ReturnMessage = "重命名为空,无法修改";
                    res.ReturnCode = ReturnCode.Fail;
                    return res;
                }

            }
            catch (Exception ex)
            {
                AppendLog("异常:" + ex.Message, 0);
                res.ReturnMessage = ex.Message;
                res.ReturnCode = ReturnCode.Fail;
            }
            return res;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }
    }
}
