/*
 * Runs the built upgrader end to end. Each test copies the test output into a fresh program folder
 * and builds a package zip in a separate serve folder. It then launches FenroTec.Upgrade.exe under
 * mono with restart.sh as the program to start, and checks the installed files, the error log and
 * the marker file that restart.sh writes. HTTP packages come from an in-process HttpListener, and
 * FTP packages come from a Python stub server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FenroTec.Upgrade.Engine;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace FenroTec.Upgrade.Tests
{
    //在临时程序目录里运行编译好的 FenroTec.Upgrade.exe（需要 DISPLAY，即 Xvfb）
    public class UpgradeTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own pair of folders.
        /// </summary>
        private readonly string m_AppDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string m_ServeDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public UpgradeTests()
        {
            Directory.CreateDirectory(m_AppDir);
            // The copy must include the upgrader executable, because RunUpgrade starts it from
            // m_AppDir.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(m_AppDir, Path.GetFileName(file)));
            // restart.sh is passed as the program to start after upgrading; it only writes
            // started.txt, which AssertRestarted polls for.
            File.WriteAllText(m_AppDir + "/restart.sh", "#!/bin/sh\necho started > " + m_AppDir + "/started.txt\n");
            Exec("chmod", "+x " + m_AppDir + "/restart.sh").WaitForExit();

            //升级包：一个文件、子目录中的文件、与升级程序同名的文件、指向目录外的条目
            Directory.CreateDirectory(m_ServeDir);
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(m_ServeDir + "/pkg.zip")))
            {
                // The tests expect the entry named like the upgrader not to overwrite it, and the
                // ../outside.txt entry to be skipped with a logged error.
                foreach (string[] entry in new[] { new[] { "a.txt", "A" }, new[] { "sub/b.txt", "B" }, new[] { "FenroTec.Upgrade.exe", "fake" }, new[] { "../outside.txt", "X" } })
                {
                    zip.PutNextEntry(new ZipEntry(entry[0]));
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(entry[1]);
                    zip.Write(data, 0, data.Length);
                }
            }
        }

        [Fact]
        public void StartEndsOldProgramRunsToStep100AndRestarts()
        {
            // A sleep copied into the program folder runs from there; with download type 0, the
            // test expects the upgrader to end it within five seconds and still restart.
            File.Copy("/bin/sleep", m_AppDir + "/sleep");
            Process old = Exec(m_AppDir + "/sleep", "60");

            RunUpgrade("0", "none");

            Assert.True(old.WaitForExit(5000));
            AssertRestarted();
        }

        [Fact]
        public void HttpPackageIsExtractedAndInstalled()
        {
            string url = ServeHttp();
            RunUpgrade("1", url + "pkg.zip");

            Assert.Equal("A", File.ReadAllText(m_AppDir + "/a.txt"));
            Assert.Equal("B", File.ReadAllText(m_AppDir + "/sub/b.txt"));
            Assert.NotEqual("fake", File.ReadAllText(m_AppDir + "/FenroTec.Upgrade.exe"));
            Assert.False(File.Exists(m_AppDir + "/LiveTemp/outside.txt"));
            Assert.False(File.Exists(m_AppDir + "/outside.txt"));
            // Neither the escaping entry nor the downloaded zip may remain in LiveTemp after the
            // install.
            Assert.False(File.Exists(m_AppDir + "/LiveTemp/pkg.zip"));
            // The skipped entry is logged as an error, yet the run as a whole must not be logged
            // as failed.
            Assert.Contains("解压路径无效../outside.txt", LogerTests.ReadShared(ErrorLog()));
            Assert.DoesNotContain("升级失败", LogerTests.ReadShared(ErrorLog()));
            AssertRestarted();
        }

        [Fact]
        public void FailedHttpDownloadEndsWithNothingInstalled()
        {
            string url = ServeHttp();
            RunUpgrade("1", url + "missing.zip");

            Assert.False(File.Exists(m_AppDir + "/a.txt"));
            // A 404 from ServeHttp must show up as an HttpDownloadFileSelf error and a failed
            // upgrade, and restart.sh must still run.
            Assert.Contains("HttpDownloadFileSelf", LogerTests.ReadShared(ErrorLog()));
            Assert.Contains("升级失败", LogerTests.ReadShared(ErrorLog()));
            AssertRestarted();
        }

        [Fact]
        public void BrokenPackageOrFileThatCannotBeCopiedEndsInFailure()
        {
            string url = ServeHttp();
            File.WriteAllText(m_ServeDir + "/broken.zip", "不是压缩包");
            RunUpgrade("1", url + "broken.zip");
            Assert.Contains("升级失败", LogerTests.ReadShared(ErrorLog()));

            //程序目录里 sub 是个文件，sub/b.txt 更新不了；其余文件照样更新
            File.Delete(ErrorLog());
            File.WriteAllText(m_AppDir + "/sub", "");
            RunUpgrade("1", url + "pkg.zip");
            Assert.Equal("A", File.ReadAllText(m_AppDir + "/a.txt"));
            Assert.Contains("升级失败", LogerTests.ReadShared(ErrorLog()));
        }

        [Fact]
        public void FtpPackageIsInstalledWithUserAndRefusedWithWrongPassword()
        {
            // The stub is told to bind the port that FreePort just found free.
            int port = FreePort();
            string stub = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../stubs/ftpserver.py");
            Process server = Exec("/usr/bin/python3", string.Format("{0} {1} {2} user pass", stub, m_ServeDir, port));
            try
            {
                WaitForPort(port);
                string url = string.Format("ftp://127.0.0.1:{0}/pkg.zip", port);
                // Called directly with a wrong password, the FTP download must return false.
                Assert.False(DownDealer.FtpDownloadFile("user", "wrong", url, m_ServeDir + "/refused.zip", null));

                RunUpgrade("2", url, "user", "pass");
                Assert.Equal("B", File.ReadAllText(m_AppDir + "/sub/b.txt"));
                AssertRestarted();
            }
            finally
            {
                // Killing the stub in finally keeps a failed assert from leaving the server
                // running.
                server.Kill();
            }
        }

        #region 帮助
        //参数：下载方式 下载地址 restart.sh 测试程序 [FTP用户 FTP密码]
        private void RunUpgrade(string DownType, string DownAddress, params string[] FtpArgs)
        {
            // Arguments follow CommandLineInfo's order; with no FTP arguments the join is empty,
            // and only a trailing space is added.
            string args = string.Format("{0} {1} {2}/restart.sh 测试程序 {3}", DownType, DownAddress, m_AppDir, string.Join(" ", FtpArgs));
            Process upgrade = Exec("mono", m_AppDir + "/FenroTec.Upgrade.exe " + args);
            Assert.True(upgrade.WaitForExit(60000), "升级程序没有自己结束");
        }

        private void AssertRestarted()
        {
            // Polls up to 50 times at 100 ms, about five seconds, because restart.sh runs as its
            // own process after the upgrader.
            for (int i = 0; i < 50 && !File.Exists(m_AppDir + "/started.txt"); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(m_AppDir + "/started.txt"), "没有重新启动主程序");
        }

        private string ErrorLog()
        {
            return string.Format("{0}/Log/error/{1:yyyy-MM-dd}.log", m_AppDir, DateTime.Now);
        }

        //在 127.0.0.1 上用 HTTP 提供 m_ServeDir，没有的文件回答 404
        private string ServeHttp()
        {
            HttpListener listener = new HttpListener();
            // The prefix ends with a slash, as HttpListener requires, and callers append file
            // names such as pkg.zip to the returned URL.
            string url = string.Format("http://127.0.0.1:{0}/", FreePort());
            listener.Prefixes.Add(url);
            listener.Start();
            // IsBackground lets the test process exit while this loop is still blocked in
            // GetContext.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // The request path is appended to the serve folder, so /pkg.zip maps to
                    // m_ServeDir/pkg.zip.
                    string file = m_ServeDir + context.Request.Url.AbsolutePath;
                    if (File.Exists(file))
                    {
                        byte[] data = File.ReadAllBytes(file);
                        context.Response.ContentLength64 = data.Length;
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return url;
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped at once so
            // the caller can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitForPort(int port)
        {
            // Tries up to 100 times at 100 ms, and after about ten seconds returns without error
            // even if the port never opened.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static Process Exec(string FileName, string Args)
        {
            // UseShellExecute is off, so the executable is started directly with the given
            // argument string.
            return Process.Start(new ProcessStartInfo(FileName, Args) { UseShellExecute = false });
        }
        #endregion
    }
}
