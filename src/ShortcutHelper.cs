/*
 * Reads, creates and removes Windows shortcut (.lnk) files through the Windows Script Host object
 * model, and finds the all-users desktop with SHGetFolderPath from shfolder.dll.
 * WshShell.CreateShortcut both opens an existing .lnk for reading and prepares a new one that Save
 * writes out. The listing methods collect .lnk files from the current user's desktop, the common
 * desktop or the folders StartupHelper.Startuppath returns. Each file becomes a FilesInfo through
 * GetFilesInfo, which drops shortcuts whose target file is missing. Throughout, targets under a
 * windows\installer path are replaced by the shortcut's working directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices; //为调用非托管 API 而提供类型
using IWshRuntimeLibrary; //引用“COM”->“Windows Script Host Object Model”
using System.IO;

namespace CommManager
{
    /// <summary>
    /// 按路径获取快捷方式目标的目录或执行文件
    /// </summary>
    public static class ShortcutHelper
    {
        #region 获取用户桌面文件夹路径
        /// <summary>
        /// Buffer size handed to SHGetFolderPath, which writes the folder path into the
        /// StringBuilder.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// 所有用户附属的桌面文件夹
        /// 该目录（32位）—— C:\Documents and Settings\All Users\Desktop
        /// 该目录（64位）—— C:\ProgramData\Desktop
        /// </summary>
        private const int CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019;
        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);
        #endregion

        /// <summary>
        /// 获取快捷方式的指向的路径
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        public static string GetShortcutTargetPath(string _path) //快捷方式位置
        {
            string targetPath = string.Empty; 
            WshShell shell = new WshShell(); //创建一个WshShell对象，在WSH编程中该对象是根对象，通过对WshShell的访问可以创建其他对象
            // CreateShortcut on an existing .lnk path loads its stored properties, so TargetPath
            // and WorkingDirectory can be read without saving anything.
            IWshShortcut s = (IWshShortcut)shell.CreateShortcut(_path); //创建快捷方式（注意返回的类型是Object，必须进行类型转换）

            targetPath = s.TargetPath; //返回快捷方式指向的路径，并得到文件的完整路径

            // A target containing windows\installer, matched case-insensitively, is swapped for
            // the working directory; GetFilesInfo applies the same rule.
            if (targetPath.ToLower().Contains("windows\\installer")) //快捷方式指向的路径
            {
                targetPath = s.WorkingDirectory;//返回快捷方式所指向路径所在的目录，得到文件的完整目录路径
            }
            return targetPath;
        }

        /// <summary>
        /// 添加快捷方式
        /// </summary>
        /// <param name="program_path"> 程序全路径 </param>
        /// <param name="name"> 显示名称 </param>
        public static void AddShortcut(string program_path, string name)
        {
            try
            {
                // Only the current user's desktop is checked and written. An existing shortcut
                // with the same name is left unchanged.
                string alluserdesk = GetAllUsersDesktopFolderPath(); //取所有用户的桌面
                string userdesk = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); //取当前用户的桌面
                FileInfo allUserDesktop = new FileInfo(alluserdesk + "\\" + name + ".lnk");
                string userdeskPath = Path.Combine(userdesk, name + ".lnk");
                FileInfo currentDesktop = new FileInfo(userdeskPath);
                // WorkingDirectory is the program's own folder. IconLocation points at the program
                // so that its own icon shows, and WindowStyle 1 is the normal window.
                if (!currentDesktop.Exists)
                {
                    //实例化一个WshShell对象
                    WshShell shell = new WshShell();
                    //通过实例化WshShell对象创建一个快捷方式方法CreateShortcut,快捷方式对象保存路径及名字
                    IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(userdeskPath); //Path.Combine():将字符串数组中的元组换成路径 //桌面实际路径
                    //设置快捷方式的目标所在的位置(源程序完整路径)
                    shortcut.TargetPath = program_path;
                    //应用程序的工作目录,当用户没有指定一个具体的目录时，快捷方式的目标应用程序将使用该属性所指定的目录来装载或保存文件
                    shortcut.WorkingDirectory = Path.GetDirectoryName(program_path);
                    //窗口样式
                    shortcut.WindowStyle = 1;
                    //快捷方式的描述
                    shortcut.Description = name;
                    //可以自己设置图片也可以用源文件的图标
                    shortcut.IconLocation = program_path;
                    //把快捷方式保存到桌面上
                    shortcut.Save();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so callers never see an exception.
                WriteFileHelper.WriteErrorLog("AddShortcut:" + ex.Message);
            }
        }

        /// <summary>
        /// 删除快捷方式
        /// </summary>
        /// <param name="name">快捷方式名称</param>
        public static void DeleteShortcut(string name)
        {
            try
            {
                string alluserdesk = GetAllUsersDesktopFolderPath(); //取所有用户的桌面

                string userdesk = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); //取当前用户的桌面

                // The all-users copy is tried first. If deleting it throws, for a user without
                // the rights, that is logged and the current user's copy is still tried.
                string path = Path.Combine(alluserdesk, name + ".lnk");

                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception ex)
                    {
                        WriteFileHelper.WriteErrorLog("DeleteShortcut:" + ex.Message);
                    }
                }

                path = Path.Combine(userdesk, name + ".lnk");

                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                WriteFileHelper.WriteErrorLog("AddShortcut:" + ex.Message);
            }
        }

        /// <summary>
        /// 获取桌面快捷方式
        /// </summary>
        /// <param name="_path"> 快捷方式位置。 </param>
        /// <returns></returns>
        private static FilesInfo GetFilesInfo(string _path)
        {
            // Null means the target is not an existing file. File.Exists is false for folders, so
            // shortcuts to folders and shortcuts with missing targets both give null.
            FilesInfo filesinfo = null;
            try
            {
                WshShell shell = new WshShell();

                IWshShortcut s = (IWshShortcut)shell.CreateShortcut(_path);

                if (File.Exists(s.TargetPath))
                {
                    filesinfo = new FilesInfo();
                    // display_name comes from the .lnk file name, not from the Description
                    // property.
                    filesinfo.display_name = Path.GetFileNameWithoutExtension(s.FullName);
                    filesinfo.target_path = s.TargetPath;
                    filesinfo.exe_name = Path.GetFileName(filesinfo.target_path);
                    // For installer targets, the entry names the working directory and carries an
                    // empty exe_name.
                    if (filesinfo.target_path.ToLower().Contains("windows\\installer"))
                    {
                        filesinfo.target_path = s.WorkingDirectory;
                        filesinfo.exe_name = "";
                    }
                }
            }
            catch (Exception)
            {
                // The rethrow passes COM and IO failures on to callers, which decide whether to
                // swallow them.
                throw;
            }

            return filesinfo;
        }

        /// <summary>
        /// 获取开机自动快捷方式
        /// </summary>
        /// <returns></returns>
        public static List<FilesInfo> GetStartupShortCutInfo()
        {
            List<FilesInfo> files = new List<FilesInfo>();

            // Startup folders that do not exist are skipped. A GetFilesInfo failure here is not
            // caught and ends the whole listing.
            foreach (var str in StartupHelper.Startuppath())
            {
                if (Directory.Exists(str))
                {
                    string[] fileInfo = Directory.GetFiles(str, "*.lnk");

                    if (fileInfo.Length > 0)
                    {
                        foreach (string _path in fileInfo)
                        {
                            FilesInfo file = GetFilesInfo(_path);

                            if (file != null)
                                files.Add(file);
                        }
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// 获取快捷方式
        /// </summary>
        /// <returns></returns>
        public static List<FilesInfo> GetShortCutInfo()
        {
            List<FilesInfo> files = new List<FilesInfo>();

            string desktopPath = GetAllUsersDesktopFolderPath();

            string user_desk = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); //取当前用户的桌面

            // Both folders are listed before any shortcut is read, so a missing desktop folder
            // throws from here. Failures on single shortcuts below are ignored.
            string[] user_files = Directory.GetFiles(user_desk, "*.lnk");
            string[] desktop_files = Directory.GetFiles(desktopPath, "*.lnk");

            // Current-user entries come first, then common ones, and a shortcut present on both
            // desktops yields two entries.
            foreach (string _path in user_files)
            {
                try
                {
                    FilesInfo file = GetFilesInfo(_path);

                    if (file != null)
                        files.Add(file);
                }
                catch
                {
                }
            }

            foreach (string _path in desktop_files)
            {
                try
                {
                    FilesInfo file = GetFilesInfo(_path);

                    if (file != null)
                        files.Add(file);
                }
                catch
                {
                }
            }

            return files;
        }

        /// <summary>
        /// 获取所有用户的公共桌面文件夹路径
        /// </summary>
        /// <returns>公共桌面文件夹路径</returns>
        public static string GetAllUsersDesktopFolderPath()
        {
            // CSIDL_COMMON_DESKTOPDIRECTORY selects the all-users desktop, and the result is
            // whatever SHGetFolderPath writes into this MAX_PATH buffer.
            StringBuilder sbPath = new StringBuilder(MAX_PATH);
            SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DESKTOPDIRECTORY, IntPtr.Zero, 0, sbPath);
            return sbPath.ToString();
        }
    }

}
