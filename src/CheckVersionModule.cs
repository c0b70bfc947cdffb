/*
 * Decides whether the configured cashier software and version are covered by a compatibility
 * spreadsheet downloaded from the module's URL. Product name, version and read_file come from the
 * module XML and pass through GetSharedValue, and the sheet is saved in the program folder and
 * parsed into CheckVersionExcel rows. The product's row is picked, with read_file breaking ties.
 * The version is then checked first against that row's not-compatible list and then against its
 * compatibility_version ceiling. Each outcome maps to its own ReturnCode, and exceptions are
 * logged and returned as Fail.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace CommManager
{
    public class CheckVersionModule : BaseModule
    {
        public CheckVersionModule(delegateAppendLog log)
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

                string l_software_product_name = XmlHelper.GetXmlElementValue(module.xe, "software_product_name");
                // The values checked and logged below are the ones GetSharedValue returns, not the
                // raw XML text; the list URL is used as read.
                l_software_product_name = GetSharedValue(l_software_product_name);
                string l_software_version_no = XmlHelper.GetXmlElementValue(module.xe, "software_version_no");
                l_software_version_no = GetSharedValue(l_software_version_no);
                string l_software_version_read_file = XmlHelper.GetXmlElementValue(module.xe, "software_version_read_file");
                l_software_version_read_file = GetSharedValue(l_software_version_read_file);
                string l_cpl = XmlHelper.GetXmlElementValue(module.xe, "compatibility_list_url");

                // Name and version are required; an empty read_file only skips the tie-break
                // further down.
                if (string.IsNullOrEmpty(l_software_product_name))
                {
                    AppendLog("软件产品名称为空", 0);
                    res.ReturnCode = ReturnCode.Fail;
                    res.ReturnMessage = "软件产品名称为空";
                    return res;
                }
                if (string.IsNullOrEmpty(l_software_version_no))
                {
                    AppendLog("软件产品版本为空", 0);
                    res.ReturnCode = ReturnCode.Fail;
                    res.ReturnMessage = "软件产品版本为空";
                    return res;
                }
                WebClient wc = new WebClient();
                AppendLog("下载兼容文件", 0);
                // An existing copy is removed before downloading, so if the download throws, no
                // earlier sheet remains there and the catch returns Fail.
                string l_compatibility_file = Path.Combine(Application.StartupPath, "compatibility.xlsx");
                if (File.Exists(l_compatibility_file))
                {
                    File.Delete(l_compatibility_file);
                }
                wc.DownloadFile(l_cpl, l_compatibility_file);
                FileStream l_compatibility_stream = new FileStream(l_compatibility_file, FileMode.Open, FileAccess.Read);
                // A null or empty row list is reported as Fail with "兼容列表为空".
                List<CheckVersionExcel> l_compatibility_list = ExcelHelper.ToList<CheckVersionExcel>(ExcelHelper.GetExcelList(l_compatibility_stream, 1));
                if (l_compatibility_list != null && l_compatibility_list.Count > 0)
                {
                    File.Delete(l_compatibility_file);
                    AppendLog("兼容列表:" + JsonHelper.ToJson(l_compatibility_list), 0);
                    AppendLog("输入收银软件名称:" + l_software_product_name, 0);
                    AppendLog("输入收银软件版本:" + l_software_version_no, 0);
                    AppendLog("输入收银软件:" + l_software_version_read_file, 0);
                    // Product names must match exactly, case included; several rows may share one
                    // name and differ by read_file.
                    var l_current = l_compatibility_list.Where(m => l_software_product_name.Equals(m.software_product_name)).ToList();
                    if (l_current != null && l_current.Count > 0)
                    {
                        CheckVersionExcel l_excel=l_current[0];
                        // Without a tie-break the first matching row is used. With several rows
                        // and a read_file given, an exact read_file match wins, then a row whose
                        // read_file is empty, else none, which returns NotInclude. Example: rows A
                        // (read_file "x") and B (empty) with input "y" choose B; input "x" chooses
                        // A.
                        if (l_current.Count > 1 && !string.IsNullOrEmpty(l_software_version_read_file))
                        {
                            var l_current_read_file = l_current.Where(m => m.software_version_read_file.Equals(l_software_version_read_file)).ToList();
                            if (l_current_read_file != null && l_current_read_file.Count > 0)
                                l_excel = l_current_read_file[0];
                            else
                            {
                                var l_current_no_read_file = l_current.Where(m => string.IsNullOrEmpty(m.software_version_read_file)).ToList();
                                if (l_current_no_read_file != null && l_current_no_read_file.Count > 0)
                                    l_excel = l_current_no_read_file[0];
                                else
                                    l_excel = null;
                            }
                        }
                        if (l_excel != null)
                        {
                            AppendLog("excel软件信息:" + JsonHelper.ToJson(l_excel), 0);
                            bool l_is_inside = false;
                            // Entries of the comma-separated list are trimmed, but the input
                            // version is compared as given, exactly: "1.0, 2.0" blocks "2.0" but
                            // not "2.0.0". A hit returns Other before the range test runs.
                            if (!string.IsNullOrEmpty(l_excel.not_compatibility_version))
                            {
                                if (l_excel.not_compatibility_version.Split(',').Select(m => m.Trim()).Contains(l_software_version_no))
                                {
                                    l_is_inside = true;
                                }
                            }
                            if (!l_is_inside)
                            {
                                if (!string.IsNullOrEmpty(l_excel.compatibility_version))
                                {
                                    // Compared part by part, so 1.10 is above 1.9 and 1.2 equals 1.2.0.
                                    int[] l_int_cv = l_excel.compatibility_version.Split('.').Select(m => ConvertHelper.ToInt(StringHelper.OnlyNumber(m))).ToArray();
                                    int[] l_int_sv = l_software_version_no.Split('.').Select(m => ConvertHelper.ToInt(StringHelper.OnlyNumber(m))).ToArray();
                                    // Zip pairs parts only up to the shorter array, and
                                    // FirstOrDefault yields 0 when every pair is equal. A positive
                                    // result means compatibility_version is higher, so it acts as
                                    // an upper bound: 2.0 against input 1.9 gives +1 and is
                                    // accepted, 1.2 against 1.3 gives -1 and is rejected.
                                    int l_int_diff = l_int_cv.Zip(l_int_sv, (c, s) => c.CompareTo(s)).FirstOrDefault(m => m != 0);
                                    // && binds before ||. On an equal prefix the input's extra
                                    // parts must all be zero, so 1.2 rejects 1.2.1; extra parts on
                                    // the list side are ignored, so 1.2.5 accepts 1.2.
                                    if (l_int_diff > 0 || l_int_diff == 0 && l_int_sv.Skip(l_int_cv.Length).All(m => m == 0))
                                    {
                                        AppendLog("软件在兼容列表中", 0);
                                        l_is_inside = true;
                                    }
                                }
                                // A row without compatibility_version never accepts a version and
                                // ends here with Continue.
                                if (!l_is_inside)
                                {
                                    AppendLog("软件不在兼容列表中", 0);
                                    res.ReturnMessage = "软件不在兼容列表中";
                                    res.ReturnCode = ReturnCode.Continue;
                                    return res;
                                }
                            }
                            else
                            {
                                AppendLog("软件在不兼容列表中", 0);
                                res.ReturnMessage = "软件在不兼容列表中";
                                res.ReturnCode = ReturnCode.Other;
                                return res;
                            }
                        }
                        else
                        {
                            AppendLog("兼容列表未收录此软件read_file判断", 0);
                            res.ReturnMessage = "兼容列表未收录此软件read_file判断";
                            res.ReturnCode = ReturnCode.NotInclude;
                            return res;
                        }
                    }
                    else
                    {
                        AppendLog("兼容列表未收录此软件", 0);
                        res.ReturnMessage = "兼容列表未收录此软件";
                        res.ReturnCode = ReturnCode.NotInclude;
                        return res;
                    }
                }
                else
                {
                    AppendLog("兼容列表为空", 0);
                    res.ReturnMessage = "兼容列表为空";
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
            // An accepted version reaches this point with the OK code and message set at the
            // start.
            return res;
        }

        public override ExecuteResult Restore(ModuleEntity module)
        {
            throw new NotSupportedException();
        }
    }
}
