/*
 * Two process launchers used by command steps. ProcessRunCmd runs a command line through a hidden
 * cmd.exe and blocks until it ends, draining its output and error streams. StartApp launches a
 * program through the shell with the program's folder as working directory, asks for elevation
 * only when the current process is not an administrator, and returns without waiting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace CommManager
{
    public static class CmdHelper
    {
        /// <summary>
        /// 运行cmd命令
        /// </summary>
        /// <param name="command"></param>
        public static void ProcessRunCmd(string command)
        {
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = "cmd.exe";
                    // "/c" makes cmd exit once the command finishes; the command is appended
                    // verbatim, so any quoting is the caller's job.
                    process.StartInfo.Arguments = "/c " + command;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.Verb = "runas";
                    process.Start();
                    // Asynchronous reading keeps the redirected pipes drained so the child cannot
                    // stall on a full buffer; no handler is attached here, so the lines are read
                    // and dropped.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // 这里无限等待进程结束，如果进程没机会结束就死在这儿了。 
                    process.WaitForExit();
                    process.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// 启动应用程序
        /// </summary>
        /// <param name="filename">exe全目录</param>
        public static void StartApp(string filename)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.WorkingDirectory = Environment.CurrentDirectory;
                // This replaces the working directory set on the previous line with the exe's own
                // folder, so the program resolves relative paths from there.
                info.WorkingDirectory= Path.GetDirectoryName(filename);
                info.UseShellExecute = true;
                info.FileName = filename;
                //判断是否是管理员权限
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
                if (!windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    // "runas" asks for elevation only when the current process is not an
                    // administrator; an administrator process starts the program directly.
                    info.Verb = "runas";
                }
                // The call returns once the program has started; failures such as a declined
                // prompt or a missing file reach the caller as exceptions.
                Process.Start(info);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
