/*
 * Starts the program only with administrator rights. An administrator process runs HomePage
 * directly; otherwise the same executable is relaunched through the shell with the "runas" verb,
 * which asks for elevation, and this instance shuts down.
 */
using System;
using System.Windows;
using System.Security.Principal;
using System.Diagnostics;
using System.Reflection;

namespace CommManager
{
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App();
        }

        public App()
        {
            // 按钮样式(btn_white)与复选框样式(chkstyle),提示窗体通过 FindResource 查找
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/CommManager;component/Styles.xaml", UriKind.Relative) });
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                // Run blocks inside the constructor until the application exits.
                this.Run(new HomePage());
            }
            else
            {
                /*以管理员权限重新启动本程序*/
                ProcessStartInfo processInfo = new ProcessStartInfo();
                processInfo.UseShellExecute = true;
                processInfo.WorkingDirectory = Environment.CurrentDirectory;
                processInfo.FileName = System.Reflection.Assembly.GetExecutingAssembly().Location;

                //以管理员身份启动进程
                processInfo.Verb = "runas";

                try
                {
                    // Declining the elevation prompt makes Process.Start throw; the constructor
                    // then returns without starting HomePage.
                    Process.Start(processInfo);
                }
                catch
                {
                    return;
                }

                App.Current.Shutdown();
            }
        }
    }
}
