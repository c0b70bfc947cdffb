/*
 * Queues log lines in memory and lets one background task at a time append them to daily CSV-style
 * files in a Log folder under the application base. The public methods build a timestamped entry
 * and the private WriteLog enqueues it. The m_State flag, switched with Interlocked.Exchange,
 * decides whether a new writer task must start. Write drains the queue and then clears the flag.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Threading;

namespace CommManager
{
    public class WriteFileHelper
    {
        public static bool IsRunning { get { return m_State == 1; } }

        private static ConcurrentQueue<LogEntity> m_Logs = new ConcurrentQueue<LogEntity>();
        /// <summary>
        /// 0 means no writer is running and 1 means one is; it only goes from 0 to 1 through
        /// Interlocked.Exchange.
        /// </summary>
        private static int m_State = 0;
        /// <summary>
        /// 写数据文件
        /// </summary>
        private static void Write()
        {
            while (true)
            {
                LogEntity entity;
                if (!m_Logs.TryDequeue(out entity)) break;

                // If a write throws, that entry is discarded and the loop goes on to the next one.
                try
                {
                    if(string.IsNullOrEmpty(entity.m_FilePath))
                    {
                        entity.m_FilePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\" + "Log";
                    }

                    if (!Directory.Exists(entity.m_FilePath)) Directory.CreateDirectory(entity.m_FilePath); //创建文件夹
                    string logPath = entity.m_FilePath + "\\" + entity.m_FileName; //文件路径

                    // The header line is written only when the file is first created, so each
                    // daily file starts with it once.
                    if (!File.Exists(logPath)) //文件不存在
                    {
                        File.AppendAllText(logPath, entity.m_FileHeader + "\r\n", Encoding.GetEncoding("GBK")); //创建文件
                    }

                    File.AppendAllText(logPath, entity.m_msg + "\r\n", Encoding.GetEncoding("GBK")); //写入日志
                }
                catch (IOException ex)
                {
                }
                catch (Exception ex)
                {
                }


            }

            m_State = 0;
            // An entry enqueued after the last failed TryDequeue but before the flag was cleared
            // would otherwise wait for the next call; the exchange lets only one caller resume
            // draining, and here it continues on the same thread.
            if (m_Logs.Count > 0 && Interlocked.Exchange(ref m_State, 1) == 0) Write();
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="eLog">日志</param>
        private static void WriteLog(LogEntity eLog)
        {
            if (eLog == null) { throw new Exception("空数据"); }


            m_Logs.Enqueue(eLog);
            // Only the caller that flips the flag from 0 to 1 starts a task, so concurrent callers
            // never launch two writers.
            if (Interlocked.Exchange(ref m_State, 1) == 0)
            {
                Task.Factory.StartNew(Write);
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        public static void WriteLog(string _msg)
        {
            LogEntity entity = new LogEntity();

            entity.m_FilePath = "";
            entity.m_FileName = DateTime.Now.ToString("yyyyMMdd") + ".log";
            entity.m_FileHeader = "\"Time\",\"Desc\"";
            entity.m_msg = "\""+ DateTime.Now.ToString("HH:mm:ss fffff")+"\",\""+ _msg +"\"";
            WriteLog(entity);
        }

        /// <summary>
        /// 写异常日志
        /// </summary>
        /// <param name="_msg"></param>
        public static void WriteErrorLog(string _msg)
        {
            LogEntity entity = new LogEntity();

            entity.m_FilePath = "";
            entity.m_FileName = DateTime.Now.ToString("yyyyMMdd") + "_err.log";
            entity.m_FileHeader = "\"Time\",\"Desc\"";
            entity.m_msg = "\"" + DateTime.Now.ToString("HH:mm:ss fffff") + "\",\"" + _msg + "\"";
            WriteLog(entity);
        }

        /// <summary>
        /// 日志实体类
        /// </summary>
        public class LogEntity
        {
            public string m_msg { get; set; }
            public string m_FilePath = "";
            public string m_FileName = "LOG.csv";
            public string m_FileHeader = "";
        }
    }
}
