using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DrameLio.Net;

namespace ExcelPlus
{
    /// <summary>
    /// 主窗口：MDI 容器，打开数据库，启动终端服务器，显示日志，菜单打开各窗口
    /// </summary>
    public class frmMain : Form
    {
        internal ListBox lst_log;
        internal Label lbl_login;
        MenuStrip menuStrip1;
        TerminalServer server;

        public frmMain()
        {
            lst_log = new ListBox { Dock = DockStyle.Bottom, Height = 160, IntegralHeight = false };
            lbl_login = new Label { Dock = DockStyle.Bottom, Height = 20, TextAlign = ContentAlignment.MiddleLeft, Text = "操作员：" };
            menuStrip1 = new MenuStrip();
            menuStrip1.Items.Add("系统设置", null, (s, e) => new frmSettings().ShowDialog(this));
            menuStrip1.Items.Add("更换操作员", null, (s, e) => new frmLogin().ShowDialog(this));
            // BringMdiFormToFront returning false means no child with that id is open, so each MDI
            // window exists at most once.
            menuStrip1.Items.Add("销售", null, (s, e) => { if (!Ins.BringMdiFormToFront(WindowId.nav销售)) new frmSales().Show(); });
            menuStrip1.Items.Add("商品资料", null, (s, e) => { if (!Ins.BringMdiFormToFront(WindowId.pic商品资料)) new frmProducts().Show(); });
            menuStrip1.Items.Add("快捷输入法", null, (s, e) => new frmInputHelper().Show(this));
            menuStrip1.Items.Add("关于", null, (s, e) => new frmAbout().ShowDialog(this));
            IsMdiContainer = true;
            // Add order decides docking: a control added later takes the outer edge, so the login
            // label sits below the log list and the menu strip stays above everything.
            Controls.Add(lst_log);
            Controls.Add(lbl_login);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            ClientSize = new Size(1000, 700);
            Text = Application.ProductName;
            Load += frmMain_Load;
            FormClosing += (s, e) => server.Stop();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            Ins.FMain = this;
            Theme.SetThemeColor(Color.RoyalBlue);
            // The schema is created only when the file is missing, which leaves an existing
            // database untouched. Connecting comes afterwards, so the file exists by then.
            if (!File.Exists(Ins.DataBaseFile))
            {
                Ins.CreateDB();
            }
            Ins.ConnectDB();
            Ins.ReadSettings();
            // Created last, once the database is open and the settings are loaded.
            server = new TerminalServer();
        }

        /// <summary>
        /// 在日志列表末尾加一行，可从任何线程调用
        /// </summary>
        public void SetListBox(string s)
        {
            // Runs on the UI thread. The timestamp is taken when it runs, not when SetListBox was
            // called.
            DEG d = () =>
            {
                lst_log.Items.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + s);
                // Scrolls so the newest line is visible.
                lst_log.TopIndex = lst_log.Items.Count - 1;
            };
            if (InvokeRequired)
            {
                // BeginInvoke returns without waiting, so a worker thread is not held up by the
                // UI.
                BeginInvoke(d);
            }
            else
            {
                d();
            }
        }

        /// <summary>
        /// 结转前备份：把数据库文件复制到设置的备份目录，文件名带日期时间
        /// </summary>
        public void BackupHistory()
        {
            try
            {
                Directory.CreateDirectory(Ins.BackupDataFolder);
                // The name carries a timestamp to the second. Because overwrite is on, two backups
                // in the same second keep only the later copy.
                string file = Path.Combine(Ins.BackupDataFolder, "ExcelFZServer" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".ini");
                File.Copy(Ins.DataBaseFile, file, true);
                SetListBox("备份到 " + file);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no signal.
                SetListBox("备份失败 " + ex.Message);
            }
        }
    }
}
