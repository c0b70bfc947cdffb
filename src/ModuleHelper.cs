/*
 * Creates the module for a script step's module name. The names are the module class names less
 * Module, in snake_case; an unknown name gives null, and CommExecute then stops with a log entry.
 */
namespace CommManager
{
    /// <summary>
    /// 模块工厂
    /// </summary>
    public static class ModuleHelper
    {
        /// <summary>
        /// 根据模块名称获取模块
        /// </summary>
        /// <param name="module_name">模块名称</param>
        /// <param name="log">日志委托</param>
        /// <returns>模块,不存在返回null</returns>
        public static BaseModule GetModuleClass(string module_name, BaseModule.delegateAppendLog log)
        {
            switch (module_name)
            {
                case "command":
                    return new CommandModule(log);
                case "copy_file":
                    return new CopyFileModule(log);
                case "delete_file":
                    return new DeleteFileModule(log);
                case "dire":
                    return new DireModule(log);
                case "down_load":
                    return new DownLoadModule(log);
                case "ini_file":
                    return new IniFileModule(log);
                case "program_close":
                    return new ProgramCloseModule(log);
                case "prompt_message":
                    return new PromptMessageModule(log);
                case "prompt_page":
                    return new PromptPageModule(log);
                case "re_name":
                    return new ReNameModule(log);
                case "check_version":
                    return new CheckVersionModule(log);
                case "upgrade":
                    return new UpgradeModule(log);
                default:
                    return null;
            }
        }
    }
}
