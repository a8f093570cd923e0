/*
 * Sets up logging under a Log folder in the startup directory, stores the parsed arguments on the
 * UpgradeDealer singleton, then runs MainForm.
 */
using System;
using System.Windows.Forms;
using FenroTec.Upgrade.Engine;

namespace FenroTec.Upgrade {
    static class Program {
        [STAThread]
        static void Main(string[] args) {
            Loger.InitLogger(string.Format("{0}/{1}", Application.StartupPath, "Log"));
            UpgradeDealer.Instance().CmdInfo = new CommandLineInfo(args);
            Application.Run(new MainForm());
        }
    }
}
