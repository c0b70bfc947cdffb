/*
 * Copies and deletes folder trees while honouring include and exclude lists given as plain
 * strings, such as "*.exe,*.dll" or "bin,obj". Every list test is a substring check with
 * String.Contains: an entry matches by "*" plus the file's extension, or when the list text
 * contains the file or folder name anywhere. CopyDirectory and DeleteDir both recurse into
 * subfolders and pass the same lists down, so the rules apply at every depth. Per-file errors go
 * to WriteFileHelper.WriteErrorLog and the loop continues with the next entry.
 */
using System;
using System.Linq;
using System.IO;

namespace CommManager
{
    /// <summary>
    /// 获取目录下的文件与文件夹名称
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 判断路径是否为文件
        /// </summary>
        /// <param name="path"> 完整名称 </param>
        /// <returns></returns>
        public static bool IsFile(string path)
        {
            // Any name with an extension counts as a file. A folder named "v1.2" therefore reads
            // as a file, and a file named "README" with no extension does not.
            return !String.IsNullOrEmpty(Path.GetExtension(path)); //GetExtension():如果path没有扩展名，则返回空字符串
        }
        public static void CopyDirectory(string sourceDirPath, string saveDirPath, string _copy_folders, string _copy_files, string _not_copy_folders, string _not_copy_files)
        {
            try
            {
                // Creating the target first lets the per-file copies below write straight into it,
                // at every recursion level.
                if (!Directory.Exists(saveDirPath))
                {
                    Directory.CreateDirectory(saveDirPath);
                }
                // A file source is copied into the save folder like each file of a folder source.
                string[] files = File.Exists(sourceDirPath) ? new string[] { sourceDirPath } : Directory.GetFiles(sourceDirPath);

                foreach (string file in files)
                {
                    try
                    {
                        string pFilePath = saveDirPath + "\\" + Path.GetFileName(file);
                        // When an exclude list is set, a file already present at the destination
                        // is left alone, and so is one whose extension or name appears in the
                        // list. With "*.exe,*.dll", "a.dll" is skipped because "*.dll" occurs in
                        // the text.
                        if (!string.IsNullOrEmpty(_not_copy_files))
                        {
                            if (File.Exists(pFilePath))
                            {
                                continue;
                            }

                            string ext = Path.GetExtension(file);
                            if (!string.IsNullOrEmpty(ext) && _not_copy_files.Contains("*" + ext))
                            {
                                continue;
                            }

                            string name = Path.GetFileName(file);
                            if (_not_copy_files.Contains(name))
                            {
                                continue;
                            }
                        }

                        // Under an include list, a file already at the destination is skipped.
                        // Otherwise a match on extension or name copies with overwrite, and when
                        // both match the second copy replaces the first.
                        if (!string.IsNullOrEmpty(_copy_files))
                        {
                            if (File.Exists(pFilePath))
                            {
                                continue;
                            }

                            string ext = Path.GetExtension(file);
                            if (!string.IsNullOrEmpty(ext) && _copy_files.Contains("*" + ext))
                                File.Copy(file, pFilePath, true);
                            string name = Path.GetFileName(file);

                            if (_copy_files.Contains(name))
                                File.Copy(file, pFilePath, true);
                        }

                        // With no include list, every file the exclude list leaves is copied and
                        // overwritten; with no lists at all this is a plain full copy.
                        if (string.IsNullOrEmpty(_copy_files) && string.IsNullOrEmpty(_copy_folders))
                            File.Copy(file, pFilePath, true);
                    }
                    catch (Exception ex)
                    {
                        // Catching per file keeps one locked or missing file from stopping the
                        // rest of the folder.
                        WriteFileHelper.WriteErrorLog("CopyFile:" + ex.Message);
                    }
                }
                string[] directories = File.Exists(sourceDirPath) ? new string[0] : Directory.GetDirectories(sourceDirPath);

                foreach (string directory in directories)
                {
                    if (!string.IsNullOrEmpty(_not_copy_folders))
                    {
                        // GetFileNameWithoutExtension on a folder path drops everything after the
                        // last dot, so a folder named "lib.v2" is tested as "lib".
                        string name = Path.GetFileNameWithoutExtension(directory);
                        if (name == "") name = Path.GetFileName(directory); // ".git" keeps its whole name
                        if (_not_copy_folders.Contains(name))
                        {
                            continue;
                        }
                    }

                    if (!string.IsNullOrEmpty(_copy_folders))
                    {
                        string name = Path.GetFileNameWithoutExtension(directory);
                        if (name == "") name = Path.GetFileName(directory); // ".git" keeps its whole name
                        // Subfolders are entered only when their name is in the include list or
                        // no include list is set. The target subfolder keeps the full name.
                        if (_copy_folders.Contains(name))
                            CopyDirectory(directory, saveDirPath + "\\" + Path.GetFileName(directory), _copy_folders, _copy_files, _not_copy_folders, _not_copy_files);
                    }

                    if (string.IsNullOrEmpty(_copy_files) && string.IsNullOrEmpty(_copy_folders))
                        CopyDirectory(directory, saveDirPath + "\\" + Path.GetFileName(directory), _copy_folders, _copy_files, _not_copy_folders, _not_copy_files);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-file loop, such as a missing source folder, are logged
                // and end the copy at this level.
                WriteFileHelper.WriteErrorLog("CopyDirectory:" + ex.Message);
            }
        }

        /// <summary>
        /// 删除目录或文件，同时删除当前目录下的所有子目录或文件(只读文件无法删除，除非添加属性  iAttribute)
        /// </summary>
        public static void DeleteDirectory(string directoryPath,string _not_del_folders, string _not_del_files)
        {
            // A directory path goes through DeleteDir with the keep lists. A file path is deleted
            // without consulting them.
            if (Directory.Exists(directoryPath)) //如果存在这个文件夹删除之。
            {
                DeleteDir(directoryPath, _not_del_folders, _not_del_files);
            }
            else 
            {
                if (File.Exists(directoryPath)) //删除一个指定的文件(如果文件存在的话)。
                    File.Delete(directoryPath);
            }
        }
        /// <summary>
        /// 根据指定文件夹路径删除      
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="_not_del_folders">  不删除的文件夹，用，隔开：文件夹名称扩展名 如：bin  </param>
        /// <param name="_not_del_files">  不删除的文件，用，隔开：示例：*.exe,*.dll  </param>
        private static void DeleteDir(string dir, string _not_del_folders,string _not_del_files)
        {
            // Each entry is deleted, kept by the lists, or recursed into; the folder itself is
            // removed only if it ends up empty.
            if (Directory.Exists(dir)) //如果存在这个文件夹删除之
            {
                foreach (string entry in Directory.GetFileSystemEntries(dir)) //GetFileSystemEntries():返回指定目录下所有子目录或文件的名字
                {
                    // Read-only and other attributes are cleared before the keep-list check, so
                    // kept files also end up with Normal attributes. These calls sit outside the
                    // try, so a failure here propagates to the caller.
                    if (File.Exists(entry)) //如果存在这个文件          
                    {
                        //方式1
                        FileInfo fi = new FileInfo(entry);
                        //检查文件属性是否为只读的。设置将文件属性更改为非只读
                        if (fi.IsReadOnly)
                            fi.IsReadOnly = false;
                        //方式2：设置文件的操作系统文件类型，表示文件没有其他属性集。
                        File.SetAttributes(entry, FileAttributes.Normal);

                        //删除一个指定的文件(如果文件存在的话)。
                        try
                        {
                            // The keep rules mirror CopyDirectory's exclude test: finding "*" plus
                            // the extension, or the file name, inside the list text skips the
                            // delete.
                            if (!string.IsNullOrEmpty(_not_del_files))
                            {
                                string ext = Path.GetExtension(entry);
                                if (!string.IsNullOrEmpty(ext) && _not_del_files.Contains("*" + ext))
                                {
                                    continue;
                                }

                                string name = Path.GetFileName(entry);
                                if (_not_del_files.Contains(name))
                                {
                                    continue;
                                }
                            }

                            File.Delete(entry);
                        }
                        catch (Exception ex)
                        {
                            WriteFileHelper.WriteErrorLog("DeleteDirectory:" + ex.Message);
                        }
                    }
                    else //否则,应该是文件夹
                    {
                        if (!string.IsNullOrEmpty(_not_del_folders))
                        {
                            // A folder named in the keep list is skipped whole, so nothing inside
                            // it is deleted.
                            string name = Path.GetFileNameWithoutExtension(entry);
                            if (name == "") name = Path.GetFileName(entry); // ".git" keeps its whole name
                            if (_not_del_folders.Contains(name))
                            {
                                continue;
                            }
                        }

                        // Recursion empties the subfolder first and deletes it only if nothing in
                        // it was kept.
                        DeleteDir(entry,_not_del_folders,_not_del_files);
                    }
                }

                // Any kept file or folder leaves its parent non-empty, so all its ancestors
                // survive. Keeping "*.dll" with a\b\x.dll keeps both b and a.
                if (Directory.GetDirectories(dir).Length == 0 && Directory.GetFiles(dir).Length == 0)
                    Directory.Delete(dir, true); //将指定目录(true)及子目录中的任何文件和子目录删除。
            }
        }
    }
}
