/*
 * Gives the Startup folders for the current user and for all users, in that order.
 */
using System;
using System.Collections.Generic;

namespace CommManager
{
    /// <summary>
    /// 开机启动目录
    /// </summary>
    public static class StartupHelper
    {
        /// <summary>
        /// 当前用户与所有用户的启动文件夹
        /// </summary>
        /// <returns></returns>
        public static List<string> Startuppath()
        {
            List<string> paths = new List<string>();
            paths.Add(Environment.GetFolderPath(Environment.SpecialFolder.Startup));
            // GetFolderPath returns an empty string when the folder does not exist on this system.
            paths.Add(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup));
            return paths;
        }
    }
}
