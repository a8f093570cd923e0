/*
 * Writes timestamped log lines to one daily file per level under a root directory, and echoes each
 * line to the console. WriteLog holds a lock, filters by WriteLevel, and compares today's date
 * with m_LogDate. On a new day, ChangeLogFile closes the four writers and InitLogDir reopens them.
 * InitLogDir creates the error, waring, debug and all subfolders, deletes .log files dated more
 * than 30 days back, and opens appending UTF-8 writers named after today's date. Exceptions while
 * opening or writing are swallowed, and the static InitLogger and WriteLogFile share one instance.
 */
using System;
using System.IO;
using System.Text;


namespace FenroTec.Upgrade.Engine {
    /// <summary>
    /// 记录日志（保留30天）
    /// </summary>
    public class Loger {
        /// <summary>
        /// Threshold checked in WriteLog: a line is dropped when its Level compares greater than
        /// this value.
        /// </summary>
        public LogLevel WriteLevel = LogLevel.LevelInfo;
        /// <summary>
        /// 线程锁对象
        /// </summary>
        private object m_LockObject;
        /// <summary>
        /// 日志保留天数
        /// </summary>
        private const int KEEPLOG_DATECOUNT = -30;
        /// <summary>
        /// 错误文件名
        /// </summary>
        private string m_ErrFileName;
        /// <summary>
        /// 警告日志文件名
        /// </summary>
        private string m_WarFileName;
        /// <summary>
        /// 调式日志文件名
        /// </summary>
        private string m_DebugFileName;
        /// <summary>
        /// 所有日志文件名
        /// </summary>
        private string m_AllFileName;
        /// <summary>
        /// 错误流
        /// </summary>
        private StreamWriter m_ErrSW;
        /// <summary>
        /// 警告日志溜
        /// </summary>
        private StreamWriter m_WarSW;
        /// <summary>
        /// 调式日志
        /// </summary>
        private StreamWriter m_DebugSW;
        /// <summary>
        /// 所有日志
        /// </summary>
        private StreamWriter m_AllSW;
        /// <summary>
        /// 日志根目录
        /// </summary>
        private string m_LogRootPath;
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        private bool m_Inited;
        /// <summary>
        /// 日期
        /// </summary>
        private DateTime m_LogDate;

        public Loger(string LogDir){
            m_LockObject = new object();
            m_LogRootPath = LogDir;
            // MinValue never equals a real day, so the first WriteLog goes through ChangeLogFile
            // and InitLogDir, which creates the folders and opens the files.
            m_LogDate = DateTime.MinValue;
            m_Inited = false;
        }

        /// <summary>
        /// 初始化日志文件
        /// 日志文件放在 m_LogRootPath\error，m_LogRootPath\waring,m_LogRootPath\debug,m_LogRootPath\all
        /// 文件格式：当前时间 yyyy-mm-dd
        /// </summary>
        private bool InitLogDir() {
            // Once the writers are open, later calls return true without touching the disk;
            // ChangeLogFile clears the flag to force a reopen.
            if(m_Inited) return m_Inited;
            // With no root path nothing is opened and false is returned, so WriteLog drops every
            // line.
            if(string.IsNullOrEmpty(m_LogRootPath)) return m_Inited;
            if(!Directory.Exists(m_LogRootPath))
                Directory.CreateDirectory(m_LogRootPath);
            if(!Directory.Exists(m_LogRootPath))
                return m_Inited;
            try {
                // Stored before the files are opened, so the file names and WriteLog's day
                // comparison use the same date.
                m_LogDate = DateTime.Now.Date;
                //Init THe Error Log
                string ErrLogPath = string.Format(@"{0}/error",m_LogRootPath);
                // A freshly created folder has nothing to prune, so cleanup runs only on an
                // existing one, with the cutoff today plus KEEPLOG_DATECOUNT, which is 30 days
                // earlier.
                if(!Directory.Exists(ErrLogPath))
                    Directory.CreateDirectory(ErrLogPath);
                else
                    CleanFiles(ErrLogPath,m_LogDate.AddDays(KEEPLOG_DATECOUNT));
                m_ErrFileName = string.Format(@"{0}/{1}.log",ErrLogPath,m_LogDate.ToString("yyyy-MM-dd"));
                // Append mode lets a restart on the same day continue today's file; AutoFlush
                // pushes every line to disk as it is written.
                m_ErrSW = new StreamWriter(m_ErrFileName,true,Encoding.UTF8);
                m_ErrSW.AutoFlush = true;
                //Init The Waring Log
                string WarningLogPath = string.Format(@"{0}/waring",m_LogRootPath);
                if(!Directory.Exists(WarningLogPath))
                    Directory.CreateDirectory(WarningLogPath);
                else
                    CleanFiles(WarningLogPath,m_LogDate.AddDays(KEEPLOG_DATECOUNT));
                m_WarFileName = string.Format(@"{0}/{1}.log",WarningLogPath,m_LogDate.ToString("yyyy-MM-dd"));
                m_WarSW = new StreamWriter(m_WarFileName,true,Encoding.UTF8);
                m_WarSW.AutoFlush = true;
                //Init The Debug Log
                string DebugLogPath = string.Format(@"{0}/debug",m_LogRootPath);
                if(!Directory.Exists(DebugLogPath))
                    Directory.CreateDirectory(DebugLogPath);
                else
                    CleanFiles(DebugLogPath,m_LogDate.AddDays(KEEPLOG_DATECOUNT));
                m_DebugFileName = string.Format(@"{0}/{1}.log",DebugLogPath,m_LogDate.ToString("yyyy-MM-dd"));
                m_DebugSW = new StreamWriter(m_DebugFileName,true,Encoding.UTF8);
                m_DebugSW.AutoFlush = true;
                //Init The info Log
                string InfoLogPath = string.Format(@"{0}/all",m_LogRootPath);
                if(!Directory.Exists(InfoLogPath))
                    Directory.CreateDirectory(InfoLogPath);
                else
                    CleanFiles(InfoLogPath,m_LogDate.AddDays(KEEPLOG_DATECOUNT));
                m_AllFileName = string.Format(@"{0}/{1}.log",InfoLogPath,m_LogDate.ToString("yyyy-MM-dd"));
                m_AllSW = new StreamWriter(m_AllFileName,true,Encoding.UTF8);
                m_AllSW.AutoFlush = true;
                // Set only after all four writers exist; an exception above leaves it false, so
                // this method returns false and WriteLog skips the line.
                m_Inited = true;
            }
            catch {
                //---如果失败就跳过好了，没必要因为打印失败而影响了系统--
            }
            return m_Inited;
        }

