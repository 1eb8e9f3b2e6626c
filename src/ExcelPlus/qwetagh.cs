using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExcelPlus
{
    /// <summary>
    /// 注册：本程序不含注册码的校验，所以任何注册码都不被接受，也不写入任何东西
    /// </summary>
    internal class qwetagh : FixedDialogBlack
    {
        internal TextBox txt_code;

        public qwetagh()
        {
            Text = "注册";
            Controls.Add(new Label { Text = "注册码：", Location = new Point(30, 60), AutoSize = true });
            txt_code = new TextBox { Location = new Point(100, 57), Width = 260 };
            Controls.Add(txt_code);
            Button btn_ok = new Button { Text = "确定", Location = new Point(160, 120) };
            btn_ok.Click += btn_ok_Click;
            Controls.Add(btn_ok);
            AcceptButton = btn_ok;
        }

        internal void btn_ok_Click(object sender, EventArgs e)
        {
            // Every code, including an empty one, ends here with this warning; txt_code is never
            // read and nothing is written, so confirming changes no state.
            MessageBox.Show(this, "注册码无效！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
