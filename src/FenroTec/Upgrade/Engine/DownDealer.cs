/*
 * Downloads one remote file over FTP or HTTP to a local path, retrying each transfer up to five
 * times with a one-second pause after each failed attempt. Each public method loops over a private
 * single-attempt method that creates the local file, streams the response into it in chunks, and
 * reports to the optional callback: once at the start, at most every two seconds or so during the
 * transfer with a KB/s string, and once at the end. An exception in an attempt closes the file and
 * response, deletes the partial file, logs the error and returns false, so the loop can try again.
 * Because the local file is opened with FileMode.CreateNew, an attempt fails if that file already
 * exists.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace FenroTec.Upgrade.Engine
{
    public class DownDealer
    {
        /// <summary>
        /// Stops as soon as one attempt returns true and returns false only after five failed
        /// attempts.
        /// </summary>
        public static bool FtpDownloadFile(string UserName,string Pwd,string DownFtpAddr, string LocalFileAddr, CallBackDownEx DealFun)
        {
            int nTryTimes = 5;
            bool bRet = false;
            while (!bRet && nTryTimes > 0 )
            {
                bRet = FtpDownloadFileSelf(UserName, Pwd, DownFtpAddr, LocalFileAddr, DealFun);
                if (!bRet)
                {
                    Thread.Sleep(1000);
                }
                --nTryTimes;
            }
            return bRet;
        }

        private static bool FtpDownloadFileSelf(string UserName, string Pwd, string DownFtpAddr, string LocalFileAddr, CallBackDownEx DealFun)
        {
            FtpWebResponse response = null;
            FileStream fs = null;
            try
            {
                //本地临时存储 
                fs = new FileStream(LocalFileAddr, FileMode.CreateNew);

                //ftp下载 
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(DownFtpAddr));

                if (!string.IsNullOrEmpty(UserName))
                {
                    request.Credentials = new NetworkCredential(UserName, Pwd);
                }
                
                // The SIZE command asks the server for the file length, which becomes the expected
                // total. A WebRequest cannot be reused after GetResponse, so a second request is
                // built for the actual download.
                request.Method = "SIZE";
                response = (FtpWebResponse)request.GetResponse();
                long FileSize = response.ContentLength;
                response.Close();

                request = (FtpWebRequest)FtpWebRequest.Create(DownFtpAddr);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                // With the proxy cleared, the download request connects to the server directly.
                request.Proxy = null;

                if (!string.IsNullOrEmpty(UserName))
                {
                    request.Credentials = new NetworkCredential(UserName, Pwd);
                }
                response = (FtpWebResponse)request.GetResponse();
                Stream ftpStream = response.GetResponseStream();

                //分拆读取
                int bufferSize = 1024 * 100;
                // The buffer holds 102400 bytes, so each write to the local file is at most 100
                // KB.
                byte[] bufferByte = new byte[bufferSize];
                
                int readCount = 0;
                int totalcount = 0;

                DateTime dateTimeSpeed = DateTime.Now;
                Int64 oldTotalcount = 0;
                if (DealFun != null)
                {
                    DealFun((int)CallBackStatus.CALLBACK_STATUS_BEGIN, FileSize, string.Empty, totalcount);
                }

                // This first read primes the loop, and totalcount tracks the bytes written so far.
                // A read that returns 0 marks the end of the stream.
                readCount = ftpStream.Read(bufferByte, 0, bufferSize);
                totalcount = readCount;
                while (readCount > 0)
                {
                    fs.Write(bufferByte, 0, readCount);

                    // A progress report needs a callback, a known positive size and more than two
                    // seconds since the last report. For example, 512000 new bytes over 2.5
                    // seconds gives 512000 / 1024 / 2.5 = 200, reported as "200KB/S".
                    if (DealFun != null && FileSize > 0 && dateTimeSpeed.AddSeconds(2) < DateTime.Now)
                    {
                        Int64 bytecount = totalcount - oldTotalcount;
                        double sec = new TimeSpan(DateTime.Now.Ticks - dateTimeSpeed.Ticks).TotalSeconds;
                        double speed = Math.Round(bytecount / 1024.0 / sec, 2);
                        string speedString = string.Format("{0}KB/S", speed);

                        dateTimeSpeed = DateTime.Now;
                        oldTotalcount = totalcount;

                        DealFun((int)CallBackStatus.CALLBACK_STATUS_PROGRESS, FileSize, speedString, totalcount);
                    }

                    readCount = ftpStream.Read(bufferByte, 0, bufferSize);
                    totalcount += readCount;
                }
                // If the size is known, receiving fewer bytes than expected counts as a truncated
                // transfer. Throwing here sends control to the catch block, which deletes the
                // partial file so the retry loop can start over.
                if (FileSize > 0 && totalcount < FileSize)
                {
                    throw new IOException("下载不完整");
                }
                response.Close();
                fs.Close();

                if (DealFun != null)
                {
                    // The end report passes FileSize, not totalcount, as the transferred amount.
                    DealFun((int)CallBackStatus.CALLBACK_STATUS_END, FileSize, string.Empty, FileSize);
                }
            }
            catch (System.Exception ex)
            {
                // If fs is null, the local file was never created, so nothing is deleted. Cleanup
                // exceptions from the delete are swallowed so the attempt still returns false.
                if (fs != null)
                {
                    fs.Close();
                    try { File.Delete(LocalFileAddr); } catch (Exception) { }
                }
                if (response != null)
                {
                    response.Close();
                }
                Loger.WriteLogFile(LogLevel.LevelError, "FtpDownloadFileSelf:" + ex.Message + ex.StackTrace);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same five-attempt retry policy as the FTP path.
        /// </summary>
        public static bool HttpDownloadFile(string DownHttpAddr, string LocalFileAddr, CallBackDownEx DealFun)
        {
            int nTryTimes = 5;
            bool bRet = false;
            while (!bRet && nTryTimes > 0)
            {
                bRet = HttpDownloadFileSelf(DownHttpAddr, LocalFileAddr, DealFun);
                if (!bRet)
                {
                    Thread.Sleep(1000);
                }
                --nTryTimes;
            }
            return bRet;
        }

        private static bool HttpDownloadFileSelf(string DownHttpAddr, string LocalFileAddr, CallBackDownEx DealFun)
        {
            FileStream fs = null;
            HttpWebResponse response = null;
            try
            {
                //本地临时存储 
                fs = new FileStream(LocalFileAddr, FileMode.CreateNew);

                //http下载 
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(DownHttpAddr));

                response = (HttpWebResponse)request.GetResponse();

                // The size comes from the response headers. HttpWebResponse reports -1 when no
                // length is sent, and then both progress reports and the completeness check are
                // skipped.
                long FileSize = response.ContentLength;

                Stream httpStream = response.GetResponseStream();

                //分拆读取
                int bufferSize = 1024;
                // This path reads in 1024-byte chunks, much smaller than the FTP buffer, so it
                // makes more read and write calls for the same file.
                byte[] bufferByte = new byte[bufferSize];

                int readCount = 0;
                int totalcount = 0;

                DateTime dateTimeSpeed = DateTime.Now;
                Int64 oldTotalcount = 0;
                if (DealFun != null)
                {
                    DealFun((int)CallBackStatus.CALLBACK_STATUS_BEGIN, FileSize, string.Empty, totalcount);
                }

                readCount = httpStream.Read(bufferByte, 0, bufferSize);
                totalcount = readCount;
                while (readCount > 0)
                {
                    fs.Write(bufferByte, 0, readCount);

                    if (DealFun != null && FileSize > 0 && dateTimeSpeed.AddSeconds(2) < DateTime.Now)
                    {
                        Int64 bytecount = totalcount - oldTotalcount;
                        double sec = new TimeSpan(DateTime.Now.Ticks - dateTimeSpeed.Ticks).TotalSeconds;
                        double speed = Math.Round(bytecount / 1024.0 / sec, 2);
                        string speedString = string.Format("{0}KB/S", speed);

                        dateTimeSpeed = DateTime.Now;
                        oldTotalcount = totalcount;

                        DealFun((int)CallBackStatus.CALLBACK_STATUS_PROGRESS, FileSize, speedString, totalcount);
                    }

                    readCount = httpStream.Read(bufferByte, 0, bufferSize);
                    totalcount += readCount;
                }
                // When the announced length is not reached, the attempt fails here. The catch
                // block then removes the partial file before a retry.
                if (FileSize > 0 && totalcount < FileSize)
                {
                    throw new IOException("下载不完整");
                }
                response.Close();
                fs.Close();

                if (DealFun != null)
                {
                    DealFun((int)CallBackStatus.CALLBACK_STATUS_END, FileSize, string.Empty, FileSize);
                }
            }
            catch (System.Exception ex)
            {
                // The cleanup mirrors the FTP path: close the file, delete it, close the response
                // if there is one, then log and report failure.
                if (fs != null)
                {
                    fs.Close();
                    try { File.Delete(LocalFileAddr); } catch (Exception) { }
                }
                if (response != null)
                {
                    response.Close();
                }
                Loger.WriteLogFile(LogLevel.LevelError, "HttpDownloadFileSelf:" + ex.Message + ex.StackTrace);
                return false;
            }
            
            return true;
        }

    }
}