        /// <summary>
        /// Clears the flag, date, names and writers so InitLogDir rebuilds them; closing the old
        /// writers flushes and releases the previous day's files.
        /// </summary>
        private void ChangeLogFile() {
            m_Inited = false;
            m_LogDate = DateTime.MinValue;
            m_ErrFileName = string.Empty;
            m_WarFileName = string.Empty;
            m_DebugFileName = string.Empty;
            m_AllFileName = string.Empty;
            if(m_ErrSW != null) {
                m_ErrSW.Close();
                m_ErrSW = null;
            }
            if(m_WarSW != null) {
                m_WarSW.Close();
                m_WarSW = null;
            }
            if(m_DebugSW != null) {
                m_DebugSW.Close();
                m_DebugSW = null;
            }
            if(m_AllSW != null) {
                m_AllSW.Close();
                m_AllSW = null;
            }
        }

        public void WriteLog(LogLevel Level,string Content) {
            // The day check, the reopen and the writes share the same fields and writers, so
            // concurrent callers are serialised here.
            lock(this.m_LockObject) {
                try {
                    //写入级别不符合，则返回
                    if(Level > WriteLevel) return;

                    //比较是否是新的一天，要进行切换
                    DateTime dtNow = DateTime.Now;
                    // Example: the first call after midnight sees a date one day past m_LogDate,
                    // so all files are closed and reopened under the new day's name; later calls
                    // that day skip this.
                    if(m_LogDate != dtNow.Date) {
                        ChangeLogFile();
                    }
                    //初始化日志
                    if(!InitLogDir()) return;
                    // DateTime.ToString uses the current culture's format; PadRight(20) pads
                    // shorter stamps so content starts at least 20 characters in.
                    string Datestr = dtNow.ToString().PadRight(20);
                    //同时打印到控制台上
                    System.Console.WriteLine(Datestr + Content);

                    // Each level goes only to its own writer; the all folder gets LevelInfo lines
                    // but no copies of the others. A level matching no case is echoed to the
                    // console but written to no file.
                    switch(Level) {
                        case LogLevel.LevelError:
                            m_ErrSW.WriteLine(Datestr + Content);
                            break;
                        case LogLevel.LevelWaring:
                            m_WarSW.WriteLine(Datestr + Content);
                            break;
                        case LogLevel.LevelDebug:
                            m_DebugSW.WriteLine(Datestr + Content);
                            break;
                        case LogLevel.LevelInfo:
                            m_AllSW.WriteLine(Datestr + Content);
                            break;
                    }
                }
                catch {
                    //---如果失败就跳过好了，没必要因为打印失败而影响了系统--
                }
            }
        }
        /// <summary>
        /// 清理指定日期以前的文件
        /// </summary>
        private void CleanFiles(string CleanDir,DateTime CleanDate) {
            if(!Directory.Exists(CleanDir)) return;
            string[] arrFiles = Directory.GetFiles(CleanDir);
            foreach(string FileName in arrFiles) {
                // The extension test ignores case; other files are left alone.
                if(Path.GetExtension(FileName).ToLower() != ".log") continue;
                //提取文件名中的日期
                DateTime dtName = DateTime.MinValue;
                string FileDateName = Path.GetFileNameWithoutExtension(FileName);
                // Names that DateTime.TryParse cannot read are kept. Example: with CleanDate at
                // today minus 30 days, a file dated 31 days ago is deleted. One dated exactly 30
                // days ago stays, because the test is strictly less than.
                if(DateTime.TryParse(FileDateName,out dtName)) {
                    if(dtName < CleanDate) {
                        File.Delete(FileName);
                    }
                }
            }
        }
        /// <summary>
        /// Process-wide instance behind the static helpers.
        /// </summary>
        private static Loger _Loger;
        public static void InitLogger(string LogDir) {
            // Only the first call creates the logger; later calls, even with another directory,
            // are ignored.
            if(_Loger == null) {
                _Loger = new Loger(LogDir);
            }
        }
        public static void WriteLogFile(LogLevel Level,string Content) {
            // Before InitLogger has run, messages are silently discarded.
            if(_Loger != null) {
                _Loger.WriteLog(Level,Content);
            }
        }
    }
}
