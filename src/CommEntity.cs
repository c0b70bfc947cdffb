/*
 * Plain data types that describe one step read from XML. A CommEntity carries an id, a wait time,
 * a next-step id, a shared block, a module, a prompt and a list of results, and each result points
 * to another step id or to a prompt. The module and shared data keep the raw XElement, so the
 * step's detailed settings are not parsed here.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace CommManager
{
    public class CommEntity
    {
        public CommEntity()
        {

            // Starts at -1 rather than the int default of 0, so a fresh entity never reads as code
            // 0.
            exec_code = -1;
        }
        public int common_index { get; set; }
        public string common_title { get; set; }
        public string software_version { get; set; }
        public int common_path_type { get; set; }

        public string comm_id { get; set; }

        public string wait_time { get; set; }
        public string next_comm_id { get; set; }

        public SharedEntity shared { get; set; }
        public ModuleEntity module { get; set; }
        public PromptEntity prompt_module { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it stays null until it is assigned.
        /// </summary>
        public List<ResultEntity> result_list { get; set; }
        public int exec_code { get; set; }
    }
    public class SharedEntity
    {
        public string shared_start_sign { get; set; }
        public string shared_end_sign { get; set; }
        public System.Xml.Linq.XElement shared_param { get; set; }
    }

    public class ModuleEntity
    {
        public string module_name { get; set; }
        public string module_name_desc { get; set; }
        public string alias_name_desc { get; set; }
        public System.Xml.Linq.XElement xe { get; set; }
        public int retry_count { get; set; }
    }

    public class ResultEntity
    {
        public int code { get; set; }
        public string goto_comm_id { get; set; }

        public PromptEntity prompt_module { get; set; }
    }

    public class PromptEntity
    {
        public string prompt_content { get; set; }
        public string yes_goto_comm_id { get; set; }
        public string no_goto_comm_id { get; set; }
        public string yes_content { get; set; }
        public string no_content { get; set; }
    }
}
