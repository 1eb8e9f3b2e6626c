using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExcelPlus
{
    /// <summary>
    /// 系统设置：终端校验的帐号、密码，端口号，备份目录
    /// </summary>
    public class frmSettings : FixedDialogBlack
    {
        internal TextBox txt_ipzh, txt_ipmm, txt_dkh, txt_bfsjkml;

        public frmSettings()
        {
            Text = "系统设置";
            txt_ipzh = AddRow("帐号", 0, Ins.IpAccount);
            txt_ipmm = AddRow("密码", 1, Ins.IpPassword);
            txt_dkh = AddRow("端口号", 2, Ins.Port.ToString());
            txt_bfsjkml = AddRow("备份目录", 3, Ins.BackupDataFolder);
            Button btn_ok = new Button { Text = "保存", Location = new Point(150, 170) };
            btn_ok.Click += btn_ok_Click;
            Controls.Add(btn_ok);
            AcceptButton = btn_ok;
        }

        /// <summary>
        /// Lays out one caption and text box per row, 35 px apart. The box sits 3 px higher to line
        /// up with the label, e.g. row 2 puts the label at y 100 and the box at y 97.
        /// </summary>
        TextBox AddRow(string caption, int row, string value)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(30, 30 + row * 35), AutoSize = true });
            TextBox box = new TextBox { Text = value, Location = new Point(110, 27 + row * 35), Width = 250 };
            Controls.Add(box);
            return box;
        }

        internal void btn_ok_Click(object sender, EventArgs e)
        {
            Ins.WriteSettings("ipzh", txt_ipzh.Text);
            Ins.WriteSettings("ipmm", txt_ipmm.Text);
            Ins.WriteSettings("dkh", Ins.ToInt32(txt_dkh.Text));
            Ins.WriteSettings("bfsjkml", txt_bfsjkml.Text);
            // Re-reading makes the values in Ins match what was just saved. Closing the dialog any
            // other way discards the edits.
            Ins.ReadSettings();
            Close();
        }
    }
}
