/*
 * Performs a self-update on a background thread. It first ends other processes whose executables
 * sit under the application folder. It then downloads a zip package over HTTP or FTP into a
 * temporary folder, extracts it, and moves the extracted files over the application folder.
 * Progress goes to a window as posted messages carrying a MessageItem whose step runs 5 at start,
 * 5–90 while downloading, 90 while extracting, 95 while copying, and 100 at the end whether the
 * update worked or failed. CmdInfo must be set on the shared instance before StartUpdate is
 * called.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;


namespace FenroTec.Upgrade.Engine
{
    public class UpgradeDealer
    {
        #region 定义
        /// <summary>
        /// Window message id posted for every progress update; the receiving window must handle
        /// this id to see progress.
        /// </summary>
        internal const int MESSAGE_PROGRESS = 0x0901;   //响应升级进度

        /// <summary>
        /// Payload of a progress message: display text plus a step from 0 to 100.
        /// </summary>
        public class MessageItem
        {
            public string Msg;
            public int step;
        }
        /// <summary>
        /// Folder under the startup path that receives the package; it is deleted and recreated on
        /// each run.
        /// </summary>
        private const string UP_TEMPDIR = "LiveTemp";        //下载升级包临时目录
        #endregion
        #region API

        [DllImport("User32.dll")]
        private static extern IntPtr PostMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);
        #endregion
        #region 单件
        private static UpgradeDealer _UpgradeDealer = null;
        /// <summary>
        /// Creates the instance on first call and returns the same object afterwards, so MainHandle
        /// and CmdInfo set through it are shared by every caller.
        /// </summary>
        public static UpgradeDealer Instance()
        {
            if (_UpgradeDealer == null)
            {
                _UpgradeDealer = new UpgradeDealer();
            }
            return _UpgradeDealer;
        }
        #endregion


        #region 属性
        /// <summary>
        /// Window that receives progress messages; while it is zero, NotifyMessage falls back to
        /// the process's main window.
        /// </summary>
        public IntPtr MainHandle = IntPtr.Zero;
        /// <summary>
        /// Supplies DownType, DownAddress and the FTP credentials; if it is null, the worker throws
        /// inside its try block and the run is reported as a failure.
        /// </summary>
        public CommandLineInfo CmdInfo = null;
        #endregion
        private Thread m_Thread;
        /// <summary>
        /// Ends the other processes synchronously on the caller's thread, then returns at once
        /// while the worker runs. As a background thread, the worker does not keep the process
        /// alive.
        /// </summary>
        public void StartUpdate()
        {
            KillCurrentPathProcess();
            //开启线程进行工作
            m_Thread = new Thread(new ThreadStart(ThreadMethod));
            m_Thread.SetApartmentState(ApartmentState.STA);
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }
        private void ThreadMethod()
        {
            try
            {
                MessageItem item;
                item = new MessageItem();
                item.Msg = "开始下载升级文件...";
                item.step = 5;

                NotifyMessage(item, MESSAGE_PROGRESS);
                //存放下载文件临时目录
                string strTempDir = string.Format("{0}/{1}", Application.StartupPath, UP_TEMPDIR);
                // Clearing the folder keeps files left over from an earlier run from being
                // extracted or copied again.
                if (Directory.Exists(strTempDir))
                {
                    Directory.Delete(strTempDir, true);
                }
                Directory.CreateDirectory(strTempDir);
                // The local file takes the last segment of the address, for example a/b/update.zip
                // becomes LiveTemp/update.zip.
                string strLocalZipFile = string.Format("{0}/{1}", strTempDir, Path.GetFileName(CmdInfo.DownAddress));
                bool isSuccess = false;
                // Any DownType other than 1 or 2 leaves isSuccess false, which ends in the failure
                // message.
                if (CmdInfo.DownType == 1)
                {
                    isSuccess = DownDealer.HttpDownloadFile(CmdInfo.DownAddress, strLocalZipFile, new CallBackDownEx(DealFunUp));
                }
                else if (CmdInfo.DownType == 2)
                {
                    isSuccess = DownDealer.FtpDownloadFile(CmdInfo.FtpUser, CmdInfo.FtpPwd, CmdInfo.DownAddress, strLocalZipFile, new CallBackDownEx(DealFunUp));
                }
                // Extraction and copying run only if the downloader reported success and the file
                // is actually on disk.
                if (isSuccess && File.Exists(strLocalZipFile))
                {
                    item = new MessageItem();
                    item.Msg = "正在抽取升级文件...";
                    item.step = 90;

                    NotifyMessage(item, MESSAGE_PROGRESS);
                    //开始解压文件

                    string strZipDir = string.Format("{0}/{1}", strTempDir, "UnZipFile");
                    if (Directory.Exists(strZipDir))
                    {
                        Directory.Delete(strZipDir, true);
                    }

                    Directory.CreateDirectory(strZipDir);
                    UnZipFile(strLocalZipFile, strZipDir);

                    item = new MessageItem();
                    item.Msg = "正在更新文件...";
                    item.step = 95;

                    NotifyMessage(item, MESSAGE_PROGRESS);

                    isSuccess = CopyUpdateFile(strZipDir, Application.StartupPath);

                }
                // Throwing sends every failure, whether download or copy, through the single catch
                // below.
                if (!isSuccess)
                {
                    throw new Exception("下载或更新文件失败");
                }
                item = new MessageItem();
                item.Msg = "升级完成";
                item.step = 100;

                NotifyMessage(item, MESSAGE_PROGRESS);
            }
            catch (Exception ex)
            {
                // Success and failure both post step 100, so a receiver must use Msg to tell them
                // apart.
                Loger.WriteLogFile(LogLevel.LevelError, "升级失败:" + ex.Message + ex.StackTrace);

                MessageItem item;
                item = new MessageItem();
                item.Msg = "升级失败";
                item.step = 100;

                NotifyMessage(item, MESSAGE_PROGRESS);
            }
        }


        /// <summary>
        /// Kills every other process whose main module path contains the startup path, compared
        /// case-insensitively, so executables in subfolders match too.
        /// </summary>
        private void KillCurrentPathProcess()
        {
            string strPath = Application.StartupPath;
            strPath = strPath.ToUpper();
            int nProcessId = Process.GetCurrentProcess().Id;

            Process[] tmpProcesses = Process.GetProcesses();

            foreach (Process item in tmpProcesses)
            {
                try
                {
                    // Reading MainModule throws for processes this one cannot inspect; the empty
                    // catch skips them and carries on with the rest.
                    string strFname = item.MainModule.FileName;
                    if (!string.IsNullOrEmpty(strFname))
                    {
                        strFname = strFname.ToUpper();
                    }

                    if ((strFname.Contains(strPath)) && (item.Id != nProcessId))
                    {
                        item.Kill();
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// PostMessage returns before the window handles the message. Pinning the item with a
        /// GCHandle keeps it from being collected until the receiver reads it from lParam. This
        /// method does not free the handle.
        /// </summary>
        private void NotifyMessage(object item, int msg)
        {
            //发出消息通知升级进度

            IntPtr hwnd = MainHandle ;
            IntPtr p1 = new IntPtr(10);
            IntPtr ptemp = GCHandle.ToIntPtr(GCHandle.Alloc(item));

            if (hwnd == IntPtr.Zero )
            {
                hwnd = Process.GetCurrentProcess().MainWindowHandle;
            }
            PostMessage(hwnd, msg, p1, ptemp);
        }
        /// <summary>
        /// Only progress callbacks are handled; they map download progress onto steps 5–90.
        /// Example: 512000 of 1024000 bytes shows 500KB/1000KB, and the step is 5 + (int)(0.5 × 85)
        /// = 5 + 42 = 47.
        /// </summary>
        private void DealFunUp(int infoType, long TotalSizeInfo, string SpeedInfo, long DownSize)
        {
            if (infoType == (int)CallBackStatus.CALLBACK_STATUS_PROGRESS)
            {
                MessageItem item;
                item = new MessageItem();
                int downSizePos = (int)(DownSize / 1024);
                int totalsizePos = (int)(TotalSizeInfo / 1024);
                item.Msg = string.Format("下载升级包:{0},  {1}KB/{2}KB", SpeedInfo, downSizePos, totalsizePos);
                item.step = 5 + (int)((double)DownSize / TotalSizeInfo * 85);

                NotifyMessage(item, MESSAGE_PROGRESS);
            }
        }
        /// <summary>
        /// Recursively moves files from srcPath into aimPath, overwriting existing files and
        /// deleting each source after it is copied. At every level it skips any entry named like
        /// the running executable. A failed file is logged and sets the result to false, but the
        /// remaining files are still processed.
        /// </summary>
        private bool CopyUpdateFile(string srcPath, string aimPath)
        {
            bool bRet = true;
            try
            {
                // Appends a separator so aimPath can be joined to file names by concatenation.
                if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                    aimPath += Path.DirectorySeparatorChar;
                if (!Directory.Exists(aimPath))
                    Directory.CreateDirectory(aimPath);
                string[] fileList = Directory.GetFileSystemEntries(srcPath);
                int pathPos = 0;
                string fileName = "";

                foreach (string file in fileList)
                {
                    pathPos = file.LastIndexOf(Path.DirectorySeparatorChar);
                    fileName = file.Substring(pathPos + 1);

                    if (fileName.ToLower() == Path.GetFileName(Application.ExecutablePath).ToLower())
                    {
                        continue;
                    }

                    if (Directory.Exists(file))
                    {
                        // The recursive call comes before && bRet so it still runs after an
                        // earlier failure; the reverse order would short-circuit and skip the
                        // subfolder.
                        bRet = CopyUpdateFile(file, aimPath + Path.GetFileName(file)) && bRet;
                    }
                    else
                    {
                        try
                        {
                            File.Copy(file, aimPath + Path.GetFileName(file), true);
                            File.Delete(file);
                            Loger.WriteLogFile(LogLevel.LevelDebug, "拷贝文件" + file);
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteLogFile(LogLevel.LevelError, "拷贝文件出错" + file + ex.Message);
                            bRet = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLogFile(LogLevel.LevelError, ex.Message);
                bRet = false;

            }
            return bRet;
        }
        /// <summary>
        /// Streams each zip entry into DesDir and deletes the zip once every entry is written. Any
        /// exception is logged and rethrown, so ThreadMethod reports the run as failed.
        /// </summary>
        private void UnZipFile(string SourceFile, string DesDir)
        {
            try
            {
                ZipInputStream inputStream = new ZipInputStream(File.OpenRead(SourceFile));
                string fullDesDir = Path.GetFullPath(DesDir);
                // The trailing separator keeps a sibling folder such as UnZipFile2 from passing
                // the prefix test below.
                if (fullDesDir[fullDesDir.Length - 1] != Path.DirectorySeparatorChar)
                    fullDesDir += Path.DirectorySeparatorChar;
                ZipEntry entry;
                while ((entry = inputStream.GetNextEntry()) != null)
                {
                    string fileName = string.Format("{0}/{1}", DesDir, entry.Name);
                    // Entries whose resolved path falls outside DesDir, such as names beginning
                    // with ../, are logged and skipped.
                    if (!Path.GetFullPath(fileName).StartsWith(fullDesDir, StringComparison.OrdinalIgnoreCase))
                    {
                        Loger.WriteLogFile(LogLevel.LevelError, "解压路径无效" + entry.Name);
                        continue;
                    }
                    if (fileName != String.Empty)
                    {
                        FileStream streamWriter = null;
                        try
                        {


                            // File entries get their parent folders created first; directory
                            // entries are only created, and the loop moves on because they have no
                            // data.
                            if (entry.IsFile )
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                                streamWriter = File.Create(fileName);
                            }
                            else if (entry.IsDirectory)
                            {
                                Directory.CreateDirectory(fileName);
                                continue;
                            }
                            
                        }
                        catch (IOException ex)
                        {
                            Loger.WriteLogFile(LogLevel.LevelError, ex.Message + ex.StackTrace);
                            throw;
                        }
                        // Copies the current entry's decompressed bytes in 2048-byte chunks until
                        // Read returns 0 at the end of the entry.
                        int size = 2048;
                        while (true)
                        {
                            byte[] data = new byte[2048];
                            size = inputStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }
                }
                inputStream.Close();

                // The package is deleted only after all entries are written; an earlier exception
                // leaves it in place.
                File.Delete(SourceFile);
            }
            catch (Exception ex)
            {
                Loger.WriteLogFile(LogLevel.LevelError, "解压出错" + ex.Message + ex.StackTrace);
                throw;
            }

        }



        
    }
}
