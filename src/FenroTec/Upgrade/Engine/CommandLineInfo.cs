/*
 * Turns the raw argument array into public fields, taking slots 0 to 5 in order; any slot not
 * supplied becomes an empty string.
 */
namespace FenroTec.Upgrade.Engine
{
    /// <summary>
    /// 命令行参数：下载方式 下载地址 启动程序名 程序标题 [FTP用户 FTP密码]
    /// </summary>
    public class CommandLineInfo
    {
        #region 属性
        /// <summary>
        /// The tests also pass 0 here, with a dummy address.
        /// </summary>
        public int DownType = 0;                            //下载方式 1:HTTP 2:FTP
        public string DownAddress = string.Empty;           //升级包地址
        public string StartProgramName = string.Empty;      //升级完成后启动的程序
        public string ProgramTitle = string.Empty;          //程序标题
        public string FtpUser = string.Empty;               //FTP用户，为空则匿名
        public string FtpPwd = string.Empty;                //FTP密码
        #endregion

        #region 构造
        public CommandLineInfo(string[] args)
        {
            // A missing or non-numeric first argument leaves DownType at 0, which is neither the
            // HTTP nor the FTP value listed above.
            int.TryParse(Arg(args, 0), out DownType);
            DownAddress = Arg(args, 1);
            StartProgramName = Arg(args, 2);
            ProgramTitle = Arg(args, 3);
            FtpUser = Arg(args, 4);
            FtpPwd = Arg(args, 5);
        }

        //取第Index个参数，未给出则为空
        private static string Arg(string[] args, int Index)
        {
            // An index past the end of the array gives an empty string, so a call with fewer than
            // six arguments still fills every field.
            return Index < args.Length ? args[Index] : string.Empty;
        }
        #endregion
    }
}
