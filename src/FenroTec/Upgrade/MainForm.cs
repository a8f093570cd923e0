/*
 * Shows upgrade progress in a borderless topmost window and starts the target program when done.
 * On load it gives UpgradeDealer the window handle and starts the update. Progress arrives as a
 * message whose LParam is a GCHandle to a MessageItem, which WndProc unpacks, displays and frees.
 * Presses on any control become caption drags that move the window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenroTec.Upgrade.Engine;

namespace FenroTec.Upgrade {
    public partial class MainForm : Form {
        const int WM_NCLBUTTONDOWN = 0XA1;
        const int HT_CAPTION = 0X2;
        const int WM_DISPLAYMESSAGE = UpgradeDealer.MESSAGE_PROGRESS;

        public MainForm() {
            InitializeComponent();
        }

        protected override void WndProc(ref Message m) {
            base.WndProc(ref m);
            switch(m.Msg) {
                case WM_DISPLAYMESSAGE: {
                        GCHandle h = (GCHandle)m.LParam;
                        UpgradeDealer.MessageItem Info = (UpgradeDealer.MessageItem)h.Target;
                        ShowHintInfo(Info);
                        // The handle is freed right after its target is read, so each message's
                        // handle is used once.
                        h.Free();
                        // Step 100 means finished: the form closes, waits one second, then starts
                        // StartProgramName if that file exists.
                        if(Info.step == 100) {
                            Close();
                            System.Threading.Thread.Sleep(1000);
                            string path = UpgradeDealer.Instance().CmdInfo.StartProgramName;

                            if(System.IO.File.Exists(path))
                                System.Diagnostics.Process.Start(path);
                        }
                    }
                    break;
            }
        }

        private void ShowHintInfo(UpgradeDealer.MessageItem Info) {
            labTip.Text = Info.Msg;
            Step.Value = Info.step;
        }

        private void MainForm_Load(object sender, EventArgs e) {
            // Set before StartUpdate so progress messages have a window to reach.
            UpgradeDealer.Instance().MainHandle = this.Handle;
            UpgradeDealer.Instance().StartUpdate();
            label1.Text = UpgradeDealer.Instance().CmdInfo.ProgramTitle;
            // Runs after Text is set because AutoSize has recomputed the width.
            label1.Left=(panel1.Width-label1.Width)/2;
        }

        private void MainForm_MouseDown(object sender, MouseEventArgs e) {
            Control c = sender as Control;
            c.Capture = false;
            // A left press on the caption makes the system drag the borderless window.
            Message m = Message.Create(this.Handle, WM_NCLBUTTONDOWN, (IntPtr)HT_CAPTION, IntPtr.Zero);
            this.WndProc(ref m);
        }
    }
}
