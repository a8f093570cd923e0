/*
 * Tests Loger in a fresh temporary folder, checking each level's folder and the removal of old
 * logs, and pins the MdDecode output.
 */
using System;
using System.IO;
using FenroTec.Upgrade.Engine;
using Xunit;

namespace FenroTec.Upgrade.Tests
{
    public class LogerTests
    {
        [Fact]
        public void EachLevelLandsInItsFolderAndOldLogsGo()
        {
            // A GUID-named folder keeps separate runs from sharing log files.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string old = dir + "/error/2000-01-01.log";
            // Logs dated 2000 and yesterday are created before InitLogger, so the asserts can tell
            // which one the logger deletes.
            string recent = dir + "/error/" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + ".log";
            Directory.CreateDirectory(dir + "/error");
            File.WriteAllText(old, "");
            File.WriteAllText(recent, "");

            Loger.InitLogger(dir);
            Loger.WriteLogFile(LogLevel.LevelError, "错误行");
            Loger.WriteLogFile(LogLevel.LevelWaring, "警告行");
            Loger.WriteLogFile(LogLevel.LevelDebug, "调试行");
            Loger.WriteLogFile(LogLevel.LevelInfo, "信息行");

            string today = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            Assert.Contains("错误行", ReadShared(dir + "/error/" + today));
            Assert.Contains("警告行", ReadShared(dir + "/waring/" + today));
            Assert.Contains("调试行", ReadShared(dir + "/debug/" + today));
            Assert.Contains("信息行", ReadShared(dir + "/all/" + today));
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
        }

        [Fact]
        public void MdDecodeIsUpperCaseHexMd5()
        {
            // For the input abc, the expected result is a fixed 32-character upper-case hex
            // string.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", ToolsFuns.MdDecode("abc"));
        }

        //日志文件仍由 Loger 打开着写
        internal static string ReadShared(string FileName)
        {
            // FileShare.ReadWrite lets this open succeed while Loger still holds the file open for
            // writing.
            using (StreamReader reader = new StreamReader(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
